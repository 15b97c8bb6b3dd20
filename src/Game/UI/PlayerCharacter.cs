/*
 * Moves the character in world space and switches its look; each switch activates one of its two
 * images and deactivates the other.
 */
using UnityEngine;

namespace Game.UI
{
	public class PlayerCharacter : MonoBehaviour
	{
		public GameObject stillImage;
		public GameObject animatedImage;

		public void moveTo(Vector3 _pos)
		{
			this.gameObject.transform.position = _pos;
		}

		public void changeToStill()
		{
			stillImage.SetActive(true);
			animatedImage.SetActive(false);
		}

		public void changeToAnimated()
		{
			stillImage.SetActive(false);
			animatedImage.SetActive(true);
		}

		public Vector3 getPosition()
		{
			return this.gameObject.transform.position;
		}
	}
}
