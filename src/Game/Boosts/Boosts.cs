/*
 * Timed boosts that count down a remaining time and show it as a gauge on a UI icon. Each subclass
 * keeps a static reference to its most recently initialized instance, so its static isEnabled
 * reports whether that kind of boost is live. destroySelf(false) removes the boost object but
 * leaves that reference and enabledState alone, so a merged duplicate can be thrown away while the
 * original keeps running.
 */
using UnityEngine;
using Game.UI;
using Game.Weaponry.Bullets;

namespace Game.Boosts
{
	public class BoostBase : MonoBehaviour
	{
		public BoostIcon boostIconPrefab;
		public GameObject boostEnableFXPrefab;
		[HideInInspector]
		public BoostIcon boostIcon;

		/// <summary>
		/// Counts down from the granted duration, and the boost counts as expired only once this
		/// drops below zero.
		/// </summary>
		public float remainingTime;
		public bool enabledState = true;
		/// <summary>
		/// Gauge denominator. addTime raises it to the largest remaining time seen, so with 10 and
		/// addTime(15) it becomes 15, and a later 12 s left shows as 0.8.
		/// </summary>
		public float fullGaugeTime = 10.0f;

		public virtual void onBoostInitated(GameObject _parent)
		{
			boostIcon = NGUITools.AddChild(_parent, boostIconPrefab.gameObject).GetComponent<BoostIcon>();
		}

		/// <summary>
		/// A stacked duplicate never ran onBoostInitated, so its boostIcon is null, and the null
		/// check lets it be destroyed without an icon.
		/// </summary>
		public virtual void destroySelf(bool _disableState = true)
		{
			if (_disableState)
			{
				enabledState = false;
			}
			if (boostIcon != null)
			{
				Destroy(boostIcon.gameObject);
			}
			Destroy(gameObject);
		}

		public void stackTime(BoostBase _b)
		{
			addTime(_b.remainingTime);
		}

		/// <summary>
		/// Only this method refreshes the gauge, so time added through addTime appears at the next
		/// deduction.
		/// </summary>
		public void deductTime(float _time)
		{
			remainingTime -= _time;
			if (boostIcon != null)
			{
				boostIcon.setBoostGauge(remainingTime / fullGaugeTime);
			}
		}

		public void addTime(float _time)
		{
			remainingTime += _time;
			if (remainingTime > fullGaugeTime)
			{
				fullGaugeTime = remainingTime;
			}
		}

		public bool isExpired()
		{
			return (remainingTime < 0.0f);
		}
	}

	public class DoubleCoinBoost : BoostBase
	{
		static DoubleCoinBoost Instance;

		public override void onBoostInitated(GameObject _parent)
		{
			base.onBoostInitated(_parent);

			Instance = this;
		}

		/// <summary>
		/// Clearing Instance only when disabling keeps it pointing at the live boost while a
		/// stacked duplicate is destroyed with false.
		/// </summary>
		public override void destroySelf(bool _disableState = true)
		{
			base.destroySelf(_disableState);

			if (_disableState)
			{
				Instance = null;
			}
		}

		public static bool isEnabled
		{
			get
			{
				if (Instance == null) { return false; }
				return Instance.enabledState;
			}
			private set
			{
			} 
		}

		public static void reset()
		{
			Instance = null;
		}
	}

	public class DoubleScoreBoost : BoostBase
	{
		static DoubleScoreBoost Instance;

		public override void onBoostInitated(GameObject _parent)
		{
			base.onBoostInitated(_parent);

			Instance = this;
		}

		public override void destroySelf(bool _disableState = true)
		{
			base.destroySelf(_disableState);

			if (_disableState)
			{
				Instance = null;
			}
		}

		public static bool isEnabled
		{
			get
			{
				if (Instance == null) { return false; }
				return Instance.enabledState;
			}
			private set
			{
			} 
		}

		public static void reset()
		{
			Instance = null;
		}
	}
}
