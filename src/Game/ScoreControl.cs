/*
 * Turns bullet hits into score: onHitAction computes one hit's points, adds them to the running
 * total and to GameResult.lastGame, and refreshes the HUD counter.
 */
using UnityEngine;
using Game.Objects;
using Game.Weaponry;

using Game.Boosts;
using Game.UI;

namespace Game
{
	public class ScoreControl : MonoBehaviour
	{
		public InGameHUD inGameHUD;

		public float scorePerHit = 100f;
		public float scorePerKill = 500f;
		public float scorePerDamage = 10f;
		public float damageCountForHardObject = 10f;

		public float multiplierPerLevel = 0.2f;

		public int score { get; private set; }

		void Awake()
		{
			score = 0;
		}

		/// <summary>
		/// Example: a physical non-killing hit of 5 damage scores 100 + 10 * 5 = 150, at level 2 it
		/// is multiplied by 1 + 0.2 * 2 = 1.4 to give 210, an active double-score boost makes it
		/// 420, and the result is floored; damage of zero or less scores nothing and leaves the HUD
		/// untouched.
		/// </summary>
		public int onHitAction(Bullet _b, HostileObject _h, float _dealtDamage, int _currentLevel, bool _isKillingBlow, bool _isPhysical = true)
		{
			if(_dealtDamage > 0)
			{
				float singleHitScore = 0;
				if(_isPhysical)
				{
					singleHitScore += scorePerHit;
				}

				if(_isKillingBlow)
				{
					singleHitScore += scorePerKill;
					singleHitScore += _h.scoreBonus;
				}

				float tempDamageScoreCount = _dealtDamage;
				// When the target's damageRatioResist is 0.99 or more, damageCountForHardObject
				// replaces the dealt damage in the damage term.
				if(_h.damageRatioResist >= 0.99)
				{
					tempDamageScoreCount = damageCountForHardObject;
				}

				singleHitScore += scorePerDamage * tempDamageScoreCount;
				singleHitScore *= 1 + multiplierPerLevel * _currentLevel;

				if(DoubleScoreBoost.isEnabled)
				{
					singleHitScore *= 2;
				}

				int roundedScore = Mathf.FloorToInt(singleHitScore);
				score += roundedScore;
				GameResult.lastGame.addScore(roundedScore);
				inGameHUD.updateScoreCounter(score);

				return roundedScore;
			}

			return 0;
		}
	}
}
