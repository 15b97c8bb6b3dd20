/*
 * Counts ground collisions against health: reset restores maxHealth, each 2D collision subtracts
 * one, and depletion fires whenever health is zero or below.
 */
using UnityEngine;

namespace Game
{
	public class GroundControl : MonoBehaviour
	{
		public PhysicsEvents groundPhysicsObject;
		public int maxHealth = 1;

		/// <summary>
		/// Stays 0 until reset, so a collision before reset fires depletion at once.
		/// </summary>
		int _health;

		public delegate void HealthDepletedEvent();
		public event HealthDepletedEvent onHealthDepleted;

		void Start()
		{
			groundPhysicsObject.onCollision2DStart += onPhysicalCollision;
		}

		void onPhysicalCollision(GameObject _self, PhysicsEvents _evt, Collision2D _collision)
		{
			_health--;
			checkForHealth();
		}

		public void reset()
		{
			_health = maxHealth;
		}

		public void checkForHealth()
		{
			if (_health <= 0 && onHealthDepleted != null)
			{
				onHealthDepleted();
			}
		}
	}
}
