/*
 * On the info screen, hides the banner ad, plays or stops the menu music according to the saved
 * setting, and returns to the main menu on Escape.
 */
using UnityEngine;

public class InfoManager : MonoBehaviour {

    void Start() {

        GameObject go = GameObject.Find("menu-wallpaper");

        AdMobPlugin.HideBannerView();

        if(GameState.Instance.getMusicState()) {
            go.audio.Play();
        }
        else {
            go.audio.Stop();
        }
    }

    void Update() {

        if(Input.GetKeyDown(KeyCode.Escape)) {
            GameState.Instance.loadLevel(Scenes.MainMenu.ToString());
        }
    }
}
