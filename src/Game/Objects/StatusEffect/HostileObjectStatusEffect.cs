using UnityEngine;
using Game.Weaponry;
using Util;

namespace Game.Objects.StatusEffect
{
	/// <summary>
	/// 히로인 상태이상 부여 효과 추상 클래스.
	/// </summary>
	public abstract class HostileObjectStatusEffect
	{
		public Bullet inflictorBullet;
		public GameObject statusEffect = null;									// FX

		protected float _appliedDuration = 0f;
		protected float _thisTickTime = 0f;

		public float duration = 9999f;											// 이만큼의 시간이 지나면 해제됨. 게임 시간 비례.
		public float tickInterval = 2f;											// 이만큼의 시간이 지나면 onTick가 호출됨. 게임 시간 비례.

		protected GameObject _activeFX = null;

		public HostileObjectStatusEffect( Bullet _inflictor, float _tickInterval = 2f, float _duration = 9999f )
		{
			inflictorBullet = _inflictor;
			tickInterval = _tickInterval;
			duration = _duration;
		}

		#region Life-cycle
		/// <summary>
		/// 상태이상이 적용됨.
		/// </summary>
		/// <param name="_to">To.</param>
		public virtual void onApplied( HostileObject _to )
		{}

		/// <summary>
		/// 매 틱마다 호출됨.
		/// </summary>
		/// <param name="_h">H.</param>
		public virtual void onFixedUpdate( HostileObject _h )
		{
			// Both timers advance in game time, so pausing or slowing time stretches the effect.
			_thisTickTime += Time.fixedDeltaTime;
			_appliedDuration += Time.fixedDeltaTime;

			if (_thisTickTime >= tickInterval)
			{
				// Subtracting keeps the leftover time; e.g. interval 2 reached at 2.03 leaves 0.03
				// toward the next tick.
				_thisTickTime -= tickInterval;
				onTick(_h);
			}
		}

		/// <summary>
		/// tickInterval만큼의 시간이 지나면 호출됨.
		/// </summary>
		/// <param name="_h">H.</param>
		public abstract void onTick(HostileObject _h);

		/// <summary>
		/// 히로인의 속성을 임시로 수정.
		/// </summary>
		/// <param name="_o">O.</param>
		/// <param name="_p">P.</param>
		public virtual void temperProperty( HostileObject _o, HostileObjectTemperedProperty _p )
		{}

		/// <summary>
		/// 효과가 끝난 경우
		/// </summary>
		/// <returns><c>true</c>, if out was wornned, <c>false</c> otherwise.</returns>
		public bool isWornOut( )
		{
			// With the default 9999 the effect in practice lasts until removed some other way.
			return _appliedDuration >= duration;
		}

		/// <summary>
		/// 상태이상의 효과가 사라짐.
		/// </summary>
		/// <param name="_h">H.</param>
		public virtual void onWornOut( HostileObject _h )
		{
			if (_activeFX != null)
			{
				GameObjectUtility.destroy(_activeFX);
			}
		}

		/// <summary>
		/// FX를 히로인에 부딪히게 해서 붙임
		/// </summary>
		/// <param name="_prefab">Prefab.</param>
		/// <param name="_to">To.</param>
		/// <param name="_addToBottom">If set to <c>true</c> add to bottom.</param>
		public virtual void addFX( GameObject _prefab, HostileObject _to, bool _addToBottom = false )
		{
			if (_prefab != null)
			{
				// Only the latest FX is kept; calling this twice leaves the first one attached
				// after wear-out.
				_activeFX = _to.addFX(_prefab, true, _addToBottom);
			}
		}
		#endregion
	}
}
