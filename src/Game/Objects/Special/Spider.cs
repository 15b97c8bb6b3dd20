/*
 * Moves a spider between random points inside a box around movableRegion's center. Start picks the
 * first target, and onFixedUpdate alternates between moving and waiting. moveTowardTarget ends
 * each leg by switching to waiting for moveWaitDuration seconds and calling generateWeb, which
 * places a web at the spider's spot. All movement stops once health is zero or below.
 */
using UnityEngine;
using System;

namespace Game.Objects.Special
{
	public class Spider : HostileObject
	{
		public GameObject spiderWeb;			// 설치될 거미집.

		public float moveSpeed = 10f;			// 1초에 몇 픽셀씩 이동할지.
		public float moveWaitDuration = 4f;		// 이동한 이후, 몇 초간 대기할지.

		public Bounds movableRegion = new Bounds(new Vector3(9f, 24f, 0), new Vector3(7f, 5f, 0f));		// 원점에서 설정.

		public float webGenerationInterval = 8f;			// 거미집 설치 간격.

		private Vector3 _targetMovePoint = Vector3.zero;	// 현재 이동할 지점. 중간에 체력을 잃어도 이곳으로 이동함.
		private float _webGenerationDelay;					// 현재 거미집 생성까지 남은 시간.

		private bool _moveMode = true;
		private float _moveDelay;

		protected override void Start()
		{
			base.Start();

			_webGenerationDelay = webGenerationInterval;
			selectNextPosition();
		}

		protected override void onFixedUpdate()
		{
			base.onFixedUpdate();

			if (_health > 0f)
			{
				if (_moveMode)
				{
					moveTowardTarget(Time.deltaTime);
				}
				else
				{
					_moveDelay -= Time.deltaTime;
					if (_moveDelay <= 0f)
					{
						_moveMode = true;
						selectNextPosition();
					}
				}
			}
		}

		private void generateWeb()
		{
			_webGenerationDelay += webGenerationInterval;

			GameObject newWeb = NGUITools.AddChild(gameObject.transform.parent.gameObject, spiderWeb);
			newWeb.transform.position = transform.position;

			HostileObject ho = newWeb.GetComponent<HostileObject>();
			if (ho != null)
			{
				ho.setOriginPrefab(spiderWeb);
			}
		}

		private void selectNextPosition()
		{
			// The point lies within the box's extents around its center. With the default region,
			// x falls in 5.5..12.5 and y in 21.5..26.5, and z stays 0 because the z extent is 0.
			Vector3 newPoint = new Vector3(UnityEngine.Random.Range(-movableRegion.extents.x, movableRegion.extents.x),
			                               UnityEngine.Random.Range(-movableRegion.extents.y, movableRegion.extents.y),
			                               UnityEngine.Random.Range(-movableRegion.extents.z, movableRegion.extents.z)) + movableRegion.center;

			// A zero target marks that none has been chosen yet, so the first leg keeps the
			// current x and moves only vertically.
			if (_targetMovePoint == Vector3.zero)
			{
				_targetMovePoint = new Vector3(transform.position.x, newPoint.y, newPoint.z);
			}
			else
			{
				_targetMovePoint = newPoint;
			}
		}

		private void moveTowardTarget( float _timeDelta )
		{
			float moveGap = moveSpeed * _timeDelta;
			if (moveGap > 0f)
			{
				Vector3 diff = _targetMovePoint - transform.position;
				// At speed 10 and a 0.02 s step, each step covers 0.2 units; once the remaining
				// distance is no longer than that, the spider snaps onto the point instead of
				// overshooting.
				if (diff.magnitude <= moveGap)
				{
					transform.position += diff;
					_moveMode = false;
					_moveDelay = moveWaitDuration;

					generateWeb();
				}
				else
				{
					transform.position += diff*moveGap/diff.magnitude;
				}
			}
		}

	}
}
