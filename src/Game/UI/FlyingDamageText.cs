/*
 * A floating damage number that moves up a fixed step each frame while time runs, and destroys
 * itself after lifeTIme seconds.
 */
using UnityEngine;

namespace Game.UI {
	public class FlyingDamageText : MonoBehaviour {
		public UILabel textField;
		public float flySpeed = 300.0f;
		public float lifeTIme = 0.5f;

		Vector3 _actualFlySpeed;

		void Start() {
			// The step per frame is flySpeed / 60, e.g. 300 gives 5 units per frame, so on-screen
			// speed follows the frame rate.
			_actualFlySpeed = new Vector3(0.0f, flySpeed / 60.0f, 0.0f);

			Destroy(gameObject, lifeTIme);
		}

		void Update() {
			if(Time.deltaTime > 0.0f) {
				gameObject.transform.localPosition += _actualFlySpeed;
			}
		}

		public void setDamage(float _damage) {
			if(textField != null) {
				textField.text = _damage.ToString();
			}
		}
	}
}
