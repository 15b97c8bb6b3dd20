/*
 * Scene-wide manager for timed boosts. Each static add method instantiates a boost prefab and
 * gives it the duration. addBoost then either folds it into an active boost of the same runtime
 * type or registers it, parents it and creates its icon. onFixedUpdate drains time from every
 * active boost and destroys those that expire. Awake clears the boost classes' static state before
 * any boost is added.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Weaponry.Bullets;
using Game.UI;

namespace Game.Boosts
{
	public class GameBoostStates : MonoBehaviour
	{
		public static GameBoostStates Instance;
		public UIGrid boostIconParent;
		public GameObject boostEnableFXParent;

		public MagazineDisplay magazineDisplayOnScene;
			public UnlimitedMagazineBoost magazineBoostPrefab;
		public DoubleCoinBoost coinBoostPrefab;
		public DoubleScoreBoost scoreBoostPrefab;

		List<BoostBase> _activeBoosts;

		void Awake()
		{
			Instance = this;
			_activeBoosts = new List<BoostBase>();
			UnlimitedMagazineBoost.reset();
			DoubleCoinBoost.reset();
			DoubleScoreBoost.reset();
			// All static instances are cleared here, so nothing set before this manager woke reads
			// as enabled.
			TrampolineShieldBullet.Instance = null;
		}

		void addBoost(BoostBase _boost)
		{
			// The enable effect plays even when the new boost is merged into an existing one.
			if (_boost.boostEnableFXPrefab != null)
			{
				NGUITools.AddChild(boostEnableFXParent, _boost.boostEnableFXPrefab);
			}
			foreach (BoostBase b in _activeBoosts)
			{
				// Only exact runtime types match, so a subclass counts as a different boost from
				// its base.
				if (object.ReferenceEquals(b.GetType(), _boost.GetType()))
				{
					b.stackTime(_boost);
					// Passing false keeps the surviving boost's static Instance and enabledState
					// intact.
					_boost.destroySelf(false);
					return;
				}
			}
			_activeBoosts.Add(_boost);
			_boost.transform.SetParent(this.transform);
			_boost.onBoostInitated(boostIconParent.gameObject);
			boostIconParent.Reposition();
		}

		void passTime(float _t)
		{
			// The loop runs backwards so that RemoveAt does not shift later entries past the
			// index.
			for (int i = _activeBoosts.Count - 1; i >= 0; i--)
			{
				_activeBoosts[i].deductTime(_t);
				if (_activeBoosts[i].isExpired())
				{
					_activeBoosts[i].destroySelf(true);
					_activeBoosts.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Does nothing until Awake has set Instance. It always advances by Time.fixedDeltaTime,
		/// whatever the caller's step.
		/// </summary>
		public static void onFixedUpdate()
		{
			if (Instance != null)
			{
				Instance.passTime(Time.fixedDeltaTime);
			}
		}

		public static void addMagazineBoost(float _duration)
		{
			if (Instance != null)
			{
				var _boost = Instantiate(Instance.magazineBoostPrefab);
				// The time is added before addBoost so that stackTime reads the full duration. A
				// 15 s coin boost also lifts fullGaugeTime from 10 to 15.
				_boost.addTime(_duration);
				Instance.addBoost(_boost);
			}
		}

		public static void addCoinBoost(float _duration)
		{
			if (Instance != null)
			{
				var _boost = Instantiate(Instance.coinBoostPrefab);
				_boost.addTime(_duration);
				Instance.addBoost(_boost);
			}
		}

		public static void addScoreBoost(float _duration)
		{
			if (Instance != null)
			{
				var _boost = Instantiate(Instance.scoreBoostPrefab);
				_boost.addTime(_duration);
				Instance.addBoost(_boost);
			}
		}
	}
}
