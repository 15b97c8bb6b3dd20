/*
 * Shows an object's health as a slider fill with gap markers laid over it, one per unit of
 * rounded-up maximum health, capped by how many fit in maxGaugeLength. setMaxHealth builds the
 * markers, and showHealth sets the fill ratio and shows the object. The bar colour switches
 * between the normal and challenge colours.
 */
using UnityEngine;

namespace Game.UI
{
	public class ObjectHealthDisplay : MonoBehaviour
	{
		public UISlider gaugeSlider;
		public GameObject healthCellParent;
		public GameObject healthCellGapPrefab;
		public float intervalPerCell = 3f;
		public float minimumCellSize = 2f;
		public int maxGaugeLength = 95;
		public UISprite gaugeBar;
		public Color normalCellColor;
		public Color challengeCellColor;

		private int _totalCells = 0;
		private int _maxHealthAsCells = 0;
		
		public void showHealth(float _currentHealth, float _maxHealth)
		{
			// The fill is a plain ratio, so 30 of 120 health gives 0.25.
			gaugeSlider.value = _currentHealth / _maxHealth;
			this.gameObject.SetActive(true);
		}
		
		public void setMaxHealth(float _maxHealth)
		{
			_maxHealthAsCells = Mathf.CeilToInt(_maxHealth);
			prepareCells();
		}

		public void setChallengeTargetDisplay(bool _isTarget)
		{
			if (_isTarget)
			{
				setGaugeColor(challengeCellColor);
			}
			else
			{
				setGaugeColor(normalCellColor);
			}
		}

		public void hide()
		{
			this.gameObject.SetActive(false);
		}
		
		public void setGaugeColor(Color _c)
		{
			this.gaugeBar.color = _c;
		}
		

		private void prepareCells()
		{
			// Old markers are removed first, so calling setMaxHealth again rebuilds the markers
			// rather than adding to them.
			NGUITools.DestroyChildren(healthCellParent.transform);
			// The defaults allow ceil((95 + 3) / 2) = 49 markers. With 10 max health the width is
			// ceil(68 / 10) = 7 and the interval (95 - 70) / 9 comes to 2, so markers sit at x =
			// 0, 9, 18 and so on.
			_totalCells = Mathf.CeilToInt((maxGaugeLength + intervalPerCell) / minimumCellSize);
			int cellWidth = getCellWidth();
			int cellInterval = getActualCellInterval(cellWidth);
			int i;
			int totalUsingCells = (_maxHealthAsCells > _totalCells ? _totalCells : _maxHealthAsCells);
			for (i = 0; i < totalUsingCells; i++)
			{
				GameObject newCell = NGUITools.AddChild(healthCellParent, healthCellGapPrefab);
				
				Vector3 oldPos = newCell.transform.localPosition;
				oldPos.x = i * (cellWidth + cellInterval);
				newCell.transform.localPosition = oldPos;
			}
			
		}
		
		private int getCellWidth()
		{
			// how many cells are to be used?
			int totalUsingCells = this._maxHealthAsCells;
			if (totalUsingCells > _totalCells)
			{
				totalUsingCells = _totalCells;
			}

			return Mathf.CeilToInt((this.maxGaugeLength - (this.intervalPerCell * (totalUsingCells - 1))) / totalUsingCells);
		}

		private int getActualCellInterval(int _cellWidth)
		{
			// how many cells are to be used?
			int totalUsingCells = this._maxHealthAsCells;
			if (totalUsingCells > _totalCells)
			{
				totalUsingCells = _totalCells;
			}

			if (totalUsingCells > 1)
			{
				// Every operand is an int, so the division truncates before CeilToInt sees it.
				return Mathf.CeilToInt((((this.maxGaugeLength - (_cellWidth * totalUsingCells)) / (totalUsingCells - 1))));
			}
			else
			{
				return 0;
			}
		}
	}
}
