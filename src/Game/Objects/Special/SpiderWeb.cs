/*
 * Catches hostile objects. Each one that touches the web costs it 1 health and, while health
 * remains, is locked to the web and recorded. The hit that drops health to zero or below destroys
 * the web instead, and destruction unlocks every recorded object that still exists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Objects.Special
{
	public class SpiderWeb : HostileObject
	{
		private List<HostileObject> _grabbedObjects = new List<HostileObject>();

		void OnCollisionEnter2D( Collision2D _coll )
		{
			grab(_coll.gameObject);
		}

		void OnTriggerEnter2D( Collider2D _coll )
		{
			grab(_coll.gameObject);
		}

		private void grab( GameObject _target )
		{
			if (_target != null)
			{
				HostileObject ho = _target.GetComponent<HostileObject>();
				if (ho != null)
				{
					_health -= 1f;
					if (_health <= 0f)
					{
						onDestroyed();
					}
					else
					{
						_healthDisplayTime = healthDisplayDuration;
						updateHealth();

						ho.lockPosition(gameObject);
						_grabbedObjects.Add(ho);
					}
				}
			}
		}

		protected override void onDestroyed()
		{
			base.onDestroyed();

			foreach( HostileObject ho in _grabbedObjects )
			{
				if (ho != null)
				{
					ho.unlockPosition(gameObject);
				}
			}
		}
	}
}
