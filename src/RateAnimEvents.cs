/*
 * Provides the rating-screen effects: a whoosh sound, a 100-point bonus that may set a new best
 * score, and a burst of bonus particles.
 */
using UnityEngine;

public class RateAnimEvents : MonoBehaviour {

    GUIText bestScoreText;
    GUIText currentScore;

    void whoosh() {
        if(GameState.Instance.getSoundState()) {
            audio.Play();
        }
    }

    void addBonusPoints() {

        int best  = GameState.Instance.getBestScore();
        // For example, a score of 250 with a best of 300 becomes 350, which beats the best, so it
        // is saved and the "pow-md" badge plays.
        int score = GameState.Instance.getScore() + 100;

        GameState.Instance.setScore(score);

        // Check if we get a new best score.
        if(score > best) {
            
            GameState.Instance.saveBestScore(score);
            
            GameObject.Find("pow-md").renderer.enabled = true;
            GameObject.Find("pow-md").animation.Play();            
        }

        bestScoreText = GameObject.Find("bestScore").guiText;            
        bestScoreText.text = "BEST SCORE " + GameState.Instance.getBestScore();
        
        currentScore = GameObject.Find("currentScore").guiText;            
        currentScore.text = "SCORE " + score;
    }

    void boomParticles() {
        GameObject points = Resources.Load("Effects/pfBonusPoints") as GameObject;
        // Sort order 55 is set on the loaded prefab, so the copy draws above the level-complete
        // menu at 50.
        points.renderer.sortingOrder = 55;
        Instantiate(points, transform.position, Quaternion.identity);
    }
}
