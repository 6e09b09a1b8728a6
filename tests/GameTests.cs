/*
 * Exercises the game end to end through xUnit, starting a fresh game for each test in the
 * constructor on a new PlayerPrefs path. Each test then drives the game with command strings,
 * direct taps and swipes, raw Touch frames fed to UnityHost, or calls on the shared GameState.
 * Assertions read back the scene name, the objects UnityHost lists as in the scene, their
 * positions, renderers, audio and text, and the stored progress. GameState.Instance, Program and
 * UnityHost are static and shared, so the assembly attribute below makes xUnit run the tests one
 * at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the example does, on a PlayerPrefs file of its own, and plays it
/// through the example's commands.
/// </summary>
public class GameTests {

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own random path and never
    /// reads progress that another test saved.
    /// </summary>
    private readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    public GameTests() {
        Program.start(prefs);
    }

    /// <summary>
    /// Read through the property on each use rather than cached, so it reflects whatever Instance
    /// holds at that moment.
    /// </summary>
    private static GameState game => GameState.Instance;

    /// <summary>
    /// First throws if no object in the scene has the name, so a missing object fails the test
    /// right here; with duplicates, the earliest listed wins.
    /// </summary>
    private static GameObject find(string name) => UnityHost.sceneObjects.First(o => o.name == name);

    private static void run(params string[] commands) {
        foreach (string command in commands) {
            Program.run(command);
        }
    }

    private static void touch(Vector3 position, TouchPhase phase, int fingerId = 0) {
        // Feeds a single frame carrying one touch; fingerId is 0 unless given, so successive calls
        // read as the same finger moving through its phases.
        UnityHost.frame(null, new Touch { fingerId = fingerId, position = position, phase = phase });
    }

    /// <summary>
    /// Projects the object's world position through the main camera to the screen point that a
    /// touch must land on to hit it.
    /// </summary>
    private static Vector3 screenPoint(string name) => Camera.main.WorldToScreenPoint(find(name).transform.position);

    /// <summary>
    /// Loads the level, plays it with these lives and score, and stops once its complete screen has
    /// started, before the rating animation's first event.
    /// </summary>
    private static void complete(int level, int lives, int score) {
        game.loadLevel("level" + level);
        UnityHost.frame();
        game.setScore(score);
        game.resetLives();
        // Runs 3 - lives times, e.g. lives 1 gives i = 1 and 2, so two calls; lives 3 gives none.
        // It lands on the requested count when resetLives restores three.
        for (int i = lives; i < 3; i++) {
            game.minusLife();
        }
        UnityHost.run(0.6f);
    }

    /// <summary>
    /// Names of the three star objects whose own active flag is set, in fixed order, so a test can
    /// require that exactly one named star shows.
    /// </summary>
    private static string[] activeStars() => new[] { "oneStar", "twoStars", "threeStars" }.Where(s => find(s).activeSelf).ToArray();

    [Fact]
    public void savedProgress_firstStartBuildsDefaults_laterStartLoadsThem() {
        // Reads the progress the first start wrote under the gameData key and deserializes it with
        // LitJson.
        GameDataModel saved = LitJson.JsonMapper.ToObject<GameDataModel>(PlayerPrefs.GetString("gameData"));
        Assert.Equal(50, saved.levels.Count);
        // Of the 50 levels, only level 1 starts unlocked.
        Assert.Equal(new[] { 1 }, saved.levels.Where(l => !l.locked).Select(l => l.level));
        Assert.Equal(3, saved.worlds.Count);
        Assert.True(saved.settings.music && saved.settings.sound && saved.settings.vibration);
        Assert.True(find("menu-wallpaper").audio.isPlaying);

        game.setMusicState(false);
        game.unLockLevel(5);
        // Starting again on the same file must load what was saved rather than rebuild it: music
        // stays off, and level 5, at index 4, stays open.
        Program.start(prefs);

        Assert.False(find("menu-wallpaper").audio.isPlaying);
        Assert.False(game.getLevels()[4].locked);
    }

    [Theory]
    [InlineData("play", "SelectLevel")]
    [InlineData("options", "Options")]
    [InlineData("info", "Info")]
    public void mainMenu_buttonLoadsItsScreenAfterTheClick(string button, string screen) {
        // Program.tap is called directly so the scene can be checked before time passes: the click
        // sound plays at once, and the scene only changes after the 0.2-second wait.
        Program.tap(button);
        Assert.True(find(button).audio.isPlaying);
        Assert.Equal("MainMenu", UnityHost.scene);
        run("wait 0.2");
        Assert.Equal(screen, UnityHost.scene);
    }

    [Fact]
    public void mainMenu_clickIsSilentWhenSoundIsOff() {
        game.setSoundState(false);
        Program.tap("play");
        Assert.False(find("play").audio.isPlaying);
    }

    [Fact]
    public void options_togglesAreSavedAndCheckmarksFollow() {
        // All three settings start on, so one tap on each turns them all off.
        run("tap options", "tap check-music", "tap check-sound", "tap check-vibration");
        Assert.False(game.getMusicState() || game.getSoundState() || game.getVibrationState());
        Assert.False(find("check-music").renderer.enabled || find("check-sound").renderer.enabled || find("check-vibration").renderer.enabled);
        Assert.False(find("menu-wallpaper").audio.isPlaying);

        run("tap check-music");
        Assert.True(game.getMusicState() && find("check-music").renderer.enabled && find("menu-wallpaper").audio.isPlaying);
        run("back");
        Assert.Equal("MainMenu", UnityHost.scene);

        // After a restart, the options screen must show the saved states: music back on, sound and
        // vibration still off.
        Program.start(prefs);
        run("tap options");
        Assert.True(find("check-music").renderer.enabled);
        Assert.False(find("check-sound").renderer.enabled || find("check-vibration").renderer.enabled);
    }

    [Fact]
    public void options_facebookLoginAndLogoutSwapTheButtons() {
        run("tap options", "tap login-fb");
        Assert.True(FB.IsLoggedIn);
        // The two buttons trade the same two heights, 5000 and -1, on each login and logout.
        Assert.Equal(5000f, find("login-fb").transform.position.y);
        Assert.Equal(-1f, find("logout-fb").transform.position.y);

        run("tap logout-fb");
        Assert.False(FB.IsLoggedIn);
        Assert.Equal(-1f, find("login-fb").transform.position.y);
        Assert.Equal(5000f, find("logout-fb").transform.position.y);
    }

    [Fact]
    public void info_hidesTheBannerPlaysMusicAsSetAndGoesBack() {
        game.setMusicState(false);
        // The banner is shown first so the next assertion proves that entering Info hides it.
        AdMobPlugin.ShowBannerView();
        run("tap info");
        Assert.False(AdMobPlugin.bannerShown);
        Assert.False(find("menu-wallpaper").audio.isPlaying);
        run("back");
        Assert.Equal("MainMenu", UnityHost.scene);
    }

    [Fact]
    public void selectLevel_showsLocksStarsAndBestScore_andClearsTheScore() {
        // Level 1 gets rating 2 and level 2 is unlocked. So level 1 shows its first two stars,
        // level 2 shows none, and only level 3 keeps its lock; the score of 40 must be cleared on
        // entering.
        game.saveRating(1, 2);
        game.unLockLevel(2);
        game.saveBestScore(250);
        game.setScore(40);
        run("tap play");

        // A child counts as shown when its renderer is enabled; it is found by name under the
        // level object.
        Func<string, string, bool> shown = (level, child) => find(level).transform.FindChild(child).renderer.enabled;
        Assert.False(shown("level1", "pfLock") || shown("level2", "pfLock"));
        Assert.True(shown("level3", "pfLock"));
        Assert.True(shown("level1", "oneStar") && shown("level1", "twoStars"));
        Assert.False(shown("level1", "threeStars") || shown("level2", "oneStar"));
        Assert.Equal("BEST SCORE: 250", find("bestScore").guiText.text);
        Assert.Equal(0, game.getScore());

        run("back");
        Assert.Equal("MainMenu", UnityHost.scene);
    }

    [Fact]
    public void selectLevel_onlyASingleTapOnAnUnlockedLevelStartsIt() {
        // Level 2 is still locked on fresh progress, so tapping it must do nothing.
        run("tap play", "tap level2");
        Vector3 level1 = screenPoint("level1");
        touch(level1, TouchPhase.Began);
        // A touch that moves 25 pixels between Began and Ended is a drag, not a tap.
        touch(level1 + new Vector3(0f, 25f, 0f), TouchPhase.Moved);
        touch(level1, TouchPhase.Ended);
        // Two fingers down at once, the second at the zero point, must not count as a tap either.
        UnityHost.frame(null, new Touch { position = level1, phase = TouchPhase.Began }, new Touch { fingerId = 1, phase = TouchPhase.Began });
        UnityHost.frame(null, new Touch { position = level1, phase = TouchPhase.Ended }, new Touch { fingerId = 1, phase = TouchPhase.Stationary });
        run("wait 0.5");
        Assert.Equal("SelectLevel", UnityHost.scene);

        // Losing a life first shows that starting a level resets the count to three.
        game.minusLife();
        run("tap level1");
        Assert.Equal("level1", UnityHost.scene);
        Assert.Equal(3, game.getLives());
    }

    [Fact]
    public void worlds_buttonsAndSwipesMoveTheGroupBetweenStops() {
        Func<float> x = () => find("completeLevels").transform.position.x;
        // The stops sit 7 apart at 0, -7 and -14; the world button jumps straight to -14, and a
        // left swipe there stays put.
        run("tap play", "tap world-nukeTown");
        Assert.Equal(-14f, x());
        run("swipe left");
        Assert.Equal(-14f, x());
        run("swipe right");
        Assert.Equal(-7f, x());
        // Two right swipes from -7 stop at 0, the far end.
        run("swipe right", "swipe right");
        Assert.Equal(0f, x());

        // Two swipes issued back to back, with no wait between them, move only one stop, from 0 to
        // -7.
        Program.swipe(-1);
        Program.swipe(-1);
        run("wait 0.5");
        Assert.Equal(-7f, x());

        // An index of 9, beyond the three worlds, must still send the group to 0.
        find("world-frozen").GetComponent<SelectWorld>().index = 9;
        run("tap world-frozen");
        Assert.Equal(0f, x());
    }

    [Fact]
    public void level_showsScoreAndNumber_andCompletesOnceWhenCratesAreCleared() {
        run("tap play");
        Program.tap("level1");
        // Frames are stepped until the scene switches, however many the load takes.
        while (UnityHost.scene != "level1") {
            UnityHost.frame();
        }
        // An extra crate tagged WoodCrates keeps the level from counting as cleared while the HUD
        // is checked over 60 frames.
        GameObject wood = SceneBook.add("woodCrate", 0f, 0f, null);
        wood.tag = "WoodCrates";
        for (int i = 0; i < 60; i++) {
            UnityHost.frame();
        }
        Assert.Equal("0", find("score").guiText.text);
        Assert.Equal("L1", find("level").guiText.text);
        Assert.True(find("background").audio.isPlaying);
        Assert.False(AdMobPlugin.bannerShown);
        UnityEngine.Object.Destroy(wood);
        // With that crate gone, the nuke crate is woken each frame so physics keeps simulating it;
        // the complete screen must still not appear within these 60 frames.
        for (int i = 0; i < 60; i++) {
            find("nukeCrate").rigidbody2D.WakeUp();
            UnityHost.frame();
        }
        Assert.DoesNotContain(UnityHost.sceneObjects, o => o.name == "pfLevelComplete(Clone)");

        // After 2 more seconds exactly one complete screen exists, so clearing the crates triggers
        // it only once.
        run("wait 2");
        Assert.Single(UnityHost.sceneObjects, o => o.name == "pfLevelComplete(Clone)");
        run("back");
        Assert.Equal("SelectLevel", UnityHost.scene);
    }

    [Fact]
    public void levelComplete_savesBestRatingUnlocks_andShowsStarsByLives() {
        // Two lives give rating 2 and the twoStars image, and score 300 becomes the best. Levels 1
        // and 2 are open while level 3 stays locked.
        complete(1, 2, 300);
        Assert.True(AdMobPlugin.bannerShown);
        Assert.Equal(300, game.getBestScore());
        Assert.Equal(2, game.getLevels()[0].rating);
        Assert.False(game.getLevels()[0].locked || game.getLevels()[1].locked);
        Assert.True(game.getLevels()[2].locked);
        Assert.Equal("LEVEL 1", find("levelInfo").guiText.text);
        Assert.Equal("BEST SCORE 300", find("bestScore").guiText.text);
        Assert.Equal("SCORE 300", find("currentScore").guiText.text);
        Assert.Equal(new[] { "twoStars" }, activeStars());

        // Three lives raise the rating to 3, while a score of 0 leaves the best at 300.
        complete(1, 3, 0);
        Assert.Equal(3, game.getLevels()[0].rating);
        Assert.Equal(300, game.getBestScore());
        Assert.Equal(new[] { "threeStars" }, activeStars());

        // One life shows oneStar, but the stored rating stays at 3, the higher value.
        complete(1, 1, 0);
        Assert.Equal(3, game.getLevels()[0].rating);
        Assert.Equal(new[] { "oneStar" }, activeStars());
    }

    [Fact]
    public void levelComplete_buttonsRestartSelectAndNextWrapping() {
        // Next from level 32 wraps to level 1, where the score carried from 50 reads 150.
        complete(32, 3, 50);
        run("wait 1", "tap next");
        Assert.Equal("level1", UnityHost.scene);
        Assert.Equal("150", find("score").guiText.text);

        // Restart reloads the same level and clears the score to 0.
        run("wait 1", "tap restart");
        Assert.Equal("level1", UnityHost.scene);
        Assert.Equal(0, game.getScore());

        run("wait 1", "tap next");
        Assert.Equal("level2", UnityHost.scene);

        run("wait 1", "tap select");
        Assert.Equal("SelectLevel", UnityHost.scene);
    }

    [Fact]
    public void ratingAnimation_whooshBonusPointsAndParticles() {
        complete(1, 3, 0);
        GameObject rating = find("rating");
        // SendMessage calls the rating object's animation event methods directly, one at a time.
        rating.SendMessage("whoosh");
        Assert.True(rating.audio.isPlaying);

        // A best of 1000 is above the resulting 100, so the burst stays hidden and the best text
        // keeps 1000.
        game.saveBestScore(1000);
        rating.SendMessage("addBonusPoints");
        Assert.Equal(100, game.getScore());
        Assert.False(find("pow-md").renderer.enabled);
        Assert.Equal("BEST SCORE 1000", find("bestScore").guiText.text);

        // With the best at 0, a second bonus takes the score to 200, makes it the best, and shows
        // and plays the burst.
        game.saveBestScore(0);
        rating.SendMessage("addBonusPoints");
        Assert.Equal(200, game.getBestScore());
        Assert.True(find("pow-md").renderer.enabled && find("pow-md").animation.isPlaying);
        Assert.Equal("SCORE 200", find("currentScore").guiText.text);

        // The particle object appears a frame later, at the rating's position on the Foreground
        // layer.
        rating.SendMessage("boomParticles");
        UnityHost.frame();
        GameObject points = find("pfBonusPoints(Clone)");
        Assert.Equal(rating.transform.position, points.transform.position);
        Assert.Equal("Foreground", points.renderer.sortingLayerName);
    }

    [Fact]
    public void ratingAnimation_whooshIsSilentWhenSoundIsOff() {
        game.setSoundState(false);
        complete(1, 3, 0);
        find("rating").SendMessage("whoosh");
        Assert.False(find("rating").audio.isPlaying);
    }

    [Fact]
    public void sharing_mainMenuPostsWhileLoggedInAndHidesUntilTheAnswer() {
        // Logged out, the share button sits at y 5000; once login has had 0.1 seconds, it is at x
        // -2.22.
        Assert.Equal(5000f, find("share-facebook").transform.position.y);
        game.callFBLogin();
        UnityHost.run(0.1f);
        Assert.Equal(-2.22f, find("share-facebook").transform.position.x);

        // Posting sends one /me/feed request and puts the button back at y 5000 until the next
        // frame, when it returns to x -2.22.
        Program.tap("share-facebook");
        Assert.Equal("/me/feed", FB.requests.Single().path);
        Assert.Equal(5000f, find("share-facebook").transform.position.y);
        UnityHost.frame();
        Assert.Equal(-2.22f, find("share-facebook").transform.position.x);
    }

    [Fact]
    public void sharing_levelCompleteLogsInFirstThenPostsTheLevel() {
        complete(1, 3, 0);
        // The first tap only logs in and sends nothing.
        run("tap share-facebook");
        Assert.True(FB.IsLoggedIn);
        Assert.Empty(FB.requests);

        Vector3 share = screenPoint("share-facebook");
        // Once logged in, the Began frame moves the button to y 5000. Two Stationary frames later,
        // exactly one post with the level message has gone, and the button sits at y -4.
        touch(share, TouchPhase.Began);
        Assert.Equal(5000f, find("share-facebook").transform.position.y);
        touch(share, TouchPhase.Stationary);
        touch(share, TouchPhase.Stationary);
        Assert.Equal("Level 1 completed!", FB.requests.Single().fields["message"]);
        Assert.Equal(-4f, find("share-facebook").transform.position.y);
    }

    [Fact]
    public void sharing_screenshotUploadsAPngToPhotos_andAnErrorWhenLoggedOut() {
        // Logged out, the screenshot share ends in an error response within 0.05 seconds.
        game.shareLevelComplete();
        UnityHost.run(0.05f);
        Assert.StartsWith("Error Response", game.getLastResponse());

        game.callFBLogin();
        game.shareLevelComplete();
        UnityHost.run(0.05f);
        var request = FB.requests.Last();
        Assert.Equal("me/photos", request.path);
        // The uploaded image must begin with the four header bytes listed.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, ((byte[])request.fields["image"]).Take(4));
        Assert.StartsWith("Success Response", game.getLastResponse());
    }

    [Fact]
    public void randomCrates_dropEveryTwoSecondsAfterOne() {
        // Counts clones whose y is exactly 10.
        Func<int> crates = () => UnityHost.sceneObjects.Count(o => o.name.EndsWith("(Clone)") && o.transform.position.y == 10f);
        Assert.Equal(0, crates());
        // The first crate appears by 0.6 seconds, no more by 2.5 seconds, and the second by 2.7
        // seconds.
        run("wait 0.6");
        Assert.Equal(1, crates());
        run("wait 1.9");
        Assert.Equal(1, crates());
        run("wait 0.2");
        Assert.Equal(2, crates());
    }

    [Fact]
    public void nukeExplosion_playsWhenSoundIsOnAndIsGoneAfter061Seconds() {
        // The loud object is added while sound is on, and the quiet one after sound is turned off;
        // a frame after each runs it under its own setting.
        GameObject loud = SceneBook.add("loud", 0f, 0f, null, typeof(AudioSource), typeof(NukeExplosion));
        UnityHost.frame();
        game.setSoundState(false);
        GameObject quiet = SceneBook.add("quiet", 0f, 0f, null, typeof(AudioSource), typeof(NukeExplosion));
        UnityHost.frame();
        Assert.False(quiet.audio.isPlaying);
        Assert.True(loud.audio.isPlaying);
        // Counting from the frame after its creation, the loud explosion is still there after 0.53
        // seconds and gone by 0.63 seconds.
        UnityHost.run(0.53f);
        Assert.Contains(loud, UnityHost.sceneObjects);
        UnityHost.run(0.1f);
        Assert.DoesNotContain(loud, UnityHost.sceneObjects);
    }

    [Fact]
    public void guiRatioFixer_scalesXByTheNativeOverTheScreenRatio() {
        // (512/384)/(360/640) is about 2.3704, compared to four decimal places.
        Assert.Equal((512f / 384f) / (360f / 640f), find("menu-wallpaper").transform.localScale.x, 4);
    }
}
