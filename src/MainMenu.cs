/*
 * Button script for the main menu, which picks the button by GameObject name and fires on a
 * touch's Began phase. Play, options and info play the click sound, wait 0.2 s and load their
 * scene. The share button posts a feed entry about the game and sets GameState's shared flag,
 * which makes MainMenuManager hide the button until the post callback clears the flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {

    void Update () {
    
        if(Input.touchCount == 1) {
            if(Input.GetTouch(0).phase == TouchPhase.Began) {

                Vector3 wp = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                Vector2 touchPos = new Vector2(wp.x, wp.y);
                // Fires only when the single collider at the touch point belongs to this object.
                if(collider2D == Physics2D.OverlapPoint(touchPos)) {

                    if(this.gameObject.name == "play") {
                        StartCoroutine(PlayNow());
                    }
                    else if(this.gameObject.name == "options") {

                        StartCoroutine(Options());
                    }
                    else if(this.gameObject.name == "info") {
                        
                        StartCoroutine(Info());
                    }
                    else if(this.gameObject.name == "share-facebook") {
                    
                            // There is no login check here, because MainMenuManager shows this
                            // button only while the player is logged in and no post is pending.
                            StartCoroutine(postToWall());                            
                    }
                }
            }
        }
    }

    IEnumerator postToWall() {

        yield return new WaitForEndOfFrame();

        Dictionary<string, string> feedData = new Dictionary<string, string>();
        feedData.Add("message", "Now available on Google Play Store!");
        feedData.Add("privacy", "{\"value\": \"ALL_FRIENDS\"}");
        feedData.Add("link", "https://play.google.com/store/apps/details?id=com.galrovan.crate&hl=en");
        feedData.Add("name", "Crate");
        feedData.Add("caption", "Play Now on Android!");
        feedData.Add("picture", "http://www.galrovan.com/v1/icons/screen1.png");
        feedData.Add(
            "description",
            "Destroy all crates and avoid nuke crates from falling into the fiery ground, the game is over when no more lives are left."
        );

        // The reply comes later through the callback, so shared is set once the request is sent
        // and stays true until PostToWallCallback runs.
        FB.API("/me/feed", Facebook.HttpMethod.POST, PostToWallCallback, feedData);
        GameState.Instance.setShared(true);        
    }

    /// <summary>
    /// Logs the error and the body, then clears shared whether or not the post succeeded, which
    /// brings the button back.
    /// </summary>
    private void PostToWallCallback(FBResult response) {

        Debug.Log(">>>" + response.Error);
        Debug.Log(">>>" + response.Text);

        GameState.Instance.setShared(false);
    
    }

    IEnumerator PlayNow() {

        if(GameState.Instance.getSoundState()) {
            this.audio.Play();
        }
        // The wait lets the click sound start before the scene changes.
        yield return new WaitForSeconds(0.2f);

        GameState.Instance.loadLevel(Scenes.SelectLevel.ToString());
    }

    IEnumerator Options() {

        if(GameState.Instance.getSoundState()) {
            this.audio.Play();
        }
        yield return new WaitForSeconds(0.2f);

        GameState.Instance.loadLevel(Scenes.Options.ToString());
    }

    IEnumerator Info() {

        if(GameState.Instance.getSoundState()) {
            this.audio.Play();
        }
        yield return new WaitForSeconds(0.2f);

        GameState.Instance.loadLevel(Scenes.Info.ToString());
    }
}
