/*
 * Adds no behaviour of its own; it behaves exactly as Bullet does.
 */
using UnityEngine;
using Util.ClassExtensions;

namespace Game.Weaponry.Bullets
{
    public class PlainBullet : Bullet
    {
    }
}
