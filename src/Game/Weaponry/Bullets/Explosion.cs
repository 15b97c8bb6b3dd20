/*
 * Sets the blast collider's radius from blastRadiusInPixels when the explosion starts; with no
 * collider assigned, the radius is left unchanged.
 */
using UnityEngine;
using Util.ClassExtensions;

using Game.Weaponry;
using Game.Objects;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Bullets
{
    public class Explosion : Bullet
    {
        public CircleCollider2D blastCollider;

        public float blastRadiusInPixels = 120.0f;

        // Use this for initialization
        void Start()
        {
            base.Start();

            if ( blastCollider != null )
            {
                blastCollider.radius = blastRadiusInPixels;
            }
        }
    }
}
