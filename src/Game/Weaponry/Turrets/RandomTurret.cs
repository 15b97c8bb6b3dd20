/*
 * Wraps a set of turrets and forwards touch, frame and enable calls to one of them picked at
 * random. The first pick is deferred until after the next fixed update, and each wave change draws
 * a new one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Game.Weaponry.Turrets
{
	public class RandomTurret : Turret
	{
		public Turret[] randomTurrets;
		protected Turret _currentTurret;
		
		/// <summary>
		/// The base Start collects every child weapon, so that refills on kills reach them; the
		/// wrapper passes the other calls on to a chosen child turret.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			StartCoroutine(requestChangeTurret());
		}
		
		protected System.Collections.IEnumerator requestChangeTurret()
		{
			yield return new WaitForFixedUpdate();
			
			changeTurret();
		}
		
		protected void changeTurret()
		{
			// The outgoing turret gets a touch end, then one more frame step after that touch end,
			// and is then disabled before the switch.
			if(_currentTurret != null)
			{
				_currentTurret.onTouchEnd(Vector3.zero);
				_currentTurret.onFixedUpdate();
				_currentTurret.onTurretDisabled();	
			}
			
			int length = randomTurrets.Length;
			if( length > 0)
			{
				// Integer Range excludes the upper bound, so any index from 0 to length - 1 can be
				// drawn. An empty array skips the pick.
				int randNum = UnityEngine.Random.Range(0, length);
				_currentTurret = randomTurrets[randNum];
				
				_currentTurret.onTurretEnabled();
			}
		}
		
		public override void onTouchInput(Vector3 _worldPoint)
		{
			if( _currentTurret != null )
			{
				_currentTurret.onTouchInput(_worldPoint);
			}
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
		}
		
		public override void onTurretEnabled()
		{
			if( _currentTurret != null )
			{
				_currentTurret.onTurretEnabled();	
			}
		}
		
		public override void onTurretDisabled()
		{
			if( _currentTurret != null )
			{
				_currentTurret.onTurretDisabled();	
			}
		}
		
		public override void onWaveChanged(int _waveNumber = 0)
		{
			base.onWaveChanged(_waveNumber);
			changeTurret();
		}
	}
}
