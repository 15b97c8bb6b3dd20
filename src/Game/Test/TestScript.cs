/*
 * Test spawner that, while the game is playing, adds a copy of bulletToCreate every spawnInterval
 * seconds and optionally shows an activation effect.
 */
using UnityEngine;

using Game.Objects;
using Game.FX;
using Game.Weaponry;

namespace Game.Test
{
	public class TestScript : MonoBehaviour
	{
		public float spawnInterval = 1.5f;

		public Bullet bulletToCreate;

		public bool useFixedBulletPosition = false;
		public Vector3 fixedBulletPosition;

		public GameObject activationFX;

		public Vector3 activationFXPosition;

		public bool targetsLowerBulletLayer = false;

		private float _spawnDelay;
		// Use this for initialization
		void Start ()
		{
			_spawnDelay = spawnInterval;
		}
		
		// Update is called once per frame
		void Update ()
		{
			if(GameControl.isPlayingGame())
			{
				_spawnDelay -= Time.deltaTime;

				if(_spawnDelay < 0f)
				{
					spawn();

					// Adding the interval instead of resetting it carries over any overshoot: with
					// an interval of 1.5, a delay that reaches -0.1 schedules the next spawn 1.4 s
					// later.
					_spawnDelay += spawnInterval;
				}
			}
		}

		public void spawn()
		{
			if(bulletToCreate != null)
			{
				GameObject tempBulletObj = addBulletObject(bulletToCreate);
				tempBulletObj.transform.position = useFixedBulletPosition ? fixedBulletPosition : transform.position;
			}

			if(activationFX != null)
			{
				NGUIFXContainer.instantiate(activationFX, activationFXPosition);
			}
		}

		/// <summary>
		/// Parents the copy under TurretManager's lower or normal object layer, so
		/// TurretManager.Inst must already be set.
		/// </summary>
		protected GameObject addBulletObject(Bullet _b)
		{
			if(targetsLowerBulletLayer)
			{
				return NGUITools.AddChild(TurretManager.Inst.lowerObjectParent, _b.gameObject);
			}

			return NGUITools.AddChild(TurretManager.Inst.objectParent, _b.gameObject);
		}
	}
}
