/*
 * Scene singleton that owns the active turret array and fans out touch input, fixed updates, wave
 * changes, bullet hits and ammo refills to every turret in it. setTurret loads a weapon prefab,
 * instantiates it under turretParent and rebuilds the array with the new turret first, plus an
 * automatic companion turret for some rarities. Fired objects live under objectParent and
 * lowerObjectParent; reset, stopRigidBody and destroyAllObjects clear or freeze them. Other
 * classes reach the manager through Inst, which stays null until this component's Start has run.
 */
using UnityEngine;

using Game.Weaponry;
using Game.Objects;

namespace Game
{
	public class TurretManager : MonoBehaviour
	{
		/// <summary>
		/// Set by Start to the most recently started instance.
		/// </summary>
		public static TurretManager Inst;

		public GameObject turretParent;

		public GameObject objectParent;

		public GameObject lowerObjectParent;

		public Turret autoRareTurret;
		public Turret autoEpicTurret;

		/// <summary>The turrets.</summary>
		public Turret[] turrets;

		/// <summary>The touch point.</summary>
		private Vector3 _touchPoint;
		/// <summary>
		/// Kept in a field because requestWaveChange, used as an Array.ForEach callback, receives
		/// only the turret.
		/// </summary>
		private int _currentWaveNumber;
		// Use this for initialization
		void Start ()
		{
			Inst = this;
		}

		/// <summary>
		/// Destroys fired objects, keeping the lower layer when asked, then re-enables every turret
		/// currently in the array.
		/// </summary>
		public void reset(bool _resetLowerMissiles = true)
		{
			NGUITools.DestroyChildren(objectParent.transform);
			if(_resetLowerMissiles)
			{
				NGUITools.DestroyChildren(lowerObjectParent.transform);
			}

			System.Array.ForEach(turrets, requestTurretEnable);
		}

		/// <summary>
		/// Rarity 1 adds autoRareTurret and rarity 3 adds autoEpicTurret as a second slot; any
		/// other rarity gives a single-turret array, so rarity 3 yields [new turret,
		/// autoEpicTurret].
		/// </summary>
		public void setTurret(string _assetPath, int _weaponID, int _rarity)
		{
			GameObject turretRes = Resources.Load(_assetPath) as GameObject;
			if(turretRes != null)
			{
				Turret turretToAdd = null;

				if(_rarity == 1)
				{
					turretToAdd = autoRareTurret;
				}
				else if(_rarity == 3)
				{
					turretToAdd = autoEpicTurret;
				}

				GameObject obj = NGUITools.AddChild(turretParent, turretRes);
				Turret turretObj = obj.GetComponent<Turret>();
				// If the prefab has no Turret component, the instantiated object stays under
				// turretParent but the array is left unchanged.
				if(turretObj != null)
				{
					turretObj.setWeaponID(_weaponID);
					// The array is replaced, not extended; earlier turret objects drop out of it
					// without being destroyed by this method.
					turrets = new Turret[1 + (turretToAdd != null ? 1 : 0)];
					turrets[0] = turretObj;

					if(turretToAdd != null)
					{
						turrets[1] = turretToAdd;
					}
				}
			}
			else
			{
				Debug.Log("Weapon asset is not found: " + _assetPath);
			}
		}

		/// <summary>
		/// Handles to touch.
		/// </summary>
		/// <param name="_worldPoint">World point.</param>
		public void onTouch(Vector3 _worldPoint)
		{
			// Stored so requestTouch, used as an Array.ForEach callback, can read the point.
			_touchPoint = _worldPoint;

			System.Array.ForEach(turrets, requestTouch);
		}

		/// <summary>
		/// Handles the release touch.
		/// </summary>
		/// <param name="_worldPoint">World point.</param>
		public void onTouchEnd(Vector3 _worldPoint)
		{
			// Turrets receive the point stored by the last onTouch, not _worldPoint.
			System.Array.ForEach(turrets, requestTouchEnd);
		}

		/// <summary>
		/// Handles the fixed update.
		/// </summary>
		public void onFixedUpdate()
		{
			System.Array.ForEach(turrets, requestFixedUpdate);
		}

		public void onWaveChanged(int _waveNumber = 0)
		{
			_currentWaveNumber = _waveNumber;
			System.Array.ForEach(turrets, requestWaveChange);
		}

		/// <summary>
		/// A plain loop is used here because the call needs several arguments, which the
		/// single-argument ForEach callbacks cannot pass.
		/// </summary>
		public void onBulletHit(Bullet _b, HostileObject _h, float _dealtDamage, bool _isKillingBlow, bool _isPhysical = true)
		{
			int turretsLength = turrets.Length;
			for(int i=0; i<turretsLength; i++)
			{
				turrets[i].onBulletHit(_b, _h, _dealtDamage, _isKillingBlow, _isPhysical);
			}
		}

		/// <summary>
		/// Fills the bullet by ratio.
		/// </summary>
		/// <param name="_fillAmount">Fill amount.</param>
		/// <param name="_fillRatio">Fill ratio.</param>
		/// <param name="_allowNegative">If set to <c>true</c> allow using negative amount. If set to <c>false</c> not allow using negative amount.</param>
		public void fillBulletByRatio(int _fillAmount, float _fillRatio, bool _allowNegative = false)
		{
			int turretsLength = turrets.Length;
			for(int i=0; i<turretsLength; i++)
			{
				turrets[i].fillBulletByRatio(_fillAmount, _fillRatio, _allowNegative);
			}
		}

		void requestTouch(Turret _t)
		{
			_t.onTouchInput(_touchPoint);
		}

		void requestTouchEnd(Turret _t)
		{
			_t.onTouchEnd(_touchPoint);
		}

		void requestFixedUpdate(Turret _t)
		{
			_t.onFixedUpdate();
		}

		void requestTurretEnable(Turret _t)
		{
			_t.onTurretEnabled();
		}

		void requestWaveChange(Turret _t)
		{
			_t.onWaveChanged(_currentWaveNumber);
		}

		/// <summary>
		/// Clears forceUpdateWhileSleeping on every bullet and destroys every Rigidbody2D under
		/// both object parents; Unity's Destroy takes effect at the end of the frame.
		/// </summary>
		public void stopRigidBody()
		{
			Bullet[] bullets = objectParent.GetComponentsInChildren<Bullet>();
			foreach(Bullet b in bullets)
			{
				b.forceUpdateWhileSleeping = false;
			}

			Rigidbody2D[] rBodies = objectParent.GetComponentsInChildren<Rigidbody2D>();
			foreach (Rigidbody2D r in rBodies) {
				Destroy(r);
			}

			bullets = lowerObjectParent.GetComponentsInChildren<Bullet>();
			foreach(Bullet b in bullets)
			{
				b.forceUpdateWhileSleeping = false;
			}

			rBodies = lowerObjectParent.GetComponentsInChildren<Rigidbody2D>();
			foreach (Rigidbody2D r in rBodies) {
				Destroy(r);
			}
		}

		/// <summary>
		/// Asks every Bullet under both parents to destroy itself with false; unlike reset,
		/// children without a Bullet stay and the turrets are not touched.
		/// </summary>
		public void destroyAllObjects()
		{
			Bullet[] bullets = objectParent.GetComponentsInChildren<Bullet>();
			foreach(Bullet b in bullets)
			{
				b.destroySelf(false);
			}

			bullets = lowerObjectParent.GetComponentsInChildren<Bullet>();
			foreach(Bullet b in bullets)
			{
				b.destroySelf(false);
			}
		}
	}
}
