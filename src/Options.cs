/*
 * Button script for the options screen, which picks the button by GameObject name and fires when a
 * touch ends over it. Each of the three checkboxes flips its saved setting and shows its check
 * mark only while the setting is on. The Facebook buttons log in or out; logout swaps the two
 * buttons at once, while a login is picked up by OptionsManager.
 */
using UnityEngine;

public class Options : MonoBehaviour {


    private bool tapping = false;

    // Use this for initialization
    void Start() {

        // Applies the saved music setting to the menu wallpaper on entry.
        GameObject go = GameObject.Find("menu-wallpaper");

        if(GameState.Instance.getMusicState()) {
            go.audio.Play();
        }
        else {
            go.audio.Stop();
        }
    }
	
    void Update() {
    
        if(Input.touchCount == 1) {
            // Uses Ended instead of Began, so a toggle fires on release, once per tap.
            if(Input.GetTouch(0).phase == TouchPhase.Ended) {

                Vector3 wp = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                Vector2 touchPos = new Vector2(wp.x, wp.y);
                if(collider2D == Physics2D.OverlapPoint(touchPos)) {

                    if(this.gameObject.name == "check-music") {
                        // The renderer state is read back from GameState after saving, so the
                        // check mark matches the stored value.
                        GameState.Instance.setMusicState(!GameState.Instance.getMusicState());
                        this.gameObject.renderer.enabled = GameState.Instance.getMusicState();
                    }
                    else if(this.gameObject.name == "check-sound") {
                        GameState.Instance.setSoundState(!GameState.Instance.getSoundState());
                        this.gameObject.renderer.enabled = GameState.Instance.getSoundState();
                    }
                    else if(this.gameObject.name == "check-vibration") {
                        GameState.Instance.setVibrationState(!GameState.Instance.getVibrationState());
                        this.gameObject.renderer.enabled = GameState.Instance.getVibrationState();
                    }
                    else if(this.gameObject.name == "login-fb") {

                        GameState.Instance.callFBLogin();
                    }
                    else if(this.gameObject.name == "logout-fb") {

                        GameState.Instance.callFBLogout();

                        // (0, -1) is the on-screen slot, and (0, 5000) parks the logout button
                        // off-screen.
                        GameObject.Find("login-fb").transform.position = new Vector2(0f, -1f);
                        GameObject.Find("logout-fb").transform.position = new Vector2(0f, 5000f);
                    
                    }
                }
            }
        }
    }
}
