/*
 * Runs when the level-complete menu appears: it shows the banner, resets the camera, then records
 * the results and fills in the menu. It saves a higher best score, stores lives as the level's
 * star rating, unlocks this level and the next, and shows one, two or three stars to match lives.
 */
using UnityEngine;

public class LevelCompleteManager : MonoBehaviour {

    GUIText bestScoreText;
    GUIText currentScore;
    GameObject mainCamera;

    private bool shown;

    void Start () {

        AdMobPlugin.ShowBannerView();

        mainCamera = GameObject.Find("mainCamera");
        mainCamera.transform.position = new Vector3(0f, 0f, -10f);
        mainCamera.transform.rotation = Quaternion.identity;

        // shown starts false on each new menu, so this block runs once per menu.
        if(!shown) {

            shown = true;

            int best  = GameState.Instance.getBestScore();
            int lives = GameState.Instance.getLives();
            int idx   = GameObject.Find("background").GetComponent<Level>().levelIndex;
            int score = GameState.Instance.getScore();

            // The best-score badge starts hidden, and RateAnimEvents reveals it when bonus points
            // beat the best score.
            GameObject.Find("pow-md").renderer.enabled = false;

            // Check if we get a new best score.
            if(score > best) {
                GameState.Instance.saveBestScore(score);
            }

            GameState.Instance.saveRating(idx, lives);

            GameState.Instance.unLockLevel(idx);
            // idx is 1-based, so finishing level 4 unlocks levels[3] and levels[4], which are
            // levels 4 and 5.
            GameState.Instance.unLockLevel(idx + 1);

            GUIText levelText = GameObject.Find("levelInfo").guiText;
            levelText.text = "LEVEL " + idx;

            bestScoreText = GameObject.Find("bestScore").guiText;            
            bestScoreText.text = "BEST SCORE " + GameState.Instance.getBestScore();

            currentScore = GameObject.Find("currentScore").guiText;            
            currentScore.text = "SCORE " + score;

            // GameObject.Find skips inactive objects, so all three star objects must be active
            // when the menu starts; a lives value outside 1 to 3 leaves them unchanged.
            if(lives == 1) {
                
                GameObject.Find("oneStar").SetActive(true);
                GameObject.Find("twoStars").SetActive(false);
                GameObject.Find("threeStars").SetActive(false);
            }
            else if(lives == 2) {

                GameObject.Find("oneStar").SetActive(false);
                GameObject.Find("twoStars").SetActive(true);
                GameObject.Find("threeStars").SetActive(false);
            }
            else if(lives == 3) {

                GameObject.Find("oneStar").SetActive(false);
                GameObject.Find("twoStars").SetActive(false);
                GameObject.Find("threeStars").SetActive(true);
            }
        }
    }
}
