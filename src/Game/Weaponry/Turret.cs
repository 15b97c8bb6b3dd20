/*
 * Groups the Weapon components found under the turret and forwards input, physics steps and
 * lifecycle calls to them. Touch and frame calls reach only weapons whose isActive is set, while
 * enable, disable, refill and weapon ID changes reach every weapon. onWaveChanged and onBulletHit
 * do nothing here and are hooks for subclasses.
 */
using UnityEngine;

namespace Game.Weaponry
{
	public class Turret : MonoBehaviour 
	{
		/// <summary>
		/// -1 means no ID. Any other value is pushed to all weapons in Start, which covers an ID
		/// set before the weapons were collected.
		/// </summary>
		[HideInInspector] public int weaponID = -1;
		
		protected Weapon[] _weapons;
		
		/// <summary>
		/// The ForEach callbacks take only the weapon, so the point is stored here before
		/// iterating.
		/// </summary>
		protected Vector3 _touchPoint;
		protected float _requestedFireHeight;
		
		protected virtual void Start()
		{
			_weapons = GetComponentsInChildren<Weapon>();
			
			if( weaponID != -1 )
			{
				setWeaponID(weaponID);
			}
		}
		
		public virtual void onTouchInput(Vector3 _worldPoint)
		{
			_touchPoint = _worldPoint;
			
			System.Array.ForEach(_weapons, 
			                     checkWeaponTouchInput
			);
		}
		
		protected void checkWeaponTouchInput(Weapon _w)
		{
			if( _w.isActive )
			{
				_w.onTouchInput(_touchPoint);
			}
		}
	
		
		public virtual void onTouchEnd(Vector3 _worldPoint)
		{
			_touchPoint = _worldPoint;
			
			System.Array.ForEach(_weapons,
			                     checkWeaponTouchEnd
			);
		}
		
		protected void checkWeaponTouchEnd(Weapon _w)
		{
			if( _w.isActive )
			{
				_w.onTouchEnd(_touchPoint);
			}
		}
		
		public virtual void onFixedUpdate()
		{
			System.Array.ForEach(_weapons,
			                   checkWeaponFrame
			);
		}
		
		protected void checkWeaponFrame(Weapon _w)
		{
			if( _w.isActive )
			{
				_w.onPhysicsFrame();
			}
		}
		
		public virtual void onTurretEnabled()
		{
			var weaponCount = _weapons.Length;
			for( var i = 0; i < weaponCount; ++i)
			{
				// Each weapon receives its index in the collected array and the last touched
				// point.
				_weapons[i].onWeaponEnabled(_touchPoint, i);
			}
		}
		
		public virtual void onTurretDisabled()
		{
			var weaponCount = _weapons.Length;
			for( var i = 0; i < weaponCount; ++i)
			{
				_weapons[i].onWeaponDisabled(_touchPoint, i);
			}
		}
		
		public virtual void onWaveChanged(int _waveNumber = 0)
		{
			
		}
		
		public virtual void onBulletHit(Bullet _b, Game.Objects.HostileObject _h, float _dealtDamage, bool _isKillingBlow, bool _isPhysical = true)
		{
			
		}
		
		public void fillBulletByRatio(int _fillAmount, float _fillRatio, bool _allowNegative = false)
		{
			var weaponCount = _weapons.Length;
			for( var i = 0; i < weaponCount; ++i)
			{
				_weapons[i].fillBulletByRatio(_fillAmount, _fillRatio, _allowNegative);
			}
		}
		
		public void setWeaponID(int _id)
		{
			weaponID = _id;
			if( _weapons != null )
			{
				var weaponCount = _weapons.Length;
				for( var i = 0; i < weaponCount; ++i)
				{
					_weapons[i].weaponID = _id;
				}	
			}
		}
	}
}
