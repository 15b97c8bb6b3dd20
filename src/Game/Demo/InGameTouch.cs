/*
 * Forwards EasyTouch touch start, down and up events to GameControl, turning each screen position
 * into a world point with screenCamera. Awake subscribes the three handlers and caches the screen
 * position of the world origin. OnDestroy removes the same three, so the static events stop
 * calling this object once it is gone. The swipe handlers compute a world vector from the
 * gesture's travel but are not subscribed here.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;
using ELNOVO.Manager;

namespace Game.Demo
{
	public class InGameTouch : MonoBehaviour {
		public			Camera 			screenCamera; 
		public			GameControl		gameLogic;


		/// <summary>
		/// Screen position of world origin (0, 0, 0); toWorldVector adds screen offsets to it.
		/// </summary>
		private			Vector3			_centerScreenPoint;

		// Use this for initialization
		void Awake()
		{
			addTouchEvents ();
			// Needs screenCamera assigned before Awake runs.
			_centerScreenPoint = screenCamera.WorldToScreenPoint (new Vector3 (0, 0, 0));
		}

		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
			if (Input.GetKeyDown (KeyCode.Escape)) {
			
			}
		}


		void OnApplicationPause (bool _isPaused)
		{		
		}


		void addTouchEvents ()
		{
			// Subscribe to the touch events
			EasyTouch.On_TouchStart += onTouchStart;		
			EasyTouch.On_TouchDown += onTouchSustain;	
			EasyTouch.On_TouchUp += onTouchEnd;		

		}

		void OnDestroy ()
		{
			EasyTouch.On_TouchStart -= onTouchStart;
			EasyTouch.On_TouchDown -= onTouchSustain;
			EasyTouch.On_TouchUp -= onTouchEnd;
		}


		void onTouchStart (Gesture g)
		{
			gameLogic.onTouchStart (toWorldPoint (g.position), g.position);
		}

		void onTouchSustain (Gesture g)
		{		
			gameLogic.onTouchSustain (toWorldPoint (g.position), g.position);
		}
		
		void onTouchEnd (Gesture g)
		{
			gameLogic.onTouchEnd(toWorldPoint(g.position), g.position);
		}
		


		void onSwipeStart (Gesture g)
		{
			Vector3 v = toWorldVector (new Vector3 ((g.position.x - g.startPosition.x), g.position.y - g.startPosition.y, 0));

		}
		
		void onSwipeSustain (Gesture g)
		{		
			Vector3 v = toWorldVector (new Vector3 ((g.position.x - g.startPosition.x), g.position.y - g.startPosition.y, 0));

		}
		
		void onSwipeEnd (Gesture g)
		{	
			Vector3 v = toWorldVector (new Vector3 ((g.position.x - g.startPosition.x), g.position.y - g.startPosition.y, 0));

		}


		Vector3 toWorldVector (Vector3 _screenVector)
		{
			// Adds a screen-space delta to the origin's screen point, so a swipe's travel becomes
			// a world point measured from the origin, at the origin's depth.
			return screenCamera.ScreenToWorldPoint (_centerScreenPoint + _screenVector);
		}


		Vector3 toWorldPoint (Vector2 _screenPoint)
		{
			// Passes the camera's negated z as depth; with the camera at z -10, the point lies 10
			// units in front of it, on the z = 0 plane when it faces +z.
			return screenCamera.ScreenToWorldPoint (new Vector3 (_screenPoint.x, _screenPoint.y, -screenCamera.transform.position.z));
		}


	}

}
