/*
 * Handles the level-complete buttons. Restart, select and next each play the click sound, wait 0.2
 * s, then reset state and load a scene through GameState. The share button logs in if needed;
 * otherwise it moves itself off-screen and posts a feed entry naming the level, and the post
 * callback moves it back. The level number is read from the Level script on the "background"
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each button carries this script, and the button is picked by its GameObject name. Only a touch
/// in its Began phase counts, so a held touch fires once.
/// </summary>
public class LevelComplete : MonoBehaviour {

    void Update () {

        if(Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began) {

                Vector3 wp = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                Vector2 touchPos = new Vector2(wp.x, wp.y);
                // OverlapPoint returns one collider at the touch point, and the action fires only
                // when that collider is this object's own.
                if(collider2D == Physics2D.OverlapPoint(touchPos)) {

                    if(this.gameObject.name == "restart") {
                        StartCoroutine(Restart());
                    }
                    else if(this.gameObject.name == "select") {

                        StartCoroutine(SelectLevel());
                    }
                    else if(this.gameObject.name == "next") {
                        
                        StartCoroutine(NextLevel());
                    }
                    else if(this.gameObject.name == "share-facebook") {
                    
                        if(FB.IsLoggedIn) {

                            GameObject go = GameObject.Find("share-facebook");
                            // Setting y to 5000 parks the button off-screen so it can't be tapped
                            // again while the post is pending; PostToWallCallback returns it to
                            // (0, -4).
                            go.transform.position = new Vector2(0f, 5000f);

                            StartCoroutine(TakeScreenshot());
                        }
                        else {
                            GameState.Instance.callFBLogin();
                        }

                        
                    }
            }
        }
    }

    IEnumerator Restart() {

        if(GameState.Instance.getSoundState()) {
            this.audio.Play();
        }
        // The wait lets the click sound start before the scene changes.
        yield return new WaitForSeconds(0.2f);

        GameState.Instance.restartLevel();
    }

    IEnumerator SelectLevel() {

        if(GameState.Instance.getSoundState()) {
            this.audio.Play();
        }
        yield return new WaitForSeconds(0.2f);

        GameState.Instance.resetGame();
        GameState.Instance.loadLevel(Scenes.SelectLevel.ToString());
    }

    IEnumerator NextLevel() {

        if(GameState.Instance.getSoundState()) {
            this.audio.Play();
        }
        yield return new WaitForSeconds(0.2f);


        // For example, levelIndex 5 gives scene "level6", and levelIndex 32 gives 33, which wraps
        // to 1.
        int nextLevel = GameObject.Find("background").GetComponent<Level>().levelIndex + 1;

        if(nextLevel >= 33) { // Reset to level 1
            nextLevel = 1;
        }

        GameState.Instance.setLevel("level" + nextLevel);
        // setLevel has to come first, because nextLevel reloads whatever activeLevel holds.
        GameState.Instance.nextLevel();
    }

    private void Callback(FBResult result) {

        if (!System.String.IsNullOrEmpty(result.Error)) {
           
            GameObject go = GameObject.Find("share-facebook");
            go.transform.position = new Vector2(0f, -4f);
        }
        else {

            GameObject go = GameObject.Find("share-facebook");
            go.transform.position = new Vector2(0f, -4f);
        }
    }

    /// <summary>
    /// Builds and posts a feed entry naming the level; nothing is captured from the screen, and the
    /// picture is a remote image URL.
    /// </summary>
    private IEnumerator TakeScreenshot() {

        int levelIndex = GameObject.Find("background").GetComponent<Level>().levelIndex;

        yield return new WaitForEndOfFrame();

        Dictionary<string, string> feedData = new Dictionary<string, string>();
        feedData.Add("message", "Level " + levelIndex + " completed!");
        // The privacy value is sent as a JSON string that limits the post to friends.
        feedData.Add("privacy", "{\"value\": \"ALL_FRIENDS\"}");
        feedData.Add("link", "https://play.google.com/store/apps/details?id=com.galrovan.crate&hl=en");
        feedData.Add("name", "Crate");
        feedData.Add("caption", "Play Now on Android!");
        feedData.Add("picture", "http://www.galrovan.com/v1/icons/crate-nuke.png");
        feedData.Add(
            "description",
            "Gained new level in Crate! Can you beat my score?"
        );

        FB.API("/me/feed", Facebook.HttpMethod.POST, PostToWallCallback, feedData);
    } 

    /// <summary>
    /// Runs on success and failure alike, and only puts the share button back at (0, -4).
    /// </summary>
    private void PostToWallCallback(FBResult response) {

        GameObject go = GameObject.Find("share-facebook");
        go.transform.position = new Vector2(0f, -4f);
    
    }
}
