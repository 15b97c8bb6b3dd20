/*
 * Runs a looping day and night cycle. A phase moves between 0 (day) and 1 (night) over four timed
 * segments and sets the alpha of every night sprite. While the phase is at full night, a random
 * countdown drops meteorites through the HostileObjectCreator. reset must be called before
 * onUpdate, because it computes the cycle length used as the modulo divisor.
 */
using UnityEngine;
using Util;

namespace Game
{
	public class DaylightControl : MonoBehaviour
	{
		public UISprite[] nightSprites;
		public HostileObjectCreator objectCreator;
		public Game.Objects.HostileObject meteoriteObjectPrefab;
		public Bounds meteoriteSpawnRegion;
		public float daylightTime = 10.0f;
		public float daylightToNightTime = 20.0f;
		public float nightTime = 10.0f;
		public float nightToDaylightTime = 20.0f;
		public float minimumMeteoriteDropTime = 1.5f;
		public float maximumMeteoriteDropTime = 9.0f;

		float _timeElapsed;
		float _dayPeriod;
		float _lastPhase;
		float _timeToDropMeteor;
		bool _meteoriteEnabled = true;

		public void reset(bool _useMeteor = true)
		{
			_timeElapsed = 0;
			_lastPhase = 0;
			_meteoriteEnabled = _useMeteor;
			// With the defaults, one cycle lasts 10 + 20 + 10 + 20 = 60 s.
			_dayPeriod = daylightTime + daylightToNightTime + nightTime + nightToDaylightTime;
			setNightSpriteAlpha(getPhase());
			_timeToDropMeteor = Random.Range(minimumMeteoriteDropTime, maximumMeteoriteDropTime);
		}

		public void onUpdate(float _time)
		{
			_timeElapsed += _time;
			float _phase = getPhase();
			// Sprite alpha is written only when the phase has changed since the last update.
			if (_lastPhase != _phase)
			{
				setNightSpriteAlpha(_phase);
				_lastPhase = _phase;
			}
			// The meteor countdown runs only at full night. Outside it, the remaining delay is
			// kept and carries over into the next night.
			if (_phase >= 1.0f)
			{
				_timeToDropMeteor -= _time;
				if (_timeToDropMeteor <= 0)
				{
					dropMeteor();
					_timeToDropMeteor = Random.Range(minimumMeteoriteDropTime, maximumMeteoriteDropTime);
				}
			}
		}

		/// <summary>
		/// Maps time within the cycle to a phase. With the defaults, t = 25 gives (25 − 10) / 20 =
		/// 0.75 on the way to night, and t = 50 gives 1 − (50 − 40) / 20 = 0.5 on the way back.
		/// </summary>
		float getPhase()
		{
			float _t = _timeElapsed % _dayPeriod;
			if (_t < daylightTime)
			{
				return 0.0f;
			}
			if (_t < daylightTime + daylightToNightTime)
			{
				return (_t - daylightTime) / daylightToNightTime;
			}
			if (_t < daylightTime + daylightToNightTime + nightTime)
			{
				return 1.0f;
			}
			return 1.0f - (_t - daylightTime - daylightToNightTime - nightTime) / nightToDaylightTime;
		}

		void setNightSpriteAlpha(float _alpha)
		{
			foreach (UISprite _nightSprite in nightSprites)
			{
				_nightSprite.alpha = _alpha;
			}
		}

		void dropMeteor()
		{
			// When meteorites are disabled, the countdown in onUpdate still resets after each
			// call, but nothing spawns.
			if (_meteoriteEnabled)
			{
				objectCreator.generateHostileObject(meteoriteObjectPrefab.gameObject, Vector2.zero, meteoriteSpawnRegion.randomPoint());
			}
		}
	}
}
