/*
 * Runs configurable actions when hit and when destroyed. onHitBy measures health before and after
 * the base hit handling and passes the change to every guaranteed hit action and to one weighted
 * random hit action. onDestroyed runs the guaranteed death actions and one random death action,
 * then the base handling. Each random pick chooses at most one action.
 */
using System;
using UnityEngine;
using Game.Weaponry;

namespace Game.Objects
{
	/// <summary>
	/// 피격 혹은 파괴 시 지정된 액션을 수행하는 히로인.
	/// </summary>
	public class TriggeringHostileObject : HostileObject
	{
		public HostileObjectOnHitAction[] guaranteedHitActions;
		public HostileObjectOnHitAction[] randomHitActions;
		public HostileObjectOnDeathAction[] guaranteedDeathActions;
		public HostileObjectOnDeathAction[] randomDeathActions;

		public override void onHitBy(Bullet _b, Rigidbody2D _targetBody, Vector2 _modifiedVelocity, float _damage, float _damageMultiplier = 1f)
		{
			float healthBefore = _health;

			base.onHitBy (_b, _targetBody, _modifiedVelocity, _damage, _damageMultiplier );

			// The value passed is health after minus health before, so a hit taking health from 10
			// to 7 passes -3.
			doGuaranteedHitActions(_b, _health - healthBefore);
			doRandomHitActions(_b, _health - healthBefore);
		}

		protected override void onDestroyed()
		{
			doGuaranteedDeathActions();
			doRandomDeathActions();

			base.onDestroyed();
		}

		/// <summary>
		/// 피격되었을 때 확실하게 날릴 발사물을 날림.
		/// </summary>
		/// <param name="_dealtDamage">Dealt damage.</param>
		/// <param name="_b">Bullet.</param>
		protected virtual void doGuaranteedHitActions( Bullet _b, float _dealtDamage )
		{
			int splitIndex;
			int count = guaranteedHitActions.Length;
			for ( splitIndex = 0 ; splitIndex < count ; ++splitIndex )
			{
				guaranteedHitActions[splitIndex].onHitBy( _b, this, _dealtDamage );
			}
		}

		/// <summary>
		/// 피격되었을 때 일정 확률로 발사물을 날림.
		/// </summary>
		/// <param name="_dealtDamage">Dealt damage.</param>
		/// <param name="_b">Bullet.</param>
		protected virtual void doRandomHitActions( Bullet _b, float _dealtDamage )
		{
			int splitIndex;
			int count = randomHitActions.Length;
			int baseDrop = 0;
			for ( splitIndex = 0 ; splitIndex < count ; ++splitIndex )
			{
				baseDrop += randomHitActions[splitIndex].frequency;
			}

			// Weighted pick: frequencies of 3 and 1 give a total of 4 and a roll of 0..3, so rolls
			// 0..2 land in the first action's band and 3 in the second's. With no actions, or with
			// all frequencies zero, the roll is 0 and no action is chosen.
			int rolledSplit = UnityEngine.Random.Range(0, baseDrop);
			int checkedFrequency = 0;

			for ( splitIndex = 0 ; splitIndex < count ; ++splitIndex )
			{
				checkedFrequency += randomHitActions[splitIndex].frequency;
				if (rolledSplit < checkedFrequency)
				{
					randomHitActions[splitIndex].onHitBy( _b, this, _dealtDamage );
					break;
				}
			}
		}

		/// <summary>
		/// 죽었을 때 확실하게 날릴 발사물을 날림.
		/// </summary>
		protected virtual void doGuaranteedDeathActions()
		{
			int splitIndex;
			int count = guaranteedDeathActions.Length;
			for ( splitIndex = 0 ; splitIndex < count ; ++splitIndex )
			{
				guaranteedDeathActions[splitIndex].onDestroyed(this);
			}
		}

		/// <summary>
		/// 죽었을 때 일정 확률로 발사물을 날림.
		/// </summary>
		protected virtual void doRandomDeathActions()
		{
			int splitIndex;
			int count = randomDeathActions.Length;
			int baseDrop = 0;
			for ( splitIndex = 0 ; splitIndex < count ; ++splitIndex )
			{
				baseDrop += randomDeathActions[splitIndex].frequency;
			}

			// This uses the same weighted choice as for hit actions: the first action whose
			// running frequency sum exceeds the roll is chosen, and only that one death action
			// runs.
			int rolledSplit = UnityEngine.Random.Range(0, baseDrop);
			int checkedFrequency = 0;

			for ( splitIndex = 0 ; splitIndex < count ; ++splitIndex )
			{
				checkedFrequency += randomDeathActions[splitIndex].frequency;
				if (rolledSplit < checkedFrequency)
				{
					randomDeathActions[splitIndex].onDestroyed(this);
					break;
				}
			}
		}
	}
}
