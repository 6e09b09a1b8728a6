using UnityEngine;

public class SelectLevel : MonoBehaviour {

		public int levelIndex;
	
		private bool locked;
	
		private Vector2 StartPos;

		private float minMovement = 20;
	
		private int SwipeID = -1;
	
		// Use this for initialization
		void Start () {
		
				var levels = GameState.Instance.getLevels();
		
				// levelIndex is 1-based, so levelIndex 3 reads levels[2] and later loads the scene
				// "level3".
				var index = levelIndex - 1;
		
				var rating = levels[index].rating;
		
				locked = levels[index].locked;
		
				GameObject LockIcon = gameObject.transform.FindChild ("pfLock").gameObject;
				
				LockIcon.renderer.enabled = locked;
		
				Renderer OneStar = gameObject.transform.FindChild("oneStar").renderer;
		
				Renderer TwoStars = gameObject.transform.FindChild("twoStars").renderer;
		
				Renderer ThreeStars = gameObject.transform.FindChild("threeStars").renderer;
		
		
		
				// A rating outside 0–3 changes no star renderers, so they keep their scene
				// settings.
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
						
						// Only one finger is tracked at a time. SwipeID -1 means no finger is
						// tracked, and further touches are ignored until it is cleared.
						if(touch.phase == TouchPhase.Began && SwipeID == -1)
						{
								SwipeID = touch.fingerId;
								StartPos = TouchPos;
						}
						//Determine if swap is large enough to cancel tap
						else if(touch.fingerId == SwipeID)
						{
								Vector2 SwipeVector = TouchPos - StartPos;
								// Moving more than 20 pixels drops the finger, so a drag across
								// the level grid never starts a level.
								if(touch.phase == TouchPhase.Moved && SwipeVector.magnitude > minMovement)
								{
										SwipeID = -1;
								}
								else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
								{
										SwipeID = -1;
										// A tap needs a single touch and under 10 pixels of
										// travel. A release between 10 and 20 pixels clears the
										// finger without loading.
										if(Input.touchCount == 1 && !locked && SwipeVector.magnitude < 10)
										{
												
												// touchCount is 1 here, so GetTouch(0) is the finger
												// that just ended.
												Vector3 pointerPosition = Camera.main.ScreenToWorldPoint( Input.GetTouch(0).position);
												Vector2 touchPos = new Vector2(pointerPosition.x, pointerPosition.y);
												if( collider2D == Physics2D.OverlapPoint(touchPos) )
												{
												
														// Game state is reset before the scene loads, so the
														// level starts fresh.
														GameState.Instance.resetGame();	
												
														GameState.Instance.loadLevel("level" + levelIndex);
											
												}
						
										}
								}
								
						}
				}
		}
}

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

public class SelectLevelManager : MonoBehaviour {
				
		GUIText bestScoreText;
	
		void Start () 
		{
				AdMobPlugin.HideBannerView();
		
				var wallpaper = GameObject.Find("menu-wallpaper");
		
				if(GameState.Instance.getMusicState())
				{
						wallpaper.audio.Play();
				} else {
						wallpaper.audio.Stop();
				}
		
				// Entering this screen always clears the current score.
				GameState.Instance.setScore(0);
		
				bestScoreText = GameObject.Find("bestScore").guiText;
		
				bestScoreText.text = "BEST SCORE: " + GameState.Instance.getBestScore();
		}
	
		/// <summary>
		/// Update is called once per frame
		/// </summary>
		void Update () 
		{
				// Escape is the Back key on Android.
				if (Input.GetKeyDown (KeyCode.Escape))
					GameState.Instance.loadLevel(Scenes.MainMenu.ToString ());
		}
}

public class SelectWorld : MonoBehaviour {

		public int index;
 
		private bool locked;
		GameObject completeLevels;
	
		// Use this for initialization
		void Start () {
		
				var worlds = GameState.Instance.getWorlds();
		
				locked = worlds[index].locked;
		
				//hide the lock if the urban is index 0
				if(index != 0)
				{
						GameObject LockIcon = gameObject.transform.FindChild ("pfLock").gameObject;
						LockIcon.renderer.enabled = locked;
				}
		

				completeLevels = GameObject.Find("completeLevels");
		
				// Every SelectWorld snaps the group to x = 0, the urban stop, when the screen
				// opens.
				completeLevels.transform.position = new Vector2(0, -1);
		
		}

		void Update () 
		{
				if( Input.touchCount == 1 && !locked && Input.GetTouch(0).phase == TouchPhase.Began ) 
				{
		
						Vector3 pointerPosition = Camera.main.ScreenToWorldPoint( Input.GetTouch(0).position);
						Vector2 touchPos = new Vector2(pointerPosition.x, pointerPosition.y);
				
						if( collider2D == Physics2D.OverlapPoint(touchPos) )
						{	
								switch(index)
								{
										case 0 : {
												iTweenEvent.GetEvent(completeLevels, "urban").Play();
												break;									
										}
										case 1 : {
												iTweenEvent.GetEvent(completeLevels, "frozen").Play();	
												break;										
										}
										case 2 : {
												iTweenEvent.GetEvent(completeLevels, "nukeTown").Play();	
												break;
										}
										// An unknown index falls back to urban.
										default : {
												iTweenEvent.GetEvent(completeLevels, "urban").Play();	
												break;									
										}
								}
								
						}
				}
		}
}
