/*
 * Runs a second HostileObjectCreator alongside the main waves: whenever the main wave number
 * leaves remainder 2 when divided by 3 (2, 5, 8, …), a random special wave is added under
 * specialObjectParent, and reset clears the creator and destroys the spawned children.
 */
using UnityEngine;
using Game.Objects;

namespace Game
{
	public class SpecialLevelControl : MonoBehaviour
	{
		public HostileObjectCreator objectCreator;

		public GameObject specialObjectParent;

		public WaveConfig[] specialWaves;

		public void reset()
		{
			objectCreator.reset(null, 0, 1f);
			NGUITools.DestroyChildren(specialObjectParent.transform);
		}

		public void onUpdate(float _deltaTime)
		{
			objectCreator.onUpdate(_deltaTime);
		}

		public void onMainWaveChanged(int _currentWaveNumber, float _totalProgress)
		{
			if(_currentWaveNumber % 3 == 2 && specialWaves.Length > 0)
			{
				Debug.Log("Special Level Triggered!");
				objectCreator.addCurrentWave(specialWaves[Random.Range(0, specialWaves.Length)], specialObjectParent, false, 0);
			}
		}
	}
}
