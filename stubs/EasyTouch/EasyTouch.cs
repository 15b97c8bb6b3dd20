// Stand-in for the EasyTouch input library (HedgehogTeam.EasyTouch): the static touch events, raised by
// host's touch input (Raise*); a held touch reports itself each frame.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class BaseFinger
    {
        public Vector2 position;
        public Vector2 startPosition;
    }

    public class Gesture : BaseFinger { }

    public class EasyTouch : MonoBehaviour
    {
        public delegate void TouchStartHandler(Gesture gesture);
        public delegate void TouchDownHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);

        public static event TouchStartHandler On_TouchStart;
        public static event TouchDownHandler On_TouchDown;
        public static event TouchUpHandler On_TouchUp;

        static Gesture current;
        static bool hooked;

        /// <summary>A held touch raises On_TouchDown every frame, as the library does.</summary>
        public static void RaiseTouchStart(Vector2 p)
        {
            if (!hooked) { hooked = true; Engine.LateFrame += () => { if (current != null) RaiseTouchDown(current.position); }; }
            current = new Gesture { position = p, startPosition = p };
            On_TouchStart?.Invoke(current);
        }
        public static void RaiseTouchDown(Vector2 p)
        {
            if (current == null) { RaiseTouchStart(p); return; }
            current.position = p;
            On_TouchDown?.Invoke(current);
        }
        public static void RaiseTouchUp()
        {
            if (current == null) return;
            On_TouchUp?.Invoke(current);
            current = null;
        }
    }
}
