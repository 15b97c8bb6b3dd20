/*
 * Drives the in-game HUD: the score and best-score labels, the coin gain text and animation, and
 * the magazine readout, which goes either to a MagazineDisplay or to a slider. Awake stores the
 * instance in a static field, and the static wrappers call through it, so they need that Awake to
 * have run first. reset records the best score, and later score updates compare against it to swap
 * the best-score title for the personal-best title.
 */
using UnityEngine;
using Game.Tutorial;

namespace Game.UI
{
	public class InGameHUD : MonoBehaviour
	{
		public UILabel scoreCounter;
		public UILabel bestScoreCounter;
		public UILabel bestScoreTitle;
		public UILabel bestScorePBTitle;
		public UISlider magazineCounter;
		public UILabel coinGainCounter;
		public UIPlayTween coinGainAnimation;
		public MagazineDisplay magazineDisplay;
		
		private int _oldBestScore;

		private static InGameHUD Inst;

		private void Awake()
		{
			Inst = this;
		}
		
		public void reset(int _startingWaveNumber = 0, int _bestWaveNumber = 0, int _bestScore = 0)
		{
			updateScoreCounter(0);
			
			if (_bestScore > 0)
			{
				updateBestScoreCounter(_bestScore);
				bestScoreTitle.gameObject.SetActive(true);
				bestScorePBTitle.gameObject.SetActive(false);
			}
			else
			{
				bestScoreCounter.text = string.Empty;
				bestScoreTitle.gameObject.SetActive(false);
			}

			updateCoinGainDisplay(0);

			// Stored after the labels are set so updateScoreCounter can tell when a run passes it.
			// With 500 stored, a score of 501 blanks the best label, hides its title and shows the
			// personal-best title; with 0 stored, any positive score only blanks the label.
			_oldBestScore = _bestScore;
		}

		public void updateScoreCounter(int _score)
		{
			// The "n0" format gives group separators and no decimals, so 12345 shows as 12,345 in
			// an English culture.
			scoreCounter.text = string.Format("{0:n0}", _score);
			if (_score > _oldBestScore)
			{
				bestScoreCounter.text = string.Empty;
				bestScoreTitle.gameObject.SetActive(false);
				if (_oldBestScore > 0)
				{
					bestScorePBTitle.gameObject.SetActive(true);
				}
			}
		}
		
		public void updateBestScoreCounter(int _score)
		{
			bestScoreCounter.text = string.Format("{0:n0}", _score);
		}

		public void updateMagazineDisplay(int _current, int _max, bool _highlightFilling = false)
		{
			magazineDisplay.update(_current, _highlightFilling);
		}
		
		public void updateMagazineReloadDisplay(int _current, float _ratio)
		{
			magazineDisplay.updateReloadStatus(_current, Mathf.Clamp01(_ratio));
		}
		
		public void updateMagazineDisplay(float _ratio)
		{
			magazineCounter.value = Mathf.Clamp01(_ratio);
		}
		
		public void updateCoinGainDisplay(int _amount)
		{
			coinGainCounter.text = _amount.ToString();
			if (_amount > 0 && coinGainAnimation != null)
			{
				coinGainAnimation.Play(true);
			}
		}

		public void enableMagazineCounter(int _magazineSize)
		{
			magazineDisplay.useDisplay(_magazineSize);
		}
		
		public static void useMagazineCounter(int _magazineSize)
		{
			Inst.enableMagazineCounter(_magazineSize);
		}
		
		public static void updateMagazineStatus(int _current, int _max, bool _highlightFilling = false)
		{
			Inst.updateMagazineDisplay(_current, _max, _highlightFilling);
		}
		
		public static void updateMagazineStatus(int _current, int _max, float _reloadRatio)
		{
			Inst.updateMagazineReloadDisplay(_current, _reloadRatio);
		}
		
		public static void updateMagazineStatus(float _ratio)
		{
			Inst.updateMagazineDisplay(_ratio);
		}
		
		public static void updateCoinGainStatus(int _amount)
		{
			Inst.updateCoinGainDisplay(_amount);
		}
	}
}
