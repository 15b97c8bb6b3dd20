/*
 * Before the delayed destroy, sets the emission rate of every child particle system to zero, so
 * particles already alive can finish while no new ones spawn.
 */
using UnityEngine;

namespace Game.FX {
	public class FusedPatricle : FusedObject
	{
		ParticleSystem[] _particles;

	
		// Use this for initialization
		void Awake () {
			// Gathered once, so particle systems added later are not stopped.
			_particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		}
	



		public override void destroyIn (float _fuseTime)
		{
			foreach (ParticleSystem p in _particles) {
				stopParticle(p);
			}

			base.destroyIn(_fuseTime);
		}


		void stopParticle (ParticleSystem _p)
		{
			ParticleSystem.EmissionModule module = _p.emission;
			ParticleSystem.MinMaxCurve mmCurve = module.rate;
			mmCurve.constantMin = 0;
			mmCurve.constantMax = 0;
			// The curve is a struct copy, so the zeroed curve has to be written back to take
			// effect.
			module.rate = mmCurve;
		}

	}
}
