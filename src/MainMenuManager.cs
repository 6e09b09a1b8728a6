/*
 * Keeps GameState alive across scene loads and reloads the saved data each time the main menu
 * starts; each frame it shows the share button only when the player is logged in and not mid-post.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour {

    void Start () {

        DontDestroyOnLoad(GameState.Instance);

        GameState.Instance.initializeGameData();
    }

    void Update() {

        if(FB.IsLoggedIn && !GameState.Instance.getShared()) {
            GameObject.Find("share-facebook").transform.position = new Vector2(-2.22f, 5.873416f);
        }
        else {
            // Setting y to 5000 parks the button off-screen.
            GameObject.Find("share-facebook").transform.position = new Vector2(0f, 5000f);
        }
    }
}
