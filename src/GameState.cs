/*
 * A singleton, created on first use, that keeps the current run's values in memory and the saved
 * progress as one JSON string under the PlayerPrefs key "gameData". initializeGameData must run
 * before any getter or setter that touches levels, worlds or settings, because only it fills
 * gameDataModel. Every change to saved data goes through updateGameData, which rewrites the whole
 * JSON. Scene changes go through loadLevel so that activeLevel stays in step, and restartLevel and
 * nextLevel reload that name after resetting lives and flags. Results of Facebook login and photo
 * upload are written to lastResponse.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System;

public class GameState : MonoBehaviour {

    private static GameState instance;
    private string activeLevel = Scenes.MainMenu.ToString();

    private int score = 0;
    /// <summary>
    /// This is the starting number of lives; resetLives, restartLevel, nextLevel and resetGame each
    /// set it back to 3.
    /// </summary>
    private int lives = 3;
    private bool gameOver = false;
    private bool levelComplete = false;

    private bool isInit = false;
    /// <summary>
    /// This is true while a main-menu feed post is pending, and MainMenuManager hides the share
    /// button while it is set.
    /// </summary>
    private bool shared = false;

    private List<LevelModel> levelModelList = new List<LevelModel>();
    private List<WorldModel> worldModelList = new List<WorldModel>();
    private SettingsModel    settingsModel  = new SettingsModel();

    /// <summary>
    /// This is the only in-memory copy of the saved data, and every getter and setter reads or
    /// writes it directly.
    /// </summary>
    private GameDataModel gameDataModel;
    private string lastResponse;

    /// <summary>
    /// Creates a new GameObject carrying this component on first access, or again after
    /// OnApplicationQuit clears the field; it does not search for an existing one.
    /// </summary>
    public static GameState Instance {

        get {
            if(instance == null) {
                GameObject go = new GameObject("GameState");
                instance = go.AddComponent<GameState>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Starts Facebook init, then loads the saved JSON if there is any; otherwise it builds
    /// defaults and saves them. At the end it applies the music setting to "menu-wallpaper", which
    /// must exist in the open scene.
    /// </summary>
    public void initializeGameData() {

        initializeFacebook();

        if(loadGameData().Length > 0) {
            Debug.Log("Load game data"); 
            gameDataModel = JsonMapper.ToObject<GameDataModel>(loadGameData());
            Debug.Log("Loaded game data: " + JsonMapper.ToJson(gameDataModel));
        }
        else {
            Debug.Log("Create new game data");

            levelModelList = new List<LevelModel>();
            worldModelList = new List<WorldModel>();
            settingsModel  = new SettingsModel();

            // Builds 50 levels numbered 1 to 50, with only level 1 unlocked and every rating at 0.
            for(int i = 1; i <= 50; i ++) {

                LevelModel levelModel = new LevelModel();

                if(i == 1) {
                    levelModel.locked = false;                    
                }
                else {
                    levelModel.locked = true;                    
                }

                levelModel.level   = i;
                levelModel.rating  = 0;

                levelModelList.Add(levelModel);
            }

            for(int i = 1; i <= 3; i ++) {

                WorldModel worldModel = new WorldModel();

                if(i < 3) {
                    worldModel.locked = false;
                }
                else {
                    worldModel.locked = false;
                }
                
                worldModelList.Add(worldModel);
            }

            settingsModel.best       = 0;
            settingsModel.music      = true;
            settingsModel.sound      = true;
            settingsModel.vibration  = true;

            gameDataModel = new GameDataModel();
            gameDataModel.worlds     = worldModelList;
            gameDataModel.levels     = levelModelList;
            gameDataModel.settings   = settingsModel;

            // Saves the defaults right away, so the next start takes the load branch instead.
            updateGameData();
        }

        GameObject go = GameObject.Find("menu-wallpaper");

        if(GameState.Instance.getMusicState()) {
            go.audio.Play();
        }
        else {
            go.audio.Stop();
        }
    }

    private void initializeFacebook() {

        enabled = true;
        // Init finishes later through its callback: OnInitComplete sets isInit, and OnHideUnity
        // only logs.
        FB.Init(this.OnInitComplete, this.OnHideUnity);
    }

    public void callFBLogout() {

        FB.Logout();
    }

    private void OnInitComplete() {

        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        isInit = true;
    }

    private void OnHideUnity(bool isGameShown) {

        Debug.Log("Is game showing? " + isGameShown);
    }

    public void callFBLogin() {

        // Asks for the email and publish_actions permissions; loginCallback records the outcome.
        FB.Login("email, publish_actions", loginCallback);
    }

    void loginCallback(FBResult result) {

        // An error takes priority; no error but still logged out means the player backed out;
        // anything else is a successful login.
        if (result.Error != null) {

            lastResponse = "Error Response:\n" + result.Error;
        }
        else if (!FB.IsLoggedIn) {

            lastResponse = "Login cancelled by Player";
        }
        else {

            lastResponse = "Login was successful!";
        }
    }

    void OnGUI() {
    }

    public bool isInitFB() {
        return isInit;
    }

    /// <summary>
    /// Receives the result of the photo upload started by TakeScreenshot, and a null or empty error
    /// counts as success.
    /// </summary>
    private void Callback(FBResult result) {

        if (!String.IsNullOrEmpty(result.Error)) {

            lastResponse = "Error Response:\n" + result.Error;

        }
        else {

            lastResponse = "Success Response:\n";
        }
    }

    private IEnumerator TakeScreenshot() {

        // Waiting for the end of the frame lets ReadPixels copy the fully rendered frame.
        yield return new WaitForEndOfFrame();

        var width  = Screen.width;
        var height = Screen.height;
        var tex    = new Texture2D(width, height, TextureFormat.RGB24, false);
                        
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] screenshot = tex.EncodeToPNG();
        Destroy(tex);

        var wwwForm = new WWWForm();
        // Sent as a multipart form, with the PNG bytes in field "image" and the caption in
        // "message", and posted to the player's photos.
        wwwForm.AddBinaryData("image", screenshot, "levelcomplete.png");
        wwwForm.AddField("message", "Test screenshot.");

        FB.API("me/photos", Facebook.HttpMethod.POST, this.Callback, wwwForm);
    }

    public void shareLevelComplete() {
    
        StartCoroutine(TakeScreenshot());
    }

    public string getLastResponse() { 
        return lastResponse;
    }

    public void OnApplicationQuit () {
        instance = null;
    }

    private string loadGameData() {

        return PlayerPrefs.GetString("gameData");
    }



    public void loadLevel(string level) {

        activeLevel = level;

        Application.LoadLevel(activeLevel);
    }

    public string getLevel() {
        return activeLevel;
    }

    public void setLevel(string level) {
        activeLevel = level;
    }

    public List<LevelModel> getLevels() {
        return gameDataModel.levels;
    }

    public List<WorldModel> getWorlds() {
        return gameDataModel.worlds;
    }

    public int getScore() {
        return score;
    }

    public void setScore(int value) {
        score = value;
    }

    public int getBestScore() {
        return gameDataModel.settings.best;
    }

    public void saveBestScore(int value) {

        gameDataModel.settings.best = value;

        updateGameData();
    }

    public bool isGameOver() {
        return gameOver;
    }

    public void setGameOver(bool value) {
        gameOver = value;
    }       

    public int getLives() {
        return lives;
    }

    public void plusLife() {
        this.lives++;
    }

    public void minusLife() {
        this.lives--;
    }

    public void resetLives() {
        this.lives = 3;
    }

    public void restartLevel() {

        this.lives = 3;
        // Score is reset to 0 here, whereas nextLevel keeps the score.
        this.score = 0;
        this.gameOver = false;
        this.levelComplete = false;

        loadLevel(activeLevel);
    }

    public bool isLevelComplete() { 
        return levelComplete;
    }

    public void setLevelComplete(bool value) {
        levelComplete = value;
    }

    /// <summary>
    /// The caller must call setLevel with the next scene first, because this reloads whatever
    /// activeLevel holds. Score carries over.
    /// </summary>
    public void nextLevel() {

        this.lives = 3;
        this.gameOver = false;
        this.levelComplete = false;

        loadLevel(activeLevel);
    }

    /// <summary>
    /// Does the same resets as nextLevel but loads no scene and leaves score alone.
    /// </summary>
    public void resetGame() {

        this.lives = 3;
        this.gameOver = false;
        this.levelComplete = false;
    }



    public bool getMusicState() {
        return gameDataModel.settings.music;
    }

    /// <summary>
    /// Saves the flag and starts or stops the "menu-wallpaper" music at once, so that object must
    /// exist in the current scene.
    /// </summary>
    public void setMusicState(bool value) {

        gameDataModel.settings.music = value;

        updateGameData();

        GameObject go = GameObject.Find("menu-wallpaper");

        if(value) {
            go.audio.Play();
        }
        else {
            go.audio.Stop();
        }
    }

    public bool getSoundState() {
        return gameDataModel.settings.sound;
    }

    public void setSoundState(bool value) {

        gameDataModel.settings.sound = value;

        updateGameData();
    }

    public bool getVibrationState() {
        return gameDataModel.settings.vibration;
    }

    public void setVibrationState(bool value) {

        gameDataModel.settings.vibration = value;

        updateGameData();
    }

    public void setShared(bool value) {
        shared = value;
    }

    public bool getShared() {
        return shared;
    }

    /// <summary>
    /// idx is 1-based, and the rating only goes up: a stored 2 with lives 3 saves 3, while a stored
    /// 3 with lives 1 is left as is and nothing is written.
    /// </summary>
    public void saveRating(int idx, int lives) {

        // Move index down 1, since array is 0 based.
        int index = idx - 1;

        if(lives > gameDataModel.levels[index].rating) {

            gameDataModel.levels[index].rating = lives;

            updateGameData();
        }

    }

    public void unLockLevel(int idx) {   

        gameDataModel.levels[idx - 1].locked = false;

        updateGameData();
    }

    /// <summary>
    /// Serializes the whole model and overwrites the single stored string; every setter of saved
    /// data calls this.
    /// </summary>
    private void updateGameData() {

        Debug.Log("Updated game data: " + JsonMapper.ToJson(gameDataModel));

        PlayerPrefs.SetString("gameData", JsonMapper.ToJson(gameDataModel));
    }

}
