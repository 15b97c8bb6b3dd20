/*
 * Runs a one-touch ball game. A touch fires a wire upward from the bottom at the touched x. When
 * the wire's trigger meets the ball, the ball is launched upward, gravity grows and points are
 * added. Start records the ball's start spot, and setup hooks the wire's trigger and the ball's
 * collision through PhysicsEvents, then freezes time until reset runs. The touch, physics and
 * reset paths all share _gravityMod, _isWireRunning, _isPlaying, _score and _lives. Each hit on
 * the bottom spikes costs a life, and at zero lives onGameOver freezes time again and shows the
 * start button.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;
using System;
using UnityEngine.UI;

namespace Game.Demo
{
	public class GameControl : MonoBehaviour {
		public			Transform 		UIRoot;
		public			Transform		startButton;
		public			Rigidbody2D		ballObject;
		public			Rigidbody2D		wireObject;
		public 			Text			scoreText;
		public 			Text			livesText;
		public 			string			livesMark;
		public			Collider2D		bottomSpikes;
		public			float			wireSpeed 				= 30;
		public			float			ballFloatAfterHit 		= 5;
		public			float			horizontalSpeedConversion 	= 1;
		public			float			maxHorizontalSpeed		= 20;
		public			PointsMark		pointMarkPrefab;
		public			int				startingLives			= 3;

		private			Vector3			_initialBallPosition;
		private			Vector3			_initialBallVelocity;
		private			bool			_isWireRunning;
		/// <summary>
		/// Starts at 1 and grows by 0.1 per wire hit. It scales ball gravity, wire speed, launch
		/// speed and score, and reset puts it back to 1.
		/// </summary>
		private			float			_gravityMod				= 1;
		private			int				_score;
		private			bool			_isPlaying;
		/// <summary>
		/// Set from startingLives on every reset, so this initial 3 only matters before the first
		/// reset.
		/// </summary>
		private			int				_lives					= 3;
	

		// Use this for initialization
		void Start () {
			_initialBallPosition = ballObject.transform.localPosition;
			setup ();					
		}
	
		// Update is called once per frame
		void Update () {
		}

		void FixedUpdate ()
		{
			// A wire that rose past y 11 without meeting the ball is parked back at the start line
			// so another one can be fired.
			if (wireObject.transform.localPosition.y > 11) {
				resetWireTo (0, 0);
				wireObject.velocity = Vector2.zero;
				_isWireRunning = false;
			}
		}

		void setup ()
		{
			PhysicsEvents pe;

			pe = wireObject.gameObject.GetComponent<PhysicsEvents> ();
			if (pe != null) {
				// The wire reports trigger entry and the ball reports collision entry; without a
				// PhysicsEvents component, that side of the game gets no events.
				pe.onTrigger2DStart += onWireCollides;
			}	

			pe = ballObject.gameObject.GetComponent<PhysicsEvents> ();
			if (pe != null) {
				pe.onCollision2DStart += onBallCollides;
			}

			// A time scale of 0 stops physics until reset sets it back to 1.
			Time.timeScale = 0;
		}


		public void reset ()
		{
			ballObject.transform.localPosition = _initialBallPosition;

			RigidbodySetup rs = ballObject.GetComponent<RigidbodySetup> ();
			if (rs != null) {
				// The ball restarts with RigidbodySetup's initial velocity if it has one,
				// otherwise at rest.
				ballObject.velocity = new Vector2 (rs.initialVelocity.x, rs.initialVelocity.y);
			} else {
				ballObject.velocity = Vector2.zero;
			}

			resetWireTo (0, 0);

			_gravityMod = 1;
			ballObject.gravityScale = _gravityMod;

			updateScore (0);

			_isWireRunning = false;
			_isPlaying = true;

			_lives = startingLives;
			updateLives ();

			Time.timeScale = 1;
			startButton.gameObject.SetActive (false);
		}

		public void onTouchStart (Vector3 _worldPoint, Vector2 _screenPoint)
		{		
			fireWire (_worldPoint);
		}


		public void onTouchSustain (Vector3 _worldPoint, Vector2 _screenPoint)
		{
		}
		
		
		public void onTouchEnd (Vector3 _worldPoint, Vector2 _screenPoint)
		{
		}
		

		void fireWire (Vector3 _worldPoint)
		{
			// Only one wire can be in flight, and none after game over.
			if (!_isWireRunning && _isPlaying) {
				// Wire speed grows with the square root of the gravity factor, so it keeps pace
				// with the faster ball; after three hits, 30 * sqrt(1.3) is about 34.2.
				resetWireTo (_worldPoint.x, wireSpeed * Mathf.Sqrt (_gravityMod));
				_isWireRunning = true;
			}

		}

		void resetWireTo (float _x, float _speed = 0)
		{
			// The wire always restarts at y -11, the counterpart of the y 11 cutoff in
			// FixedUpdate.
			wireObject.transform.localPosition = new Vector3 (_x, -11, 0);
			wireObject.velocity = new Vector2 (0, _speed);
		}


		void onWireCollides (GameObject _self, PhysicsEvents _evt, Collider2D _collider)
		{
			// Positive when the ball is right of the wire, so an off-center hit pushes the ball
			// further away from the wire's x.
			float xAhead = _collider.transform.position.x - _self.transform.position.x;
			Vector2 ballVelocity = _collider.attachedRigidbody.velocity;
			// Uses v = sqrt(2gh) with g = 10 * _gravityMod and h = ballFloatAfterHit; with the
			// defaults 5 and 1, this gives sqrt(100) = 10.
			ballVelocity.y = Mathf.Sqrt (2 * ballFloatAfterHit * _gravityMod * 10);
			ballVelocity.x += horizontalSpeedConversion * xAhead * Mathf.Sqrt (_gravityMod);

			// Clamps horizontal speed to plus or minus maxHorizontalSpeed.
			if (ballVelocity.x > maxHorizontalSpeed) {
				ballVelocity.x = maxHorizontalSpeed;
			} else if (ballVelocity.x < -maxHorizontalSpeed) {
				ballVelocity.x = -maxHorizontalSpeed;
			}
				
			_collider.attachedRigidbody.velocity = ballVelocity;

			// Raised after the launch speed is set, so the higher gravity applies from the next
			// hit.
			_gravityMod += 0.1f;
			ballObject.gravityScale =  _gravityMod;

			// compute score and display effects
			int mainScore = (int)((_collider.transform.localPosition.y + 10) * _gravityMod) * 10;
			mainScore += (int)(Mathf.Abs(_collider.attachedRigidbody.velocity.x) * 10 * _gravityMod);
			// Lives 3, 2 and 1 give multipliers 1, 2 and 3; the floor of 1 covers larger lives
			// counts.
			int multiplier = 4 - _lives;

			if (multiplier < 1) {
				multiplier = 1;
			}
			spawnPointsMark (_self.transform.position, mainScore, multiplier);
			updateScore (_score + mainScore * multiplier);
			// The wire is parked after a hit so the next touch can fire again.
			resetWireTo (0, 0);
			_isWireRunning = false;				
		}


		void onBallCollides (GameObject _self, PhysicsEvents _evt, Collision2D _collision)
		{
			// Game Over
			if (_collision.collider == bottomSpikes) {
				_lives--;
				updateLives ();

				if (_lives <= 0) {
					onGameOver ();
				}
			}
		}

		void onGameOver ()
		{		
			_isPlaying = false;
			Time.timeScale = 0;
			startButton.gameObject.SetActive (true);
		}



		public void updateScore (int _value)
		{
			_score = _value;
			scoreText.text = _score.ToString();
		}

		public void updateLives ()
		{
			// Repeats livesMark once per life; with 3 lives and "O", it shows "OOO".
			livesText.text = new string('+', _lives).Replace("+", livesMark);
		}


		void spawnPointsMark (Vector3 _pos, int _mainScore, int _multiplier)
		{
			PointsMark pm = Instantiate<PointsMark> (pointMarkPrefab);
			pm.updateText (_mainScore, _multiplier); 
			// Passing false keeps the prefab's local values under UIRoot, and the world position
			// is then set to the wire's position at the hit.
			pm.transform.SetParent (UIRoot, false);
			pm.transform.position = _pos;			
		}
	}

}
