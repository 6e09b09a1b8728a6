using UnityEngine;

public class SelectLevelGroup : MonoBehaviour {

		private GameObject completeLevels;
	
		private Vector2 StartPos;

		private float minMovement = 20;

		private int SwipeID = -1;
	
		// Use this for initialization
		void Start () {
		
				completeLevels = GameObject.Find("completeLevels");
		
		}

		/// <summary>
		/// Follows one finger as SelectLevel does. A mostly horizontal drag longer than a tap swipes.
		/// </summary>
		void Update ()
		{
				foreach (Touch touch in Input.touches)
				{
						if(touch.phase == TouchPhase.Began && SwipeID == -1)
						{
								SwipeID = touch.fingerId;
								StartPos = touch.position;
						}
						else if(touch.fingerId == SwipeID && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
						{
								SwipeID = -1;
								Vector2 SwipeVector = touch.position - StartPos;
								if(SwipeVector.magnitude > minMovement && Mathf.Abs(SwipeVector.x) > Mathf.Abs(SwipeVector.y))
								{
										if(SwipeVector.x < 0)
												OnSwipeLeft();
										else
												OnSwipeRight();
								}
						}
				}
		}

		void OnSwipeLeft()
		{
				var currentPosition = completeLevels.transform.position.x;
		
				// The group's x is compared exactly with 0, -7 and -14. While a tween is between
				// stops, swipes are ignored, and there is no stop past either end.
				if(currentPosition == 0) { //currenly urban. go to frozen
						iTweenEvent.GetEvent(completeLevels, "frozen").Play();
				} else if (currentPosition == -7) { //currently frozen. go to nuke
						iTweenEvent.GetEvent(completeLevels, "nukeTown").Play();
				}
		
		}

		void OnSwipeRight()
		{
				var currentPosition = completeLevels.transform.position.x;
		
				if(currentPosition == -7) { //currently frozen. go to urban
						iTweenEvent.GetEvent(completeLevels, "urban").Play();
				} else if (currentPosition == -14) { //currently nukeTown. go to frozen
						iTweenEvent.GetEvent(completeLevels, "frozen").Play();
				}
		}
}
