/*
 * Each test runs the game end to end through Play, either from the start, from a level via
 * Play.Level, or with options such as --webcam, --platform, --save and --scene. It feeds Play
 * scripted commands through Do: wait, press (menu codes), tap, aim, look, hold and release, shake,
 * click and app pause or resume. It then checks the result through object paths, shown text, the
 * Screen and Log dumps, the static Game and GameData state, and Engine.Errors. Tests that need
 * data to outlive a run set KeepSave, reopen the folder with --save and delete it themselves. Two
 * tests start a CouponHost so the coupon can be fetched over HTTP.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test a job, through the player as the README starts it.</summary>
public class JobTests
{
    [Fact]
    public void MainMenuOpensWithEnergyPanelGreetingAndButtons()
    {
        // Do returns the Play, so a run can be created and advanced in one expression inside the
        // using.
        using (var p = new Play().Do("wait 2"))
        {
            string screen = p.Screen;
            // Each expected line pairs an object's path with what it shows, so these checks pin
            // both where the object sits in the hierarchy and what it displays.
            Assert.Contains("Turbo Energy/Text: text \"Turbo energy\"", screen);
            Assert.Contains("Communicator/Max Portrait: sprite Crosshair", screen);
            Assert.Contains("Communicator/Message: text \"Welcome, agent\"", screen);
            Assert.Contains("Main Menu/Button 1.1.6/Text: text \"More\"", screen);
            Assert.Contains("Point Light: light", screen);
            Assert.Contains("Title: text \"Welcome\"", screen);
            Assert.Equal("Voice_M1", p.Find("Communicator").GetComponent<AudioSource>().clip.name);
            // The launch date (2.0.6) is read: the countdown shows the days left, not the placeholder's zeros.
            Assert.Matches(@"^\d{2,} : \d\d : \d\d : \d\d $", p.Text("Launch Countdown/Timer"));
        }
    }

    [Fact]
    public void MenuCodesShowAndHidePanels()
    {
        // Menu buttons are pressed by dotted codes: as the asserts on either side show, 1.1.2
        // opens the Containment Zone and hides the main menu and communicator, and 4.0.1 reverses
        // that.
        using (var p = new Play().Do("wait 2", "press 1.1.2", "wait 1"))
        {
            Assert.True(p.Find("Containment Zone").activeSelf);
            Assert.False(p.Find("Main Menu").activeSelf);
            Assert.False(p.Find("Communicator").activeSelf);
            p.Do("press 4.0.1", "wait 1");
            Assert.False(p.Find("Containment Zone").activeSelf);
            Assert.True(p.Find("Main Menu").activeSelf);
            // Neither switch may log an error; Engine.Errors collects every Debug.LogError
            // message.
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void LevelSelectPagesGroupsGreysLockedLevelsAndLoadsTheGame()
    {
        using (var p = new Play().Do("wait 2", "press 1.1.1", "wait 1.5"))
        {
            // At the start, level 1 is open (blue) and level 2 is locked: its hexagon is grey and
            // its collider is switched off, so it can't be tapped.
            Assert.Equal("Hexagon Blue", p.Find("Level 1").transform.Find("Hexagon").GetComponent<tk2dSprite>().CurrentSpriteName);
            Assert.Equal("Hexagon Gray", p.Find("Level 2").transform.Find("Hexagon").GetComponent<tk2dSprite>().CurrentSpriteName);
            Assert.False(p.Find("Level 2").transform.Find("Hexagon").GetComponent<Collider>().enabled);
            // Paging right swaps which group object is active, while the loaded scene stays Main
            // Menu.
            p.Do("press 1.2.2", "tap \"Right Arrow\"", "wait 0.5");
            Assert.Equal("Main Menu", Application.loadedLevelName);
            Assert.True(p.Find("Group 2").activeSelf);
            Assert.False(p.Find("Group 1").activeSelf);
            // Choosing level 1 loads the Loading scene first with Game.LevelToLoad set to 1, and
            // the Game scene follows within the next two seconds.
            p.Do("tap \"Left Arrow\"", "wait 0.5", "press 1.2.1", "wait 0.7");
            Assert.Equal("Loading", Application.loadedLevelName);
            Assert.Equal(1, Game.LevelToLoad);
            p.Do("wait 2");
            Assert.Equal("Game", Application.loadedLevelName);
        }
    }

    [Fact]
    public void ALevelStartsWithFadeCountdownAnnouncementTimerAndMusic()
    {
        // Play.Level opens the given level, as the Start Level text below confirms; --webcam adds
        // the camera feed that the screen check looks for.
        using (var p = Play.Level(2, "--webcam"))
        {
            p.Do("wait 0.3");
            // At 0.3 s the countdown shows 3 and the game is not running yet; three seconds later
            // it runs, the fade overlay is gone and the level music plays.
            Assert.Equal("3", p.One<GameCountdown>().CountdownText.text);
            Assert.Equal("Level 2", p.Text("Start Level(Clone)/Text"));
            Assert.False(Game.Running);
            p.Do("wait 3");
            Assert.True(Game.Running);
            Assert.DoesNotContain("overlay: FadeTexture", p.Screen);
            Assert.Contains("camera feed", p.Screen);
            Assert.Contains("Game: sound GameMusic", p.Screen);
            // The timer text starts with 5 and the score reads 0/2.
            Assert.StartsWith("5", p.Find("Timer").GetComponent<TextMesh>().text);
            Assert.Equal("0/2", p.Text("Score/Text"));
        }
    }

    [Fact]
    public void MouseTurnsTheViewAndLookingDownRaisesTheLevelOneTutorial()
    {
        using (var p = Play.Level(1))
        {
            // Looking 10 to the side must turn the camera's forward more than 30 degrees away from
            // world forward, and the first tutorial object is raised above y -1.
            p.Do("wait 3.5", "look 10 0");
            Assert.True(Vector3.Angle(Vector3.forward, Camera.main.transform.forward) > 30);
            var tutorial = p.One<TutorialLevel1>();
            Assert.True(tutorial.tutorial1.transform.position.y > -1);
            // Looking down 15 in total brings the pitch to between 61 and 90 degrees; this raises
            // tutorial3 and sinks tutorial1 below y -4.
            p.Do("look 0 -10", "look 0 -5", "wait 1.5");
            Assert.InRange(Camera.main.transform.eulerAngles.x, 61, 90);
            Assert.True(tutorial.tutorial3.transform.position.y > -1);
            Assert.True(tutorial.tutorial1.transform.position.y < -4);
        }
    }

    [Fact]
    public void UltralinksSpawnByLevelAndRoam()
    {
        using (var p = Play.Level(3))
        {
            // After 0.1 s the level's full count of ultralinks must exist, and at least one of
            // them must be a Seeker that is fully hidden.
            p.Do("wait 0.1");
            var ultralinks = p.All<Ultralink>();
            Assert.Equal(Game.Level.MaxUltralinkCount, ultralinks.Count);
            Assert.Contains(ultralinks, u => u.Type == UltralinkType.Seeker && u.FullyHidden);
            var start = ultralinks.Select(u => u.transform.position).ToList();
            p.Do("wait 4");
            // Four seconds later each ultralink must be more than 1 unit from where it started;
            // start is indexed in the same order as the list.
            Assert.All(ultralinks.Select((u, i) => Vector3.Distance(u.transform.position, start[i])), d => Assert.True(d > 1));
        }
    }

    [Fact]
    public void AimingAcquiresATargetAndLookingAwayLosesIt()
    {
        using (var p = Play.Level(1))
        {
            // Within 0.1 s of aiming, the crosshair takes the acquired colour and the targeting
            // source's last one-shot is TargetAcquired; turning 90 aside and 40 down brings back
            // the green idle colour.
            p.Do("wait 3.5", "aim Ultralink(Clone)", "wait 0.1");
            var crosshair = p.One<TargetingSystem>().crosshair.GetComponent<tk2dSprite>();
            Assert.Equal(new Color(1, 0.1f, 0, 1).ToString(), crosshair.color.ToString());
            Assert.Equal("TargetAcquired", p.One<TargetingSystem>().GetComponent<AudioSource>().lastOneShot.name);
            p.Do("look 90 0", "look 0 -40", "wait 0.1");
            Assert.Equal(new Color(0.47f, 0.75f, 0.26f, 1).ToString(), crosshair.color.ToString());
        }
    }

    [Fact]
    public void TheTractorBeamCapturesEveryUltralinkAndEndsTheLevel()
    {
        using (var p = Play.Level(1))
        {
            // The count is preset to 4 so that one capture in this level lifts it to 5.
            GameData.SetCaptureCountForUltralinkType(UltralinkType.Edge, 4);
            // Holding Fire1 for 2.5 s on an aimed ultralink gives exactly one capture, and the
            // score and info text show it.
            p.Do("wait 3.5", "aim Ultralink(Clone)", "hold Fire1", "wait 2.5", "release Fire1");
            Assert.Equal(1, Game.Session.UltralinksCaptured);
            Assert.Equal(5, GameData.GetCaptureCountForUltralinkType(UltralinkType.Edge));
            // The fifth capture counts for the collector badge at once.
            Assert.Equal(BadgeLevel.BRONZE, GameData.GetEarnedLevelForBadge(Badge.ULTRALINK));
            Assert.Equal("1/2", p.Text("Score/Text"));
            Assert.Contains("captured", p.Text("Game Info"));
            // A second capture ends the level: the game stops, progress becomes 1 and that value
            // is written to PlayerPrefs.json in the save folder.
            p.Do("wait 1", "aim Ultralink(Clone)", "hold Fire1", "wait 2.5", "release Fire1");
            Assert.False(Game.Running);
            Assert.Equal(1, GameData.CurrentLevelProgress);
            Assert.Contains("MSP_GameCurrentLevelProgress\":1", File.ReadAllText(Path.Combine(p.Save, "PlayerPrefs.json")));
            // 3.2.1 on the end menu goes on to level 2, whose info text starts empty.
            p.Do("wait 4", "press 3.2.1", "wait 4");
            Assert.Equal(2, Game.Level.ID);
            Assert.Equal("", p.Text("Game Info"));
            // The fire button that the level's end switched off takes a tap again in the next level.
            p.Do("wait 1", "aim Ultralink(Clone)", "tap \"Right Fire Button\"", "wait 2");
            Assert.Equal(1, Game.Session.UltralinksCaptured);
        }
    }

    [Fact]
    public void TheTurboBlasterSpendsEnergyAndSlowsItsTarget()
    {
        using (var p = Play.Level(15))
        {
            // Level 15 has the blaster, so the active fire button shows and the inactive one is
            // hidden.
            Assert.True(p.Find("Left Fire Button").activeSelf);
            Assert.False(p.Find("Left Fire Button Inactive").activeSelf);
            // Holding Fire2 on an aimed ultralink lowers its mModifier below 1, sets the energy
            // sprite to NewPower9 and spawns both the shot and hit effects.
            p.Do("wait 3.5", "aim Ultralink(Clone)", "hold Fire2", "wait 0.1");
            var target = p.One<PlayerWeaponController>().Target.GetComponent<Ultralink>();
            Assert.True(Play.Field<float>(target, "mModifier") < 1);
            Assert.Equal("NewPower9", p.Find("Blaster Energy").GetComponent<tk2dSprite>().CurrentSpriteName);
            Assert.NotNull(p.Find("Blaster Fire(Clone)"));
            Assert.NotNull(p.Find("Blaster Hit(Clone)"));
        }
    }

    [Fact]
    public void APowerUpShowsWhenTargetedAndAddsTime()
    {
        using (var p = Play.Level(2))
        {
            // By 23.5 s both power-ups exist, and the energy one keeps its renderer off until it
            // is targeted.
            p.Do("wait 23.5");
            var hidden = p.All<PowerUp>().Single(u => u.type == PowerUpType.TractorBeamEnergy);
            Assert.False(hidden.mesh.GetComponent<Renderer>().enabled);
            p.Do("aim \"PowerUp TractorBeamEnergy(Clone)\"", "wait 0.1");
            Assert.True(hidden.mesh.GetComponent<Renderer>().enabled);
            // A visible power-up stays shown when the view leaves it.
            var shown = p.All<PowerUp>().Single(u => u.type == PowerUpType.TimeExtension);
            p.Do("aim \"PowerUp TimeExtension(Clone)\"", "wait 0.1", "aim \"PowerUp TractorBeamEnergy(Clone)\"", "wait 0.1");
            Assert.True(shown.mesh.GetComponent<Renderer>().enabled);
            // The waits so far add up to 25.8 s, so an elapsed time under 12 together with the +15
            // seconds message shows that the extension was taken off the elapsed time.
            p.Do("aim \"PowerUp TimeExtension(Clone)\"", "hold Fire1", "wait 2");
            Assert.True(Game.TimeElapsed < 12);
            Assert.Equal("+15 seconds", p.Text("Game Info"));
        }
    }

    [Fact]
    public void AnUltralinkAttacksLocksControlsAndShakingEndsItSooner()
    {
        using (var p = Play.Level(3))
        {
            // By 15.5 s into level 3 an attacker is in the ATTACKING sequence: the overlay shows,
            // the help prompt is spawned and the weapon controls are off.
            p.Do("wait 15.5");
            var attacker = p.One<UltralinkAttacker>();
            Assert.NotNull(attacker);
            Assert.Equal(UltralinkAttacker.AttackSequence.ATTACKING, Play.Field<UltralinkAttacker.AttackSequence>(attacker, "mCurrentSequence"));
            Assert.True(p.Find("Overlay").GetComponent<Renderer>().enabled);
            Assert.NotNull(p.Find("Attack Help(Clone)"));
            Assert.False(Play.Field<bool>(p.One<PlayerWeaponController>(), "mControlsEnabled"));
            float before = Play.Field<float>(attacker, "mAttackTimer");
            p.Do("shake", "wait 0.5");
            // In 0.5 s of play the attack timer must drop by more than 1 s, so shaking cuts it
            // faster than time alone.
            Assert.True(before - Play.Field<float>(attacker, "mAttackTimer") > 1.0f);
            p.Do("wait 6");
            // Six seconds later the attacker is gone and the level again holds its full count of
            // ultralinks.
            Assert.Null(p.One<UltralinkAttacker>());
            Assert.Equal(Game.Level.MaxUltralinkCount, p.All<Ultralink>().Count);
        }
    }

    [Fact]
    public void PauseResumeAndQuitToTheMainMenu()
    {
        using (var p = Play.Level(2, "--webcam"))
        {
            // 3.0.1 pauses and 3.0.2 resumes; the longer chain presses 3.0.3, plays on for six
            // seconds and checks that pausing still works afterwards.
            p.Do("wait 4", "press 3.0.1", "wait 1");
            Assert.True(Game.Paused);
            Assert.True(p.Find("Pause Menu").activeSelf);
            p.Do("press 3.0.2", "wait 1");
            Assert.False(Game.Paused);
            Assert.False(p.Find("Pause Menu").activeSelf);
            p.Do("press 3.0.1", "wait 1", "press 3.0.3", "wait 6", "press 3.0.1", "wait 1");
            Assert.True(Game.Paused);
            p.Do("press 3.0.2", "wait 1");
            // The webcam texture is taken before 3.0.4 so that its isPlaying can still be read
            // after leaving; the feed must already be stopped when the Main Menu loads a second
            // later.
            var feed = (WebCamTexture)p.One<CameraFeed>().output.texture;
            p.Do("press 3.0.1", "wait 1", "press 3.0.4", "wait 0.7");
            Assert.False(feed.isPlaying);
            p.Do("wait 1");
            Assert.Equal("Main Menu", Application.loadedLevelName);
        }
    }

    [Fact]
    public void TimeOutFailsTheLevelAndShowsTheFailedMenuWithALossMessage()
    {
        using (var p = Play.Level(2))
        {
            // After 64 s without captures, level 2 ends in game over; 4.5 s later the failed menu
            // shows and the communicator carries the loss message.
            p.Do("wait 64");
            Assert.NotNull(p.Find("Game Over(Clone)"));
            p.Do("wait 4.5");
            Assert.True(p.Find("Level Failed Menu").activeSelf);
            Assert.Equal("Message 3", p.Text("Communicator/Message"));
            // 3.3.2 replays level 2, and the failure leaves saved progress at 0.
            p.Do("press 3.3.2", "wait 1");
            Assert.Equal(2, Game.Level.ID);
            Assert.Equal(0, GameData.CurrentLevelProgress);
        }
    }

    [Fact]
    public void CompletingLevelFiveEarnsTheLevelBadgeShownInTheContainmentZone()
    {
        using (var p = new Play())
        {
            // Progress 4 and LevelToLoad 5 set up level 5, and the Game scene is then loaded
            // directly, skipping the menus.
            GameData.CurrentLevelProgress = 4;
            Game.LevelToLoad = 5;
            Application.LoadLevel("Game");
            p.Do("wait 3.6");
            // Emitting GameLevelComplete by hand ends the level as a win with no capture; clearing
            // level 5 must award the LEVEL badge at bronze at once.
            Notification.Emit(null, "GameLevelComplete");
            Assert.Equal(BadgeLevel.BRONZE, GameData.GetEarnedLevelForBadge(Badge.LEVEL));
            p.Do("wait 4.5");
            Assert.Equal("Message 18", p.Text("Communicator/Message"));
            // After leaving through the end menu, the Containment Zone's badges tab must show the
            // bronze LEVEL sprite with its renderer on.
            p.Do("press 3.2.3", "wait 2");
            p.Do("wait 2", "press 1.1.2", "wait 1.5", "tap \"Badges Tab\"", "wait 1");
            Assert.Equal("Badge_LEVEL_BRONZE", p.Find("Badge LEVEL").GetComponent<tk2dSprite>().CurrentSpriteName);
            Assert.True(p.Find("Badge LEVEL").GetComponent<Renderer>().enabled);
        }
    }

    [Fact]
    public void TheCollectionShowsCountsAndCloseUps()
    {
        using (var p = new Play())
        {
            p.Do("wait 0.1");
            // The count is set after the menu is up but before the Containment Zone opens, so the
            // zone sees three Chain captures when it fills in.
            GameData.SetCaptureCountForUltralinkType(UltralinkType.Chain, 3);
            p.Do("wait 2", "press 1.1.2", "wait 1.5");
            // Slot 3 shows its active form with the count 3, while slot 4, never captured, shows
            // grey.
            Assert.True(p.Find("Ultralink 3").transform.Find("Active").gameObject.activeSelf);
            Assert.Equal("3", p.Text("Ultralink 3/Count"));
            Assert.True(p.Find("Ultralink 4").transform.Find("Gray").gameObject.activeSelf);
            // The thumbnails slide away and back by their own clips, whatever the panel's clips are.
            var zone = p.Find("Containment Zone");
            zone.GetComponent<MenuControllerContainmentZone>().hideAnimation = "";
            p.Do("press 4.1.1.3", "wait 1");
            Assert.Equal(20, zone.transform.position.y);
            Assert.Equal("Captured: 3", p.Text("CloseUp Ultralinks/Counter"));
            Assert.Equal("Red ^cf80f Chain", p.Text("CloseUp Ultralinks/Headline"));
            Assert.True(p.Find("Object 3").activeSelf);
            zone.GetComponent<MenuControllerContainmentZone>().showAnimation = "";
            p.Do("press 4.1.2", "wait 1");
            Assert.Equal(0, zone.transform.position.y);
        }
    }

    [Fact]
    public void TransportRaisesItsBadgePlaysTheMovieAndReturns()
    {
        using (var p = new Play())
        {
            p.Do("wait 0.1");
            // Twenty Edge captures make the transport ready; until it is used, the coins button
            // shows only its inactive form.
            GameData.SetCaptureCountForUltralinkType(UltralinkType.Edge, 20);
            p.Do("wait 2", "press 1.1.2", "wait 1.5");
            Assert.Equal("Transport ready", p.Text("Transport Button/Active/Text"));
            Assert.False(p.Find("Coins Button").transform.Find("Active").gameObject.activeSelf);
            Assert.True(p.Find("Coins Button").transform.Find("Inactive").gameObject.activeSelf);
            // Transporting raises the TRANSPORT badge to bronze, counts the 20 captures as
            // transported and plays the movie; four seconds later the zone is back and the coins
            // button is active.
            p.Do("press 4.2.0", "wait 1");
            Assert.Equal(BadgeLevel.BRONZE, GameData.GetEarnedLevelForBadge(Badge.TRANSPORT));
            Assert.Equal(20, GameData.UltralinkTransportCount);
            Assert.Contains("movie transport.mp4", p.Screen);
            p.Do("wait 4");
            Assert.True(p.Find("Containment Zone").activeSelf);
            Assert.False(p.Find("Transport").activeSelf);
            Assert.True(p.Find("Coins Button").transform.Find("Active").gameObject.activeSelf);
            Assert.False(p.Find("Coins Button").transform.Find("Inactive").gameObject.activeSelf);
        }
    }

    [Fact]
    public void QuizQuestionsUnlockByDateAndACorrectAnswerIsSaved()
    {
        using (var p = new Play().Do("wait 2", "press 1.1.3", "wait 1.5"))
        {
            // Question 1 is open, while question 4 is still locked: its lock shows and its button
            // collider is off.
            Assert.False(p.Find("Question Button 1").transform.Find("Locked").GetComponent<Renderer>().enabled);
            Assert.True(p.Find("Question Button 4").transform.Find("Locked").GetComponent<Renderer>().enabled);
            Assert.False(p.Find("Question Button 4").transform.Find("Button").GetComponent<Collider>().enabled);
            // A panel with a show clip and no hide clip still plays its show clip.
            p.One<MenuControllerQuestion>().hideAnimation = "";
            p.One<MenuControllerCorrect>().hideAnimation = "";
            // 0.45 s after the press the question panel's show clip is still playing, and 0.55 s
            // later the question is open.
            p.Do("press 5.0.2.1", "wait 0.45");
            Assert.Contains("ShowMenu", p.One<MenuControllerQuestion>().animation.Playing);
            p.Do("wait 0.55");
            Assert.True(p.Find("Question 1").activeSelf);
            // Answer A is correct for question 1, and it is saved as status 0, so buttons count
            // questions from 1 and GameData counts them from 0.
            p.Do("press 5.0.3.1.A", "wait 0.45");
            Assert.Contains("ShowMenu", p.One<MenuControllerCorrect>().animation.Playing);
            p.Do("wait 0.55");
            Assert.True(GameData.GetStatusForQuestion(0));
            Assert.True(p.Find("Correct 1").activeSelf);
            // Answer B to question 2 is wrong: the incorrect panel opens and status 1 stays false.
            p.Do("press 5.0.5", "wait 1.5", "press 5.0.2.2", "wait 1", "press 5.0.3.2.B", "wait 1");
            Assert.True(p.Find("Incorrect").activeSelf);
            Assert.False(GameData.GetStatusForQuestion(1));
        }
    }

    [Fact]
    public void TheAgeGateOpensTheLinkOnlyForTheShownDigits()
    {
        using (var p = new Play().Do("wait 2", "press 1.1.4", "wait 1", "press 2.2.2", "wait 1"))
        {
            // The digits are shown as words joined by ", "; each word is turned back into its
            // digit by its place in names, so "three, one" gives 3 and 1, and an unknown word
            // gives -1.
            string words = p.Text("Validation/Numbers");
            var names = new[] { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
            var digits = words.Split(new[] { ", " }, System.StringSplitOptions.None).Select(w => System.Array.IndexOf(names, w).ToString()).ToList();
            // The wrong key is always different from the first digit (8 when that digit is 9,
            // otherwise 9), and backspace must then clear the input.
            string wrong = digits[0] == "9" ? "8" : "9";
            p.Do("tap \"Key " + wrong + "\"", "wait 0.5", "tap \"Key Backspace\"", "wait 0.5");
            Assert.Equal("", p.Text("Validation/Input"));
            // Typing every shown digit calls OpenURL, which the engine prints to the log, and the
            // main menu is back a second later.
            foreach (var d in digits) p.Do("tap \"Key " + d + "\"", "wait 0.5");
            Assert.Contains("[OpenURL] http://127.0.0.1:8642/legal.html", p.Log);
            p.Do("wait 1");
            Assert.True(p.Find("Main Menu").activeSelf);
        }
    }

    [Fact]
    public void TheCouponIsDownloadedCachedAndFallsBackWhenTheHostIsDown()
    {
        using (var host = new CouponHost())
        {
            string save;
            host.Start();
            using (var p = new Play().Do("wait 2.5", "press 1.1.5", "wait 1"))
            {
                // KeepSave keeps this run's save folder so that the second run can reopen it with
                // --save; the test deletes it at the end.
                p.KeepSave = true;
                save = p.Save;
                var coupon = p.One<CouponController>();
                // The downloaded coupon is 32 pixels wide; it is written to its local file, gets a
                // remote timestamp other than the initial value checked here, and has its width
                // cached in PlayerPrefs under coupon_w.
                Assert.Equal(32, coupon.renderer.material.mainTexture.width);
                Assert.True(File.Exists(coupon.LocalFileName));
                Assert.NotEqual(new System.DateTime(1900, 1, 1), coupon.LastRemoteTimestamp);
                Assert.Equal(32, PlayerPrefs.GetInt("coupon_w"));
                // Closing with 4.3.2 and opening again must load the coupon from its file, and no
                // update message may follow the last logged button press.
                p.Do("press 4.3.2", "wait 1.5", "press 1.1.5", "wait 1");
                Assert.Contains("CouponController.LoadTextureFromFile", p.Log);
                Assert.DoesNotContain(p.Log, l => l.Contains("Coupon needs updates") && p.Log.IndexOf(l) > p.Log.LastIndexOf("ButtonPress!!"));
            }
            host.Stop();
            using (var p = new Play("--save", save).Do("wait 2.5", "press 1.1.5", "wait 1"))
            {
                // With the host stopped, the 4x4 backup coupon is shown, the cached 32x16 coupon
                // stays, and the failed download is logged as an error.
                Assert.Contains("Coupon Image(Clone): mesh, texture BackupCoupon 4x4", p.Screen);
                // The PlayerPrefs-cached coupon stays shown and cached when its download fails.
                Assert.Contains("Coupon/Cached Coupon: mesh, texture 32x16", p.Screen);
                Assert.Equal(32, PlayerPrefs.GetInt("coupon_w"));
                Assert.Contains(p.Log, l => l.StartsWith("[Error] CouponController.DownloadRemoteTexture: Failed to download texture"));
            }
            Directory.Delete(save, true);
        }
    }

    [Fact]
    public void ScreenshotFlashesTheIconAndAWallpaperTapSavesTheImage()
    {
        using (var p = new Play().Do("wait 2", "press 1.1.2", "wait 1.5", "press 4.1.7"))
        {
            // 0.12 s after the screenshot press the camera icon shows; 0.4 s later it is hidden
            // and exactly one image exists across the album folders under Library.
            p.Do("wait 0.12");
            Assert.True(p.Find("Camera Icon").activeSelf);
            p.Do("wait 0.4");
            Assert.False(p.Find("Camera Icon").activeSelf);
            Assert.Single(Directory.GetDirectories(Path.Combine(p.Save, "Library")).SelectMany(Directory.GetFiles));
            // Tapping a wallpaper copies its image into Library as Wallpaper_02.png.
            p.Do("tap \"Wallpaper 2\"", "wait 0.2");
            Assert.True(File.Exists(Path.Combine(p.Save, "Library", "Wallpaper_02.png")));
        }
    }

    [Fact]
    public void AnalyticsFollowThePhoneAppAndItsMenus()
    {
        // On Android the session starts, stopSession is logged around the pause, and a menu button
        // sends a custom event; the run on the default platform must log no analytics line.
        using (var p = new Play("--platform", "Android").Do("wait 2", "app pause", "app resume", "press 1.1.1", "wait 0.5"))
        {
            Assert.Contains("[Analytics] startSession YOUR_KONTAGENT_ANDROID_API_KEY", p.Log);
            Assert.Contains("[Analytics] stopSession", p.Log);
            Assert.Contains(p.Log, l => l.StartsWith("[Analytics] customEvent Turbo_Trap_Button_clicked"));
        }
        using (var p = new Play().Do("wait 2", "press 1.1.1", "wait 0.5"))
            Assert.DoesNotContain(p.Log, l => l.StartsWith("[Analytics]"));
    }

    [Fact]
    public void ProgressCapturesBadgesAndAnswersSurviveARestart()
    {
        string save;
        using (var p = new Play())
        {
            save = p.Save;
            p.KeepSave = true;
            // Values written straight into GameData during the first run must be read back after
            // reopening the same save.
            GameData.CurrentLevelProgress = 6;
            GameData.IncrementCaptureCountForUltralinkType(UltralinkType.IField);
            GameData.SetEarnedLevelForBadge(Badge.RARE, BadgeLevel.GOLD);
            GameData.SetStatusForQuestion(2, true);
            GameData.UltralinkTransportCount = 4;
        }
        using (var p = new Play("--save", save))
        {
            p.Do("wait 0.1");
            Assert.Equal(6, GameData.CurrentLevelProgress);
            // The capture stored under IField is read under FireFlyFlash, and the badge stored
            // under RARE is read under UberLinker, so the test expects each pair to share one
            // stored value.
            Assert.Equal(1, GameData.GetCaptureCountForUltralinkType(UltralinkType.FireFlyFlash));
            Assert.Equal(BadgeLevel.GOLD, GameData.GetEarnedLevelForBadge(Badge.UberLinker));
            Assert.True(GameData.GetStatusForQuestion(2));
            Assert.Equal(4, GameData.UltralinkTransportCount);
        }
        Directory.Delete(save, true);
    }

    [Fact]
    public void TheMovieTestScreenPlaysStopsAndSwitchesDemos()
    {
        using (var p = new Play("--scene", "MoviePlayer_2D", "--platform", "Android"))
        {
            // The click at 50,748 starts the 2D movie; at MoviePlayer's default length of 3 s it
            // has finished by 3.1 s.
            p.Do("click 50 748");
            Assert.Contains("movie movie_2d.mp4", p.Screen);
            p.Do("wait 3.1");
            Assert.Contains("movie_2d.mp4 has finished ", p.Log);
            // The turbo blaster demo beside it keeps firing as long as the scene runs.
            p.Do("wait 8");
            var shots = p.All<TurboBlasterPrefab>();
            // After eight more seconds one or two blaster shots are alive, parented to the main
            // camera.
            Assert.InRange(shots.Count, 1, 2);
            Assert.Equal(Camera.main.transform, shots[0].transform.parent);
            // A click near the top of the screen switches to the 3D demo scene.
            p.Do("click 150 10", "wait 0.1");
            Assert.Equal("MoviePlayer_3D", Application.loadedLevelName);
        }
    }

    [Fact]
    public void DecorAndHudHelpersAnimate()
    {
        using (var p = new Play().Do("wait 1"))
        {
            // After a second the hexagon has turned away from identity, and the decor's Idle clip
            // plays at half speed.
            Assert.NotEqual(Quaternion.identity.ToString(), p.Find("Spinning Hexagon").transform.rotation.ToString());
            Assert.Equal(0.5f, p.Find("Ultralink Decor").GetComponent<Animation>()["Idle"].speed);
        }
        using (var p = Play.Level(1))
        {
            p.Do("wait 3.5");
            // On the default editor platform the console's text starts with the modifier readout.
            Assert.StartsWith("Modifier", p.One<DebugConsole>().GetComponent<TextMesh>().text);
            var message = p.One<GameOverMessage>();
            message.SetMessage("Game over");
            message.FadeIn();
            p.Do("wait 0.5");
            // Half a second into FadeIn the message's alpha must lie between 0.4 and 0.6.
            Assert.InRange(message.GetComponent<tk2dTextMesh>().color.a, 0.4f, 0.6f);
            var arc = p.One<HUDArcBarRenderer>();
            arc.Percent = 1;
            p.Do("wait 0.05");
            // At Percent 1 the foreground line's point at index 31 must lie beyond x 2.
            Assert.True(arc.foreground.positions[31].x > 2);
        }
        // On a phone nothing shows the console, and its buffer keeps only the last frame's lines.
        using (var p = Play.Level(1, "--platform", "Android"))
        {
            p.Do("wait 4");
            // On a phone the console buffer must hold fewer than 20 lines after four seconds.
            Assert.True(DebugConsole.Buffer.Split('\n').Length < 20);
        }
    }

    [Fact]
    public void PublicHelpersAndTheNotificationBus()
    {
        // The result is the signed short way around the circle: from 350 to 10 is +20, and from 10
        // to 350 is -20.
        Assert.Equal(20, MathExtras.GetAngleDistance(350, 10));
        Assert.Equal(-20, MathExtras.GetAngleDistance(10, 350));
        using (var host = new CouponHost())
        using (var p = new Play())
        {
            host.Start();
            // A served file gives a modified date, and a file the host lacks gives null.
            Assert.NotNull(Helpers.GetRemoteFileModifiedDate("http://127.0.0.1:8642/coupon.png"));
            Assert.Null(Helpers.GetRemoteFileModifiedDate("http://127.0.0.1:8642/missing.png"));
            var tex = new Texture2D(3, 2);
            string file = Path.Combine(Application.dataPath, "test-texture.png");
            // The texture is saved under Application.dataPath by name, and the PNG read back has
            // width 3.
            Helpers.SaveTextureToFile(tex, "test-texture.png");
            var back = new Texture2D(1, 1);
            Assert.True(back.LoadImage(File.ReadAllBytes(file)));
            File.Delete(file);
            Assert.Equal(3, back.width);

            int calls = 0;
            System.Action<Notification> handler = n => calls++;
            // The handler is observed twice, yet the first emit counts once, and after Remove the
            // second emit adds nothing, so calls ends at 1.
            Dispatch.Observe("Ping", handler);
            Dispatch.Observe("Ping", handler);
            Notification.Emit(null, "Ping");
            Dispatch.Remove("Ping", handler);
            Notification.Emit(null, "Ping");
            Assert.Equal(1, calls);
        }
    }
}
