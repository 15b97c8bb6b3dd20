using UnityEngine;
using System.Collections;

namespace ELNOVO.util
{
	/// <summary>
	/// Plays a one-shot sound effect and destroys its GameObject once the AudioSource stops.
	/// </summary>
	public class SFXSound : MonoBehaviour {

		AudioSource sfxSource;
		bool isPlay = false;

		public void Play() {
			StartCoroutine (StartCheck());
		}

		public void Stop() {
			// Read here, since before Play's coroutine has run sfxSource is still null.
			GetComponent<AudioSource> ().Stop ();
			Object.Destroy (gameObject);
		}

		IEnumerator StartCheck() {
			// Waits one frame so the AudioSource is already playing before isPlaying is checked;
			// otherwise Update could destroy the object at once.
			yield return null;

			isPlay = true;
			sfxSource = GetComponent<AudioSource> ();
		}
			
		void Update () {
			if (isPlay && !sfxSource.isPlaying) {
				Object.Destroy (gameObject);
			}
		}
	}
}
