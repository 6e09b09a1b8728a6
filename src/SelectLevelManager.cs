/*
 * Sets up the level-select screen on start: it hides the ad banner, plays or stops the wallpaper
 * music by the saved setting, zeroes the current score and shows the best score. Escape returns to
 * the main menu.
 */
using UnityEngine;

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
		
				GameState.Instance.setScore(0);
		
				bestScoreText = GameObject.Find("bestScore").guiText;
		
				bestScoreText.text = "BEST SCORE: " + GameState.Instance.getBestScore();
		}
	
		/// <summary>
		/// Update is called once per frame
		/// </summary>
		void Update () 
		{
				if (Input.GetKeyDown (KeyCode.Escape))
					GameState.Instance.loadLevel(Scenes.MainMenu.ToString ());
		}
}
