/*
 * Checks the game's rules end to end through Play. Each test starts a fresh run, drives it with
 * player commands and waits, and reaches private fields or methods by reflection where no command
 * does. It then asserts on GameData, the session, scene objects or the captured Log. Most level
 * tests first wait 3.5 before acting. The last test also reads source files and CSV tables from
 * the project folder and checks them against the loaded data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Calls an instance method by name, public or not. A missing name makes GetMethod return null
    /// and this throw, and exceptions from the method arrive wrapped in TargetInvocationException.
    /// </summary>
    static void Invoke(object target, string method, params object[] args)
    {
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }

    [Fact]
    public void BadgesRiseOneStepAtTheirThresholdsAndNeverFall()
    {
        using (var p = Play.Level(20))
        {
            p.Do("wait 3.5");
            var unlocker = p.One<GameFeatureUnlocker>();
            var level = Notification.Create(null, "GameLevelComplete");
            // Exactly half the level's duration has passed. After two calls with this state,
            // TimeLurker must be at Two and Score at Three.
            Game.TimeElapsed = Game.Level.Duration / 2;
            unlocker.OnLevelComplete(level);
            unlocker.OnLevelComplete(level);
            Assert.Equal(BadgeLevel.Two, GameData.GetEarnedLevelForBadge(Badge.TimeLurker));
            Assert.Equal(BadgeLevel.Three, GameData.GetEarnedLevelForBadge(Badge.Score));
            // One second more than half must leave TimeLurker at Two, so a later call cannot lower
            // it.
            Game.TimeElapsed = Game.Level.Duration / 2 + 1;
            unlocker.OnLevelComplete(level);
            Assert.Equal(BadgeLevel.Two, GameData.GetEarnedLevelForBadge(Badge.TimeLurker));

            var captured = Notification.Create(p.One<Ultralink>(), "UltralinkCaptured");
            // 45 Edge captures lift Collector to Four; dropping the count to 5 afterwards must
            // leave it at Four.
            GameData.SetCaptureCountForUltralinkType(UltralinkType.Edge, 45);
            unlocker.OnUltralinkCaptured(captured);
            Assert.Equal(BadgeLevel.Four, GameData.GetEarnedLevelForBadge(Badge.Collector));
            GameData.SetCaptureCountForUltralinkType(UltralinkType.Edge, 5);
            unlocker.OnUltralinkCaptured(captured);
            Assert.Equal(BadgeLevel.Four, GameData.GetEarnedLevelForBadge(Badge.Collector));
            Assert.Equal(BadgeLevel.None, GameData.GetEarnedLevelForBadge(Badge.UberLinker));
            // UberLinker stays None until these two types also have captures; with 6 and 4 it
            // reaches Five.
            GameData.SetCaptureCountForUltralinkType(UltralinkType.AlphaAmaze, 6);
            GameData.SetCaptureCountForUltralinkType(UltralinkType.FireFlyFlash, 4);
            unlocker.OnUltralinkCaptured(captured);
            Assert.Equal(BadgeLevel.Five, GameData.GetEarnedLevelForBadge(Badge.UberLinker));

            var powerUp = Notification.Create(null, "PowerupCaptured");
            // The boundary for VisualGlitch: three power-ups in the session leave it at None, and
            // four give One.
            Game.Session.PowerUpsCaptured = 3;
            unlocker.OnPowerUpCaptured(powerUp);
            Assert.Equal(BadgeLevel.None, GameData.GetEarnedLevelForBadge(Badge.VisualGlitch));
            Game.Session.PowerUpsCaptured = 4;
            unlocker.OnPowerUpCaptured(powerUp);
            Assert.Equal(BadgeLevel.One, GameData.GetEarnedLevelForBadge(Badge.VisualGlitch));
            // The calls above that would have lowered a badge must leave this text in the log.
            Assert.Contains(p.Log, l => l.Contains("Badge is already at a higher level"));
        }
    }

    [Fact]
    public void CompletingALevelUnlocksOnlyTheNextAndTheLastWrapsToTheFirst()
    {
        using (var p = Play.Level(3))
        {
            p.Do("wait 3.5");
            Notification.Emit(null, "GameLevelComplete");
            // A fresh save has progress 0; finishing level 3, which is not next in line, must
            // leave it there.
            Assert.Equal(0, GameData.CurrentLevelProgress);
        }
        using (var p = Play.Level(50))
        {
            // 49 is the highest progress GameData keeps, as the bounds test shows, so finishing
            // level 50 must not push it further.
            GameData.CurrentLevelProgress = 49;
            p.Do("wait 3.5");
            Notification.Emit(null, "GameLevelComplete");
            Assert.Equal(49, GameData.CurrentLevelProgress);
            p.Do("wait 3.5");
            Assert.True(p.Find("Awesome Menu").activeSelf);
            // Next Level after the last level must load level 1.
            Notification.Emit(null, "MenuNextLevel");
            Assert.Equal(1, Game.Level.ID);
        }
    }

    [Fact]
    public void GameDataKeepsItsBoundsAndMapsTypesToSlots()
    {
        using (var p = new Play().Do("wait 0.1"))
        {
            // Neither the UNKNOWN type's 3 nor the negative Edge count may add to the total, which
            // leaves only IField's 2.
            GameData.SetCaptureCountForUltralinkType(UltralinkType.UNKNOWN, 3);
            GameData.SetCaptureCountForUltralinkType(UltralinkType.IField, 2);
            GameData.SetCaptureCountForUltralinkType(UltralinkType.Edge, -1);
            Assert.Equal(2, GameData.TotalUltralinksCaptured);
            // IField's count is stored under slot 15 of the prefs key.
            Assert.Equal(2, PlayerPrefs.GetInt("MSP_GameUltralinkCaptureCount_15"));
            // 50 and -1 are both out of range, so progress keeps its fresh-save value of 0.
            GameData.CurrentLevelProgress = 50;
            GameData.CurrentLevelProgress = -1;
            Assert.Equal(0, GameData.CurrentLevelProgress);
            GameData.SetEarnedLevelForBadge(Badge.BadgeTransport, BadgeLevel.Legendary);
            // BadgeTransport uses slot 5, and Legendary is stored as 5.
            Assert.Equal(5, PlayerPrefs.GetInt("MSP_GameBadge_5"));
            Assert.False(GameData.GetStatusForQuestion(9));
        }
    }

    /// <summary>
    /// Measures how long a held beam needs to capture on a level. After the first aim and hold,
    /// each loop pass re-aims and counts as one 0.02 s frame, so a capture seen on pass 70 gives
    /// 1.4 s. No capture within 399 passes returns infinity, which fails any range check.
    /// </summary>
    static float CaptureTime(int level)
    {
        using (var p = Play.Level(level))
        {
            p.Do("wait 3.5", "aim Ultralink(Clone)", "hold Fire1");
            for (int frame = 1; frame < 400; frame++)
            {
                p.Do("aim Ultralink(Clone)");
                if (Game.Session.UltralinksCaptured > 0) return frame * 0.02f;
            }
            return float.PositiveInfinity;
        }
    }

    [Fact]
    public void CaptureTakesLongerOnLaterLevels()
    {
        // Level 1 must capture in 1.2 to 1.6 s and level 30 in 3.2 to 3.6 s, so the time grows
        // with the level.
        Assert.InRange(CaptureTime(1), 1.2f, 1.6f);
        Assert.InRange(CaptureTime(30), 3.2f, 3.6f);
    }

    [Fact]
    public void TheBeamDrainsWhileHoldingAndLetsGoWhenEmpty()
    {
        using (var p = Play.Level(30))
        {
            // Holding for 1.3 s on level 30 must drain the beam to between 0.75 and 0.85 of its
            // energy. A capture there takes over 3.2 s, so nothing is caught yet.
            p.Do("wait 3.5", "aim Ultralink(Clone)", "hold Fire1", "wait 1.3");
            var beam = p.One<TractorBeam>();
            Assert.InRange(Play.Field<float>(beam, "mEnergyLevel"), 0.75f, 0.85f);
            // Emptying the energy by hand must make the beam retract within 0.1 s. Nothing may be
            // captured, and the gauge sprite must show its empty frame.
            Play.SetField(beam, "mEnergyLevel", 0f);
            p.Do("wait 0.1");
            Assert.Equal(TractorBeam.BeamState.RETRACTING, Play.Field<TractorBeam.BeamState>(beam, "mBeamState"));
            Assert.Equal(0, Game.Session.UltralinksCaptured);
            Assert.Equal("NewPower0", p.Find("Beam Energy").GetComponent<tk2dSprite>().CurrentSpriteName);
        }
    }

    [Fact]
    public void TheBlasterCoolsDownAndRunsOutOfEnergyUntilRefilled()
    {
        using (var p = Play.Level(15))
        {
            p.Do("wait 3.5");
            var blaster = p.One<TurboBlaster>();
            // Right after a shot the blaster is cooling down. The second Fire comes during that
            // cooldown, and the energy read afterwards must be 9.
            blaster.Fire();
            Assert.False(blaster.CanFire);
            blaster.Fire();
            Assert.Equal(9f, Play.Field<float>(blaster, "mEnergy"));
            // Twelve more shots, 0.26 s apart, are more than the energy left. Energy must stop at
            // 0, and firing must stay refused.
            for (int i = 0; i < 12; i++) { p.Do("wait 0.26"); blaster.Fire(); }
            Assert.Equal(0f, Play.Field<float>(blaster, "mEnergy"));
            p.Do("wait 0.3");
            Assert.False(blaster.CanFire);
            // Capturing an ammo power-up made from the prefab must let the blaster fire again.
            var ammo = UnityEngine.Object.Instantiate(Engine.Prefab("Prefabs/PowerUpTurboBlasterAmmo")) as GameObject;
            ammo.GetComponent<PowerUp>().Capture();
            Assert.True(blaster.CanFire);
        }
    }

    [Fact]
    public void TheCouponUpdatesOnlyWhenTheHostHasANewDate()
    {
        using (var host = new CouponHost())
        using (var p = new Play())
        {
            var coupon = new GameObject("Coupon Check").AddComponent<CouponController>();
            // With the host up and no local file yet, an update is needed.
            host.Start();
            Assert.True(coupon.CouponNeedsUpdate());
            // The save folder may not exist yet; creating it lets the one-byte local file be
            // written.
            Directory.CreateDirectory(p.Save);
            File.WriteAllBytes(coupon.LocalFileName, new byte[] { 1 });
            // Storing the host's own modified date makes the local copy current. .Value throws if
            // the host did not answer.
            coupon.LastRemoteTimestamp = Helpers.GetRemoteFileModifiedDate("http://127.0.0.1:8642/coupon.png").Value;
            Assert.False(coupon.CouponNeedsUpdate());
            // An older stored date must ask for an update again.
            coupon.LastRemoteTimestamp = new DateTime(2001, 1, 1);
            Assert.True(coupon.CouponNeedsUpdate());
            // An unparsable stored string must make LastRemoteTimestamp read back a fixed fallback
            // value.
            PlayerPrefs.SetString("LastRemoteTimestamp", "not a date");
            Assert.Equal(new DateTime(1900, 1, 1), coupon.LastRemoteTimestamp);
            // With the host stopped and an old stored date, an update must still be reported as
            // needed.
            host.Stop();
            coupon.LastRemoteTimestamp = new DateTime(2001, 1, 1);
            Assert.True(coupon.CouponNeedsUpdate());
        }
    }

    [Fact]
    public void CsvRowsSplitQuotedFieldsEmptyFieldsAndCarriageReturns()
    {
        using (var p = new Play().Do("wait 0.1"))
        {
            var split = typeof(MenuMCP).GetMethod("SplitCsvGrid", BindingFlags.Instance | BindingFlags.NonPublic);
            // The grid is indexed [column, row]. Row 0 parses to a, then b, c, then say "hi",
            // where doubled quotes inside quotes become one. Row 1 holds an empty first field,
            // then x. Each \r\n ends a row.
            var grid = (string[,])split.Invoke(p.One<MenuMCP>(), new object[] { "a,\"b, c\",\"say \"\"hi\"\"\"\r\n,x\r\n" });
            Assert.Equal("b, c", grid[1, 0]);
            Assert.Equal("say \"hi\"", grid[2, 0]);
            Assert.Equal("", grid[0, 1]);
            Assert.Equal("x", grid[1, 1]);
        }
    }

    [Fact]
    public void DispatchCopiesListenersForABroadcastAndRemoveClearsThem()
    {
        // Dispatch is reset directly because this test builds no Play.
        Dispatch.Reset();
        var calls = new List<string>();
        Action<Notification> second = n => calls.Add("second");
        // first removes second while a broadcast is running.
        Action<Notification> first = n => { calls.Add("first"); Dispatch.Remove("Tick", second); };
        Dispatch.Observe("Tick", first);
        Dispatch.Observe("Tick", second);
        Notification.Emit(null, "Tick");
        Notification.Emit(null, "Tick");
        // The first Tick still reaches second, because the broadcast works on a copy of the
        // listeners. The second Tick reaches only first.
        Assert.Equal(new[] { "first", "second", "first" }, calls);
        // Remove with no listener clears the whole name, so the third Tick calls nothing.
        Dispatch.Remove("Tick");
        Notification.Emit(null, "Tick");
        Assert.Equal(3, calls.Count);
        // Reset again so that these listeners do not reach later tests.
        Dispatch.Reset();
    }

    [Fact]
    public void ThePostGameMenuAndMessageFollowTheResultLevelAndBadges()
    {
        using (var p = Play.Level(7))
        {
            // Before each simulated end of level, the menu's private flags are set by hand. "send
            // GameMenuMCP ButtonPress 3.1.2" then runs, and the test reads the menu and the
            // communicator message.
            var menu = p.One<GameMenuMCP>();
            p.Do("wait 3.5");
            GameData.CurrentLevelProgress = 20;
            Play.SetField(menu, "levelCompleted", false);
            p.Do("send GameMenuMCP ButtonPress 3.1.2", "wait 1");
            Assert.True(p.Find("Level Completed Menu").activeSelf);
            // On level 7 with progress 20 and levelCompleted false, the Level Completed Menu still
            // shows, with an empty message.
            Assert.Equal("", p.Text("Communicator/Message"));

            p.Do("press 3.2.2", "wait 1");
            Play.SetField(menu, "levelCompleted", true);
            p.Do("send GameMenuMCP ButtonPress 3.1.2", "wait 1");
            // With levelCompleted set to true, message 8 is shown.
            Assert.Equal("Message 8", p.Text("Communicator/Message"));

            p.Do("press 3.2.2", "wait 1");
            // A Gold TimeCrunch badge with both badge flags set shows message 25 instead.
            GameData.SetEarnedLevelForBadge(Badge.TimeCrunch, BadgeLevel.Gold);
            Play.SetField(menu, "levelCompleted", true);
            Play.SetField(menu, "timeCrunchBadge", true);
            Play.SetField(menu, "levelBadge", true);
            p.Do("send GameMenuMCP ButtonPress 3.1.2", "wait 1");
            Assert.Equal("Message 25", p.Text("Communicator/Message"));
        }
        using (var p = Play.Level(2))
        {
            var menu = p.One<GameMenuMCP>();
            p.Do("wait 3.5");
            var seen = new List<string>();
            // Six failures in a row on level 2 show messages 3 to 7 in turn, then no communicator
            // at all the sixth time. 3.3.2 is pressed after each failure.
            for (int i = 0; i < 6; i++)
            {
                Play.SetField(menu, "levelCompleted", false);
                p.Do("send GameMenuMCP ButtonPress 3.1.2", "wait 1");
                Assert.True(p.Find("Level Failed Menu").activeSelf);
                seen.Add(p.Find("Communicator").activeSelf ? p.Text("Communicator/Message") : "none");
                p.Do("press 3.3.2", "wait 1");
            }
            Assert.Equal(new[] { "Message 3", "Message 4", "Message 5", "Message 6", "Message 7", "none" }, seen);
        }
    }

    [Fact]
    public void FromLevelEightEveryTargetGetsAnArrowAndTheClosestStandsOut()
    {
        using (var p = Play.Level(8))
        {
            p.Do("wait 3.5", "aim Ultralink(Clone)");
            var arrows = p.Find("Arrows").transform;
            // One arrow exists per possible target, but only as many show as there are ultralinks.
            // Their scales run from 0.5 up to 1, the full scale marking the closest.
            Assert.Equal(Game.Level.MaxTargetCount, arrows.childCount);
            var scales = arrows.Cast<Transform>().Select(a => a.Find("Arrow Graphics")).Where(g => g.GetComponent<Renderer>().enabled)
                .Select(g => g.localScale.x).OrderBy(x => x).ToList();
            Assert.Equal(Game.Level.MaxUltralinkCount, scales.Count);
            Assert.Equal(1f, scales.Last());
            Assert.Equal(0.5f, scales.First());
        }
    }

    [Fact]
    public void AChallengeLevelIsCompletedWhenTimeRunsOut()
    {
        using (var p = Play.Level(7))
        {
            // Progress 6 makes level 7 the next one, so its completion must unlock it.
            GameData.CurrentLevelProgress = 6;
            p.Do("wait 3.5");
            Assert.Equal("Challenge!", p.Text("Start Challenge(Clone)/Text"));
            // 61 s outlasts the challenge without any capture. Completion alone must raise
            // progress to 7 and spawn Level Complete.
            p.Do("wait 61");
            Assert.Equal(7, GameData.CurrentLevelProgress);
            Assert.NotNull(p.Find("Level Complete(Clone)"));
        }
    }

    [Fact]
    public void TheGyroscopeAndTheAccelerometerTurnTheViewOnAPhone()
    {
        using (var p = Play.Level(1, "--platform", "Android", "--gyro"))
        {
            p.Do("wait 3.5");
            var before = Camera.main.transform.forward;
            p.Do("gyro 0 0.38 0 0.92");
            float first = Vector3.Angle(before, Camera.main.transform.forward);
            p.Do("wait 0.5");
            Assert.True(Vector3.Angle(before, Camera.main.transform.forward) > 20);
            // The view follows the gyroscope smoothly, half of the way in the first frame.
            Assert.InRange(first / Vector3.Angle(before, Camera.main.transform.forward), 0.4f, 0.6f);
            p.Do("aim Ultralink(Clone)", "wait 0.5");
            var angles = Camera.main.transform.eulerAngles;
            // Looking 30 to the side must turn yaw by -30 without roll. The Assert.Equal overload
            // with 1 compares to one decimal place.
            p.Do("look 30 0", "wait 0.5");
            Assert.Equal(-30, Mathf.DeltaAngle(angles.y, Camera.main.transform.eulerAngles.y), 1);
            Assert.Equal(0, Mathf.DeltaAngle(angles.z, Camera.main.transform.eulerAngles.z), 1);
            // The gyro mode must still allow a normal capture within 3 s on level 1.
            p.Do("aim Ultralink(Clone)", "hold Fire1", "wait 3");
            Assert.Equal(1, Game.Session.UltralinksCaptured);
            // A forward direction 30 degrees below the horizon is the default offset of a phone held tilted down.
            var sensors = Camera.main.GetComponent<FPV_GyroAccelScript>();
            sensors.SetForwardLookingDirection(Quaternion.AngleAxis(30, Vector3.right) * Vector3.forward);
            Assert.Equal(-30, sensors.pitchOffset, 1);
        }
        using (var p = Play.Level(1, "--platform", "Android", "--accelerometer"))
        {
            // The first tilt sets a baseline. Tilting the device further must turn the view by
            // more than 10 degrees, and touch look must still add pitch on top.
            p.Do("wait 3.5", "tilt 0 -1 0", "wait 0.5");
            var before = Camera.main.transform.forward;
            p.Do("tilt 0 -0.8 -0.5", "wait 0.5");
            Assert.True(Vector3.Angle(before, Camera.main.transform.forward) > 10);
            float pitch = Camera.main.transform.eulerAngles.x;
            p.Do("look 0 -10", "wait 1");
            Assert.True(Mathf.DeltaAngle(pitch, Camera.main.transform.eulerAngles.x) > 5);
        }
    }

    [Fact]
    public void APressReachesOnlyAButtonTheGameShowsAndHasSwitchedOn()
    {
        using (var p = new Play().Do("wait 2", "press 1.1.1", "wait 1.5", "press 1.2.5"))
        {
            // A press on a code that no shown, switched-on button has is refused with this log
            // line and has no effect, so no level gets picked.
            Assert.Contains("press 1.2.5: no button with that code is shown and switched on", p.Log);
            Assert.Equal(0, Game.LevelToLoad);
            // The sequence ends in the Containment Zone without earning the TRANSPORT badge.
            p.Do("press 1.2.0", "wait 2", "press 1.1.2", "wait 1.5", "press 4.2.0");
            Assert.Equal(BadgeLevel.NONE, GameData.GetEarnedLevelForBadge(Badge.TRANSPORT));
            Assert.True(p.Find("Containment Zone").activeSelf);
        }
        using (var p = Play.Level(1, "--platform", "Android"))
        {
            p.Do("wait 5", "press 3.2.1", "press 3.3.1");
            Assert.Equal(2, p.Log.Count(l => l.StartsWith("press 3.")));
            p.Do("tap \"Pause Button\"", "wait 1");
            // Tapping the Pause Button pauses. Tapping it again and pressing 3.0.2 resumes the
            // game on the same level.
            Assert.True(Game.Paused);
            p.Do("tap \"Pause Button\"", "press 3.0.2", "wait 1");
            Assert.False(Game.Paused);
            Assert.Equal(1, Game.Level.ID);
        }
        // The close-up slides the thumbnails off the screen, where no finger reaches them.
        using (var p = new Play().Do("wait 0.1"))
        {
            GameData.SetCaptureCountForUltralinkType(UltralinkType.Edge, 1);
            GameData.SetCaptureCountForUltralinkType(UltralinkType.Chain, 1);
            p.Do("wait 2", "press 1.1.2", "wait 1.5", "press 4.1.1.1", "wait 1", "press 4.1.1.3", "tap \"Ultralink 3\"", "press 4.0.1");
            // Two of the presses made while the close-up is open must be refused, and tapping a
            // thumbnail there must not open it.
            Assert.Equal(2, p.Log.Count(l => l.EndsWith("no button with that code is shown and switched on")));
            Assert.False(p.Find("Object 3").activeSelf);
            // After 4.1.2 the thumbnails can be reached again, and the tap opens Object 3.
            p.Do("press 4.1.2", "wait 1", "tap \"Ultralink 3\"", "wait 1");
            Assert.True(p.Find("Object 3").activeSelf);
        }
    }

    [Fact]
    public void TheScreenListsOnlyWhatIsInViewWithColoursAndParticles()
    {
        using (var p = Play.Level(1))
        {
            // After this look, the tutorial's Look Up text must be listed while Find Ultralinks is
            // out of view. The crosshair colour changes once it is on a target. While holding, the
            // lasso is listed as a line of 64, and capture particles appear by 2.4 s.
            p.Do("wait 3.5", "look 0 -15", "wait 1.5");
            Assert.Contains("Tutorial Level 1(Clone)/Look Up: text", p.Screen);
            Assert.DoesNotContain("Find Ultralinks", p.Screen);
            Assert.Contains("Crosshair: sprite Crosshair colour RGBA(0.47, 0.75, 0.26, 1.00)", p.Screen);
            p.Do("aim Ultralink(Clone)", "wait 0.1");
            Assert.Contains("Crosshair: sprite Crosshair colour RGBA(1.00, 0.10, 0.00, 1.00)", p.Screen);
            p.Do("hold Fire1", "wait 0.5");
            Assert.Contains("Lasso: line of 64", p.Screen);
            p.Do("wait 1.9");
            Assert.Contains("UltralinkCapturedEffect(Clone): particles", p.Screen);
        }
    }

    [Fact]
    public void ThePortugueseLayoutLiftsOnlyThePlatinumSpecialHeadline()
    {
        using (var p = new Play("--language", "PT").Do("wait 0.1"))
        {
            // Only a Platinum SPECIAL badge moves the Portuguese headline down to 2.6; RARE keeps
            // it at 3.
            GameData.SetEarnedLevelForBadge(Badge.SPECIAL, BadgeLevel.PLATINUM);
            p.Do("wait 2", "press 1.1.2", "wait 1.5", "tap \"Badges Tab\"", "wait 1", "press 4.1.3.RARE", "wait 1");
            Assert.Equal(3f, p.Find("CloseUp Badges").transform.Find("Headline").position.y);
            p.Do("press 4.1.6", "wait 1", "press 4.1.3.SPECIAL", "wait 1");
            Assert.Equal(2.6f, p.Find("CloseUp Badges").transform.Find("Headline").position.y);
            Assert.Equal("Badge_SPECIAL_PLATINUM", p.Find("CloseUp Badges").transform.Find("Badge").GetComponent<tk2dSprite>().CurrentSpriteName);
        }
    }

    /// <summary>The data the code loads: levels, behaviours, strings and the two navigation tables.</summary>
    [Fact]
    public void TheDataCoversEveryLevelTypeKeyAndMenuCase()
    {
        using (var p = Play.Level(1))
        {
            p.Do("wait 0.1");
            var game = p.One<Game>();
            var types = new HashSet<UltralinkType>();
            // Each of the 50 levels is loaded through the private LoadLevel. Its ultralink counts
            // must sum to MaxUltralinkCount, and its targets must cover the ultralinks plus the
            // power-ups. UltralinkAttackInterval must be positive exactly when one of its types
            // can both attack and stealth.
            for (int id = 1; id <= 50; id++)
            {
                Invoke(game, "LoadLevel", id);
                var level = Game.Level;
                Assert.Equal(id, level.ID);
                int count = level.Ultralinks.Sum(u => u.Count);
                Assert.Equal(count, level.MaxUltralinkCount);
                Assert.True(level.MaxTargetCount >= count + level.PowerUps.Length);
                var behaviours = Play.Field<Dictionary<UltralinkType, UltralinkBehaviour>>(p.One<UltralinkController>(), "mBehaviours");
                bool attacker = level.Ultralinks.Any(u => behaviours[u.Type].CanAttack && behaviours[u.Type].CanStealth);
                Assert.Equal(attacker, level.UltralinkAttackInterval > 0);
                types.UnionWith(level.Ultralinks.Select(u => u.Type));
            }
            // Across all levels 16 distinct types must appear, and loading must log no engine
            // errors.
            Assert.Equal(16, types.Count);
            Assert.Empty(Engine.Errors);

            string root = Path.GetFullPath(Path.Combine(Application.dataPath, ".."));
            // Collects every literal key passed to Language.Get in the source files matching the
            // path filter. Keys built at run time are then added: digits, 16 ultralink entries,
            // and six badges by six levels, each with .H and .HS variants, plus question and
            // message keys. Each must translate to non-empty text.
            string code = string.Concat(Directory.GetFiles(root, "*.cs", SearchOption.AllDirectories)
                .Where(f => f.Contains("_part")).Select(File.ReadAllText));
            var keys = Regex.Matches(code, "Language\\.Get\\s*\\(\\s*\"([^\"]+)\"\\s*\\)").Select(m => m.Groups[1].Value).ToList();
            for (int i = 0; i <= 9; i++) keys.Add("2.2.2.N" + i);
            for (int i = 1; i <= 16; i++) keys.AddRange(new[] { "4.1.4.U" + i, "4.1.4.U" + i + ".H", "4.1.4.U" + i + ".HS" });
            foreach (var b in new[] { "LEVEL", "ULTRALINK", "TIMECRUNCH", "RARE", "SPECIAL", "TRANSPORT" })
                foreach (var l in new[] { "NONE", "BRONZE", "SILVER", "GOLD", "DIAMOND", "PLATINUM" })
                    keys.AddRange(new[] { "4.1.4." + b + "." + l, "4.1.4." + b + "." + l + ".H", "4.1.4." + b + "." + l + ".HS" });
            for (int q = 1; q <= 6; q++) keys.Add("5.0.2.Q" + q + ".Live");
            for (int m = 1; m <= 39; m++) keys.Add("6.0.1.M" + m);
            foreach (var key in keys) Assert.NotEqual("", Language.Get(key));

            // For each menu, the case labels in its source must equal the non-empty values in
            // columns 1 and 2 of its CSV table. Rows with two or fewer fields are skipped. Subset
            // and Superset together assert that the two sets are equal.
            foreach (var (table, source) in new[] { ("MenuTable", "MenuMCP.cs"), ("GameMenuTable", "GameMenuMCP.cs") })
            {
                string text = File.ReadAllText(Path.Combine(root, "001_part", "src", source));
                var cases = new HashSet<string>(Regex.Matches(text, "case \"([A-Za-z]+)\":").Select(m => m.Groups[1].Value));
                var used = File.ReadAllLines(Path.Combine(Application.dataPath, "Resources", "Tables", table + ".csv"))
                    .Select(l => l.Split(',')).Where(r => r.Length > 2).SelectMany(r => new[] { r[1], r[2] }).Where(v => v != "").ToHashSet();
                Assert.Subset(cases, used);
                Assert.Superset(cases, used);
            }
        }
    }
}
