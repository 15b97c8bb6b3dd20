/*
 * Shakes a target by offsetting its local position along _shakePower with a sine wave for a set
 * duration, then restores it. shake activates this object and records the target's base position.
 * Update advances the wave with scaled time, so the shake pauses at time scale 0. reset restores
 * the base, deactivates this object and clears the target.
 */
using UnityEngine;

namespace Game.FX {
	public class ScreenShaker : MonoBehaviour {
		Vector3 			_shakePower;
		Transform			_shakeTarget;
		float 				_shakePeriod 	= 0.08f;

		Vector3				_basePosition;

		float				_remainingTime;
		float				_elapsedTime;

		// Update is called once per frame
		void Update () {
			if (_shakeTarget != null) {
				_elapsedTime += Time.deltaTime;

				_remainingTime -= Time.deltaTime;
				if (_remainingTime > 0) {

					// Phase is the fraction of the current period; with period 0.08 and 0.1
					// elapsed, it is 0.25, so sin is 1 and the full _shakePower is applied.
					float phase = (_elapsedTime % _shakePeriod) / _shakePeriod;
					float sin = Mathf.Sin (phase * Mathf.PI * 2);
					Vector3 power = _shakePower * sin;
					_shakeTarget.transform.localPosition = _basePosition + power;
				} else {
					reset ();
				}
			}
		}


		public void reset ()
		{
			// Needs a target set by shake.
			_shakeTarget.transform.localPosition = _basePosition;
			gameObject.SetActive (false);
			_shakeTarget = null;
		}

		public void shake (Transform _target, float _duration, Vector3 _power, float _period = 0.08f)
		{
			gameObject.SetActive (true);
			// A shake still running puts its target back first, so its offset is not kept as base.
			if (_shakeTarget != null) {
				_shakeTarget.transform.localPosition = _basePosition;
			}
			_shakeTarget = _target;
			_remainingTime = _duration;
			_shakePower = _power;
			_shakePeriod = _period;
			// Captured after any previous shake was undone, so the wave centers on the resting
			// position.
			_basePosition = new Vector3 (_target.localPosition.x, _target.localPosition.y, _target.localPosition.z);
			_elapsedTime = 0;
		}
	}

}
