using UnityEngine;

/// <summary>
/// Sets the checkboxes from the saved settings and moves the login and logout buttons to match the
/// Facebook session. y 5000 hides a button off screen.
/// </summary>
public class OptionsManager : MonoBehaviour {

    private bool showLogout = false;

	// Use this for initialization
	void Start () {

        AdMobPlugin.HideBannerView();

        GameObject musicBox = GameObject.Find("check-music");
        GameObject soundBox = GameObject.Find("check-sound");
        GameObject vibrationBox = GameObject.Find("check-vibration");

        musicBox.renderer.enabled     = GameState.Instance.getMusicState();
        soundBox.renderer.enabled     = GameState.Instance.getSoundState();
        vibrationBox.renderer.enabled = GameState.Instance.getVibrationState();

        if(FB.IsLoggedIn) {
            GameObject.Find("login-fb").transform.position = new Vector2(0f, 5000f);
            GameObject.Find("logout-fb").transform.position = new Vector2(0f, -1f);
        }
        else {

            GameObject.Find("login-fb").transform.position = new Vector2(0f, -1f);
            GameObject.Find("logout-fb").transform.position = new Vector2(0f, 5000f);
        }   


        
	}
	
	// Update is called once per frame
	void Update () {

        // This catches a login that finishes after Start. showLogout stops it repeating until a
        // logout clears it, so a later login swaps the buttons again.
        if(FB.IsLoggedIn && !showLogout) {

            GameObject.Find("login-fb").transform.position = new Vector2(0f, 5000f);
            GameObject.Find("logout-fb").transform.position = new Vector2(0f, -1f);

            showLogout = true;
        }
        else if(!FB.IsLoggedIn) {
            showLogout = false;
        }

        if(Input.GetKeyDown(KeyCode.Escape)) {
            GameState.Instance.loadLevel(Scenes.MainMenu.ToString());
        }
    }
}
