/*
 * Draws the magazine as a row of cell sprites spread across a fixed length and reacts as the
 * bullet count changes. Start builds a pool of cells once, and useDisplay lays out as many cells
 * as the magazine needs, capped by the pool size. update compares the new count with the stored
 * one to light or clear cells and to fire the warning, empty and full effects when a ratio
 * threshold is crossed. updateReloadStatus fades in the next empty cell by the reload ratio.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Tutorial;
using Util;

namespace Game.UI
{
	public class MagazineDisplay : MonoBehaviour
	{
		public GameObject gaugeDisplay;
		public GameObject magazineCellPrefab;
		public float totalLength = 709f;
		public float intervalPerCell = -10f;
		public float minimumCellSize = 26f;
		public GameObject reloadWarningObject;
		public Animator reloadWarningObjectAnimator;
		public GameObject gaugeBackgroundObject;
		public float ratioToBlink = 0.25f;
		public GameObject gaugeEmptyEffect;
		public float ratioToEmptyEffect = 0f;
		public GameObject gaugeFullEffect;
		public float ratioToFullEffect = 1f;
		public GameObject magazineBoostFX;
		[HideInInspector] public bool showTutorial;
		[Range(0, 1)] public float magazineLevelToShowTutorial = 0.3f;
		public Game.Tutorial.MagazineTutorialCutIn tutorial;

		private List<GameObject> _magazineCells;
		private List<UISprite> _magazineCellSprites;
		private int _magazineSize;
		private int _currentBullets;
		/// <summary>
		/// Pool size, fixed in prepareCells; when a magazine holds more bullets than this, each
		/// cell stands for several bullets.
		/// </summary>
		private int _totalCells;

		private bool _isTutorialShown = false;

		private void Start()
		{
			prepareCells();
			
			showTutorial = !ELNOVO.Global.GLOBAL.bTuto2;
		}

		public void reset()
		{
			gaugeDisplay.SetActive(false);
		}

		public void useDisplay(int _magSize)
		{
			gaugeDisplay.SetActive(true);
			_magazineSize = _magSize;
			// One below full, so a following update with the full count differs from it, and the
			// full-effect check then sees the ratio rise to 1 and shows the effect.
			_currentBullets = _magSize - 1;

			reloadWarningObject.SetActive(false);

			displayCells();
		}
		
		public void update(int _current, bool _highlightFilling = false)
		{
			int i;
			// how many cells are to be used?
			int totalUsingCells = (_totalCells < _magazineSize ? _totalCells : _magazineSize);

			// Adjust cells' alpha by current magazine count
			int countBefore = getCellAmountByBullets(_currentBullets, totalUsingCells);
			int countAfter = getCellAmountByBullets(_current, totalUsingCells);

			for (i = 0; i < totalUsingCells; i++)
			{
				// Cells lit before but not now get their tweens reset with true, and cells lit now
				// but not before are reactivated at full alpha and reset with false. Cells in
				// neither range are left as they are.
				if (countAfter <= i && i < countBefore)
				{
					_magazineCells[i].resetNGUITweens(true);
				}
				else if (countBefore <= i && i < countAfter)
				{
					_magazineCells[i].SetActive(true);
					_magazineCellSprites[i].alpha = 1f;
					_magazineCells[i].resetNGUITweens(false);
					if (_highlightFilling)
					{
					}
				}
			}

			// Effects fire only when the count changes, and each pair of checks acts just on a
			// crossing. With 8 bullets and ratioToBlink 0.25, going from 3 (0.375) to 2 (0.25)
			// shows the warning gauge, while going from 2 to 1 does nothing more.
			if (_currentBullets != _current)
			{
				// _current == 0 -> out of ammo
				// _currentBullets == 0 -> out of ammo before
				if (_current == 0)
				{
					if (reloadWarningObject != null)
					{
						reloadWarningObject.SetActive(true);
						reloadWarningObjectAnimator.Play("Ani_reload", 0, 0);
					}
					
				}
				else if (_currentBullets == 0)
				{
					reloadWarningObject.SetActive(false);
				}

				float prevRatio = (float)_currentBullets/_magazineSize;
				float newRatio = (float)_current/_magazineSize;
				if (prevRatio <= ratioToBlink && newRatio > ratioToBlink)
				{
					hideWarningGauge();
				}
				else if (prevRatio > ratioToBlink && newRatio <= ratioToBlink)
				{
					showWarningGauge();
				}

				if (prevRatio <= ratioToEmptyEffect && newRatio > ratioToEmptyEffect)
				{
					hideEmptyEffect();
				}
				else if (prevRatio > ratioToEmptyEffect && newRatio <= ratioToEmptyEffect)
				{
					showEmptyEffect();
				}
				if (prevRatio >= ratioToFullEffect && newRatio < ratioToFullEffect)
				{
					hideFullEffect();
				}
				else if (prevRatio < ratioToFullEffect && newRatio >= ratioToFullEffect)
				{
					showFullEffect();
				}

				checkForTutorial(newRatio);
			}

			_currentBullets = _current;
		}
		
		public void updateReloadStatus(int _currentMags, float _reloadRatio)
		{
			Debug.Log(_reloadRatio);
			int totalUsingCells = (_totalCells < _magazineSize ? _totalCells : _magazineSize);
			int countAfter = getCellAmountByBullets(_currentMags, totalUsingCells);
			
			// countAfter is the index of the first unlit cell. With 2 bullets in a 6-cell
			// magazine, cell 2 fades in by the reload ratio; a full magazine leaves every cell as
			// it is.
			if (countAfter < totalUsingCells)
			{
				_magazineCells[countAfter].SetActive(true);
				_magazineCells[countAfter].resetNGUITweens(false);
				_magazineCellSprites[countAfter].alpha = _reloadRatio;
			}
		}

		private int getCellAmountByBullets(int _currentBulletsCount, int _usingCells)
		{
			// Scales the count to the cells in use and rounds up, so any bullet left keeps a cell
			// lit: 10 of 40 bullets over 27 cells gives ceil(6.75) = 7. The float cast keeps the
			// product from truncating.
			return Mathf.CeilToInt((float)_currentBulletsCount * _usingCells / _magazineSize);
		}

		private void prepareCells()
		{
			int i;

			// how many cells are to be prepared?
			_totalCells = Mathf.CeilToInt((totalLength + intervalPerCell) / minimumCellSize);
			// With the defaults, ceil((709 - 10) / 26) = 27 cells, each cloned under this object
			// once; later layouts only toggle and move them.
			_magazineCells = new List<GameObject>();
			_magazineCellSprites = new List<UISprite>();
			for (i = 0; i < _totalCells; i++)
			{
				GameObject newCell = NGUITools.AddChild(this.gameObject, magazineCellPrefab);
				UISprite sprite = newCell.GetComponentInChildren<UISprite>();
				_magazineCells.Add(newCell);
				_magazineCellSprites.Add(sprite);
			}
		}

		private void displayCells()
		{
			int i;

			int cellWidth = getCellWidth();
			float cellInterval = getActualCellInterval(cellWidth);

			for (i = 0; i < _totalCells; i++)
			{
				if (i < _magazineSize)
				{
					_magazineCells[i].SetActive(true);
					_magazineCells[i].resetNGUITweens(false);
					_magazineCellSprites[i].alpha = 1f;
					Vector3 oldPos = _magazineCells[i].transform.localPosition;
					oldPos.x = i * (cellWidth + cellInterval);
					_magazineCells[i].transform.localPosition = oldPos;
					_magazineCellSprites[i].width = cellWidth;
				}
				else
				{
					_magazineCells[i].SetActive(false);
				}
			}

			hideWarningGauge();
		}

		private int getCellWidth()
		{
			// how many cells are to be used?
			int totalUsingCells = _magazineSize;
			if (totalUsingCells > _totalCells)
			{
				totalUsingCells = _totalCells;
			}

			// A negative intervalPerCell adds length, so cells are widened to overlap: 6 bullets
			// with the defaults gives ceil((709 + 50) / 6) = 127.
			return Mathf.CeilToInt((totalLength - (intervalPerCell * (totalUsingCells - 1))) / totalUsingCells);
		}

		private float getActualCellInterval(int _cellWidth)
		{
			// how many cells are to be used?
			int totalUsingCells = _magazineSize;
			if (totalUsingCells > _totalCells)
			{
				totalUsingCells = _totalCells;
			}

			if (totalUsingCells > 1)
			{
				// Spreads the extra width that rounding up added back across the gaps so the last
				// cell ends at totalLength: (709 - 762) / 5 = -10.6 places cell 5 at 582 and its
				// right edge at 709.
				return ((totalLength - (_cellWidth * totalUsingCells)) / (totalUsingCells - 1));
			}
			return 0f;
		}

		public void showMagazineBoostFX()
		{
			magazineBoostFX.SetActive(true);
		}
		
		public void hideMagazineBoostFX()
		{
			magazineBoostFX.SetActive(false);
		}

		private void showWarningGauge()
		{
			if (gaugeBackgroundObject != null)
			{
				gaugeBackgroundObject.resetNGUITweens(true);
			}
		}

		private void hideWarningGauge()
		{
			if (gaugeBackgroundObject != null)
			{
				gaugeBackgroundObject.resetNGUITweens(false);
			}
		}

		private void showEmptyEffect()
		{
			if (gaugeEmptyEffect != null)
			{
				gaugeEmptyEffect.resetNGUITweens(true);
			}
		}

		private void hideEmptyEffect()
		{
			if (gaugeEmptyEffect != null)
			{
				gaugeEmptyEffect.resetNGUITweens(false);
			}
		}

		private void showFullEffect()
		{
			if (gaugeFullEffect != null)
			{
				gaugeFullEffect.resetNGUITweens(true);
			}
		}

		private void hideFullEffect()
		{
			if (gaugeFullEffect != null)
			{
				gaugeFullEffect.resetNGUITweens(false);
			}
		}

		private void checkForTutorial(float _magLevel)
		{
		}
		
		public bool isFullMagazine()
		{
			return _currentBullets >= _magazineSize;
		}
	}
}
