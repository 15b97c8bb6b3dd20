/*
 * Turns a list of x positions into tap regions and reports when all of them have been hit. Awake
 * builds one region per entry in inputPoints. setupIndicators opens regions for input, all at once
 * or one at a time when useSequencialInput is set. processInputPoint tests a world point against
 * the open regions, removes the indicators of hit regions and returns whether every region is
 * checked.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Tutorial {
	public class TutorialTapRegion : MonoBehaviour {
		public float[] inputPoints;
		public GameObject indicatorParent;
		public GameObject indicatorPrefab;
		public float inputTolerance = 0.5f;
		public Vector3 indicatorBasePosition = new Vector3(0.0f, 5.0f, 0.0f);
		public bool useSequencialInput;

		List<TutorialTapRegionData> _inputRegions;

		private void Awake() {
			_inputRegions = new List<TutorialTapRegionData>();
			foreach(float _point in inputPoints) {
				_inputRegions.Add(new TutorialTapRegionData(new Vector3(_point, 0, 0), inputTolerance));
			}
		}

		public void setupIndicators() {
			GameObject _indicator;

			// Sequential mode opens only the first region that is neither checked nor open.
			// processInputPoint calls this again after each hit so that the next region opens.
			if(useSequencialInput) {
				int _max = _inputRegions.Count;
				for(int i = 0; i < _max; i++) {
					if(!_inputRegions[i].isChecked && !_inputRegions[i].acceptsInput) {
						if(indicatorPrefab != null) {
							_indicator = NGUITools.AddChild(indicatorParent, indicatorPrefab);
							_inputRegions[i].setupIndicator(_indicator, indicatorBasePosition);
						} else {
							_inputRegions[i].acceptsInput = true;
						}
						
						break;
					}
				}
			} else {
				if(indicatorPrefab != null) {
					foreach(TutorialTapRegionData _data in _inputRegions) {
						_indicator = NGUITools.AddChild(indicatorParent, indicatorPrefab);
						_data.setupIndicator(_indicator, indicatorBasePosition);
					}
				} else {
					foreach(TutorialTapRegionData _data in _inputRegions) {
						_data.acceptsInput = true;
					}
				}
			}
		}

		/// <summary>
		/// An empty list, or one not yet built, counts as all checked.
		/// </summary>
		public bool isAllPointsChecked() {
			if(_inputRegions != null) {
				foreach(TutorialTapRegionData _data in _inputRegions) {
					if(!_data.isChecked) {
						return false;
					}
				}
			}

			return true;
		}

		public bool processInputPoint(Vector3 _worldPoint) {
			if(_inputRegions != null) {
				foreach(TutorialTapRegionData _data in _inputRegions) {
					if(_data.processInputPoint(_worldPoint)) {
						if(useSequencialInput) {
							setupIndicators();
						}

						if(_data.indicator != null) {
							// tryDestroyIndicator returns false when the indicator has no
							// UIPlayTween, and the indicator is then destroyed at once.
							if(!_data.tryDestroyIndicator()) {
								Destroy(_data.indicator);
							}
						}
					}
				}
			}

			return isAllPointsChecked();
		}
	}

	class TutorialTapRegionData {
		Bounds _region;

		public GameObject indicator;
		public bool acceptsInput;

		public TutorialTapRegionData(Vector3 _center, float _extentX) {
			// Bounds takes a full size, so _extentX 0.5 around x 3 accepts x from 2.75 to 3.25.
			// The 9999 sizes leave y and z practically unchecked.
			_region = new Bounds(_center, new Vector3(_extentX, 9999.0f, 9999.0f));
			isChecked = false;
		}

		public bool isChecked {
			get; private set;
		}

		public void setupIndicator(GameObject _indicator, Vector3 _basePos) {
			acceptsInput = true;
			indicator = _indicator;
			indicator.transform.position = new Vector3(_region.center.x - 9.0f, _basePos.y, _basePos.z);
		}

		public bool processInputPoint(Vector3 _worldPoint) {
			// Tested only while open and unchecked; once checked, the region stays checked and
			// returns false on later hits.
			if(!isChecked && acceptsInput) {
				isChecked = _region.Contains(_worldPoint);

				return isChecked;
			}

			return false;
		}

		/// <summary>
		/// Returns true when the indicator was handed to its tween or there was none. It returns
		/// false, leaving the indicator set, for the caller to destroy.
		/// </summary>
		public bool tryDestroyIndicator() {
			if(indicator != null) {
				UIPlayTween _t = indicator.GetComponentInChildren<UIPlayTween>();

				if(_t != null) {
					_t.Play(true);
					indicator = null;
					return true;
				}

				return false;
			}

			return true;
		}
	}
}
