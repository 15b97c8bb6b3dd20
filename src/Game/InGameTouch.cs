/*
 * Connects EasyTouch gestures to GameControl. After addTouchEvents subscribes, each touch start,
 * hold and release turns the screen position into a world point and passes both points to
 * gameLogic. Because these are static events, removeTouchEvents must be called to detach the
 * handlers. Update opens the pause popup on Escape only while a game is playing and no popup is
 * showing.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace Game
{
	public class InGameTouch : MonoBehaviour
	{
		public Camera screenCamera;
		public GameControl gameLogic;

		//center of the screen, will help converting some screen value to world value
		private Vector3 _centerScreenPoint;

		private void Awake()
		{
			// Caches the world origin's screen position, which means screenCamera must already be
			// assigned when Awake runs.
			_centerScreenPoint = screenCamera.WorldToScreenPoint(new Vector3(0, 0, 0));
		}

		private void	Start()
		{
			string selfID = gameObject.GetInstanceID().ToString();
			string camID = (screenCamera == null) ? "NONE" : screenCamera.GetInstanceID().ToString();

			Debug.LogWarning("InGameTouch.Start: Self=" + selfID + ", Cam=" + camID);
		}

		private void	Update()
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(GameControl.isPlayingGame() && !ELNOVO.Global.GLOBAL.bPopupShow)
					Prj.Manager.PopupMgr.Inst?.ShowPopup(ELNOVO.Global.DEFINE.POPUP.POPUP_PAUSE, false);
			}
		}

		private void	OnApplicationPause(bool _isPaused)
		{
		}

		public void		addTouchEvents()
		{
			// Each call adds another subscription, so calling this twice without removing first
			// delivers each touch twice.
			EasyTouch.On_TouchStart += onTouchStart;
			EasyTouch.On_TouchDown += onTouchSustain;
			EasyTouch.On_TouchUp += onTouchEnd;

			Debug.LogWarning("Added touch events");
		}

		public void		removeTouchEvents()
		{
			EasyTouch.On_TouchStart -= onTouchStart;
			EasyTouch.On_TouchDown -= onTouchSustain;
			EasyTouch.On_TouchUp -= onTouchEnd;

			Debug.LogWarning("Removed touch events");
		}

		private void	onTouchStart(Gesture g)
		{
			gameLogic.onTouchStart(toWorldPoint(g.position), g.position);
		}

		private void	onTouchSustain(Gesture g)
		{
			gameLogic.onTouchSustain(toWorldPoint(g.position), g.position);
		}

		private void	onTouchEnd(Gesture g)
		{
			gameLogic.onTouchEnd(toWorldPoint(g.position), g.position);
		}

		//go to / leave from swiping mode
		private void	onSwipeStart(Gesture g)
		{
			Vector3 screenSwipe = new Vector3(g.position.x - g.startPosition.x, g.position.y - g.startPosition.y, 0);
			Vector3 worldSwipe = toWorldVector(screenSwipe);
		}

		private void	onSwipeSustain(Gesture g)
		{
			Vector3 screenSwipe = new Vector3(g.position.x - g.startPosition.x, g.position.y - g.startPosition.y, 0);
			Vector3 worldSwipe = toWorldVector(screenSwipe);

		}

		private void	onSwipeEnd(Gesture g)
		{
			Vector3 screenSwipe = new Vector3(g.position.x - g.startPosition.x, g.position.y - g.startPosition.y, 0);
			Vector3 worldSwipe = toWorldVector(screenSwipe);

		}

		private Vector3	toWorldVector(Vector3 _screenVector)
		{
			// Adding the delta to the origin's screen position turns a screen offset into the
			// world point it reaches from the origin.
			return screenCamera.ScreenToWorldPoint(_centerScreenPoint + _screenVector);
		}

		private Vector3	toWorldPoint(Vector2 _screenPoint)
		{
			// These branches only log; the conversion below runs in every case.
			if(screenCamera == null && gameObject != null)
			{
				Debug.LogError("screenCamera is null! (Self=" + gameObject.GetInstanceID());
			}
			else if(gameObject == null)
			{
				Debug.LogError("Self is destoryed already");
			}
			else if(screenCamera == null)
			{
				Debug.LogError("Cannot find screenCamera");
			}

			// The depth is the camera's negated z. With a camera at z = -10 the point is projected
			// 10 units out, which lands on z = 0 when the camera looks along +z.
			return screenCamera.ScreenToWorldPoint(new Vector3(_screenPoint.x, _screenPoint.y, -screenCamera.transform.position.z));
		}
	}
}
