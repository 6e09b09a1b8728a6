/*
 * Drives one level button on the select screen. Start shows the lock and zero to three stars from
 * the saved level record at levelIndex - 1. Each frame, Update follows one finger and treats a
 * short, still touch on the button's own collider as a tap. A tap on an unlocked button resets the
 * game state and loads the scene named "level" plus the number, for example level7.
 */
using UnityEngine;

public class SelectLevel : MonoBehaviour {

		/// <summary>
		/// The level number starts at 1 and is set by SceneBook.
		/// </summary>
		public int levelIndex;
	
		private bool locked;
	
		private Vector2 StartPos;

		private float minMovement = 20;
	
		private int SwipeID = -1;
	
		// Use this for initialization
		void Start () {
		
				var levels = GameState.Instance.getLevels();
		
				var index = levelIndex - 1;
		
				var rating = levels[index].rating;
		
				locked = levels[index].locked;
		
				GameObject LockIcon = gameObject.transform.FindChild ("pfLock").gameObject;
				
				LockIcon.renderer.enabled = locked;
		
				Renderer OneStar = gameObject.transform.FindChild("oneStar").renderer;
		
				Renderer TwoStars = gameObject.transform.FindChild("twoStars").renderer;
		
				Renderer ThreeStars = gameObject.transform.FindChild("threeStars").renderer;
		
		
		
				// A rating outside 0 to 3 leaves the stars as they were.
				switch (rating) {
						case 0:
								OneStar.enabled = false;
								TwoStars.enabled = false;
								ThreeStars.enabled = false;
								break;
						case 1:
								OneStar.enabled = true;
								TwoStars.enabled = false;
								ThreeStars.enabled = false;
								break;
						case 2:
								OneStar.enabled = true;
								TwoStars.enabled = true;
								ThreeStars.enabled = false;						
								break;
						case 3:
								OneStar.enabled = true;
								TwoStars.enabled = true;
								ThreeStars.enabled = true;						
								break;						
				}
				
		}

		// Update is called once per frame
		void Update () 
		{
		
				foreach (Touch touch in Input.touches)
				{
						Vector2 TouchPos = touch.position;
						
						// A finger is tracked only if it begins while no other finger is followed;
						// later fingers are ignored until the first one lifts.
						if(touch.phase == TouchPhase.Began && SwipeID == -1)
						{
								SwipeID = touch.fingerId;
								StartPos = TouchPos;
						}
						//Determine if swap is large enough to cancel tap
						else if(touch.fingerId == SwipeID)
						{
								Vector2 SwipeVector = TouchPos - StartPos;
								// A move of more than 20 pixels drops the finger, so dragging
								// across the buttons loads nothing.
								if(touch.phase == TouchPhase.Moved && SwipeVector.magnitude > minMovement)
								{
										SwipeID = -1;
								}
								else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
								{
										SwipeID = -1;
										// A tap also needs a total move under 10 pixels. A finger
										// lifted 15 pixels away was never dropped, since 15 is not
										// over 20, but it still fails here.
										if(Input.touchCount == 1 && !locked && SwipeVector.magnitude < 10)
										{
												
												Vector3 pointerPosition = Camera.main.ScreenToWorldPoint( Input.GetTouch(0).position);
												Vector2 touchPos = new Vector2(pointerPosition.x, pointerPosition.y);
												if( collider2D == Physics2D.OverlapPoint(touchPos) )
												{
												
														GameState.Instance.resetGame();	
												
														GameState.Instance.loadLevel("level" + levelIndex);
											
												}
						
										}
								}
								
						}
				}
		}
}
