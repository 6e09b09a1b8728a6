/*
 * Controls one level. At start it hides the banner, applies the music setting, and shows the
 * carried score and "L" followed by levelIndex. While the game is not over and no "WoodCrates"
 * object remains, it waits until every "NukeCrates" body sleeps, then marks the level complete and
 * spawns the level-complete menu.
 */
using UnityEngine;
using System.Collections;

public class Level : MonoBehaviour {

    /// <summary>
    /// Set when the menu is spawned, and it stops both Update and any pending check from spawning
    /// it again.
    /// </summary>
    private bool shown = false;
    public int levelIndex = 0;

    void Start () {

        GameObject go = GameObject.Find("background");

        AdMobPlugin.HideBannerView();

        if(GameState.Instance.getMusicState()) {
            go.audio.Play();
        }
        else {
            go.audio.Stop();
        }

        GUIText scoreText = GameObject.Find("score").guiText;

        scoreText.text = GameState.Instance.getScore().ToString();

        GUIText levelText = GameObject.Find("level").guiText;

        levelText.text = "L" + levelIndex.ToString();

    }

    void Update() {

        // A new check starts every frame until shown is set, so several checks may run at once;
        // the shown test inside lets only one of them spawn the menu.
        if(!shown) {
            if(!GameState.Instance.isGameOver()) {
                GameObject[] woodCrates = GameObject.FindGameObjectsWithTag("WoodCrates");
                if(woodCrates.Length == 0) {
                    checkMovingObjects();
                }
            }
        }

        if(Input.GetKeyDown(KeyCode.Escape)) {
            GameState.Instance.loadLevel(Scenes.SelectLevel.ToString());
        }
    }

    public void checkMovingObjects() {
        StartCoroutine(CheckObjectsHaveStopped());
    }

    IEnumerator CheckObjectsHaveStopped() {

        bool allSleeping = false;

        GameObject[] nukeCrates = GameObject.FindGameObjectsWithTag("NukeCrates");

        // On the first awake body it yields one frame and restarts the scan from the beginning;
        // with no nuke crates the loop ends at once.
        while (!allSleeping) {

            allSleeping = true;

            foreach (GameObject go in nukeCrates) {

                if (!go.rigidbody2D.IsSleeping()) {

                    allSleeping = false;

                    yield return null;
                    break;
                }
            }   
        }

        if(allSleeping) {

            if(!shown) {

                shown = true;

                GameState.Instance.setLevelComplete(true);

                // Show level complete menu.
                GameObject levelCompleteMenu = Resources.Load("pfLevelComplete") as GameObject;
                // The sort order is set on the loaded prefab before Instantiate, so the copy draws
                // on top.
                levelCompleteMenu.renderer.sortingOrder = 50;
                Instantiate(levelCompleteMenu, Vector3.zero, Quaternion.identity);
            }
        }
    }
}
