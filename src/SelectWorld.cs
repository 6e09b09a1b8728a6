/*
 * Drives one world button. Start reads whether world index is locked, shows the lock icon to match
 * and puts completeLevels back at (0, -1), the first world. When a lone finger first touches an
 * unlocked button, Update plays the completeLevels tween named for that world.
 */
using UnityEngine;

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
										// An index above 2 falls back to urban.
										default : {
												iTweenEvent.GetEvent(completeLevels, "urban").Play();	
												break;									
										}
								}
								
						}
				}
		}
}
