using System.Collections.Generic;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Helpers shared by the lobby and the game scene: NGUI tween resets, value copies and random
    /// picks.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Every tweener under the root goes back to its start; with play it then plays forward,
        /// otherwise it stays stopped at the start.
        /// </summary>
        public static void resetNGUITweens(this GameObject root, bool play)
        {
            resetTweens(root.GetComponentsInChildren<UITweener>(true), play);
        }

        /// <summary>
        /// The same as resetNGUITweens for the tweeners on the object itself only.
        /// </summary>
        public static void resetNGUITweensSelf(this GameObject go, bool play = true)
        {
            resetTweens(go.GetComponents<UITweener>(), play);
        }

        static void resetTweens(UITweener[] tweens, bool play)
        {
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].Play(true);
                tweens[i].ResetToBeginning();
                tweens[i].enabled = play;
            }
        }

        public static string getStackTrace()
        {
            return System.Environment.StackTrace;
        }

        public static Vector3 clone(this Vector3 v)
        {
            return new Vector3(v.x, v.y, v.z);
        }

        /// <summary>
        /// A random point inside the bounds (z included).
        /// </summary>
        public static Vector3 randomPoint(this Bounds b)
        {
            return new Vector3(Random.Range(b.min.x, b.max.x), Random.Range(b.min.y, b.max.y), Random.Range(b.min.z, b.max.z));
        }

        public static void Shuffle<T>(this IList<T> list)
        {
            ELNOVO.util.Utils.Shuffle(list);
        }

        /// <summary>
        /// Rotates counter-clockwise by the angle in radians.
        /// </summary>
        public static Vector2 rotate(this Vector2 v, float radians)
        {
            float sin = Mathf.Sin(radians), cos = Mathf.Cos(radians);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }
    }

    public static class GameObjectUtility
    {
        public static void destroy(GameObject go)
        {
            Object.Destroy(go);
        }
    }
}

namespace Util.ClassExtensions
{
    public static class Vector2Extensions
    {
        public static Vector2 rotate(this Vector2 v, float radians)
        {
            return Utility.rotate(v, radians);
        }
    }
}
