/*
 * Switches between a base turret and a fever turret. Hits from weapons whose weaponID matches this
 * turret fill a fever stack. Once the stack reaches maxFeverCharge, fever mode starts and the
 * fever turret takes over for feverTransformDuration seconds before the base turret returns.
 * Turret swaps wait in a coroutine until after the next fixed update, while the mode flag changes
 * at once. The feverCounterText label follows the last touch horizontally and shows either the
 * charge or the remaining fever time as a percentage.
 */
using UnityEngine;

namespace Game.Weaponry.Turrets
{
	public class TransformTurret : Turret
	{
		public Turret baseTurret;
		public Turret feverTurret;
		public UILabel feverCounterText;
		
		public float feverChargePerDamage = 1;
		public float feverChargePerKill = 50;
		public float feverChargePerHit = 10;
		public float maxFeverCharge = 3000;
		public float feverTransformDuration = 8;
		
		/// <summary>
		/// Starts as baseTurret. Every forwarded call goes only to this turret.
		/// </summary>
		protected Turret _currentTurret;
		
		protected bool _isFeverMode;
		protected float _remainingTransformDuration;
		protected float _currentFeverStack;
		protected Vector3 _lastTouchedPoint;
		
		/// <summary>
		/// Like RandomTurret, the base Start collects the child weapons for refills; otherwise it
		/// only drives its child turrets.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			_currentTurret = baseTurret;
		}
		
		protected System.Collections.IEnumerator requestChangeTurret(Turret _to)
		{
			yield return new WaitForFixedUpdate();
			
			changeTurret(_to);
		}
		
		protected void changeTurret(Turret _to)
		{
			Debug.Log((_to == baseTurret)+"");
			Debug.Log((_to == feverTurret)+"");
			Debug.Log((_currentTurret != _to)+"");
			// Requesting the turret that is already current has no effect.
			if( _currentTurret != _to )
			{
				if(_currentTurret != null)
				{
					_currentTurret.onTouchEnd(Vector3.zero);
					_currentTurret.onFixedUpdate();
					_currentTurret.onTurretDisabled();	
				}
				
				_currentTurret = _to;
							
				_currentTurret.onTurretEnabled();
			}
		}
		
		public override void onTouchInput(Vector3 _worldPoint)
		{
			_lastTouchedPoint = _worldPoint;
			
			if( _currentTurret != null)
			{
				_currentTurret.onTouchInput(_worldPoint);
			}
			
			updateFeverGauge();
		}
		
		public override void onTouchEnd(Vector3 _worldPoint)
		{
			if( _currentTurret != null )
			{
				_currentTurret.onTouchEnd(_worldPoint);
			}
		}
		
		public override void onFixedUpdate()
		{
			if( _currentTurret != null )
			{
				_currentTurret.onFixedUpdate();	
			}
			
			if( _isFeverMode )
			{
				_remainingTransformDuration -= Time.fixedDeltaTime;
				if( _remainingTransformDuration <= 0 )
				{
					exitFeverMode();
				}
				
				updateFeverGauge();
			}
		}
		
		public override void onTurretEnabled()
		{
			// Enabling always resets to base mode with an empty stack, so fever charge does not
			// carry across a disable and re-enable.
			exitFeverMode();
			
			if( feverCounterText != null )
			{
				feverCounterText.gameObject.SetActive(true);
			}
			
			if( _currentTurret != null )
			{
				_currentTurret.onTurretEnabled();
			}
		}
		
		public override void onTurretDisabled()
		{
			if( feverCounterText != null )
			{
				feverCounterText.gameObject.SetActive(false);
			}
			
			if( _currentTurret != null )
			{
				_currentTurret.onTurretDisabled();	
			}
		}
		
		public override void onBulletHit(Bullet _b, Game.Objects.HostileObject _h, float _dealtDamage, bool _isKillingBlow, bool _isPhysical = true)
		{
			base.onBulletHit(_b, _h, _dealtDamage, _isKillingBlow, _isPhysical);
			
			// No charge is gathered during fever mode or from bullets without a matching firing
			// weapon.
			if( !_isFeverMode && _b != null && _b.firedWeapon != null && _b.firedWeapon.weaponID == weaponID)
			{
				_currentFeverStack += getFeverChargeValue(_dealtDamage, _isKillingBlow);
				if( _currentFeverStack >= maxFeverCharge )
				{
					goFeverMode();
				}
				
				updateFeverGauge();
			}
		}
		
		protected float getFeverChargeValue(float _dealtDamage, bool _isKillingBlow)
		{
			// Example with the defaults: a killing hit dealing 20 damage adds 10 + 1 * 20 + 50 =
			// 80, and a stack of 3000 starts fever mode.
			return feverChargePerHit + (feverChargePerDamage * _dealtDamage) + (_isKillingBlow? feverChargePerKill:0);
		}
		
		protected void goFeverMode()
		{			
			_isFeverMode = true;
			StartCoroutine(requestChangeTurret(feverTurret));
			
			_remainingTransformDuration = feverTransformDuration;
		}
		
		protected void exitFeverMode()
		{
			_isFeverMode = false;
			StartCoroutine(requestChangeTurret(baseTurret));
			
			_currentFeverStack = 0.0f;
			_remainingTransformDuration = 0.0f;
		}
		
		protected virtual void updateFeverGauge()
		{
			if( feverCounterText != null )
			{
				var moveAreaVector = feverCounterText.transform.position;
				moveAreaVector.x = _lastTouchedPoint.x;
				feverCounterText.transform.position = moveAreaVector;
				
				var gaugeRatio = 0.0f;
				if( _isFeverMode )
				{
					// Example: 2 s left of 8 shows 25%, and a stack of 1500 out of 3000 shows 50%.
					gaugeRatio = _remainingTransformDuration / feverTransformDuration;
				}
				else
				{
					gaugeRatio = _currentFeverStack / maxFeverCharge;
				}
					
				feverCounterText.text = Mathf.Floor(gaugeRatio * 100).ToString() + "%";
			}
		}
	}
}
