/*
 * Builds the Game scene in one pass, and the order of creation matters: the Feature Unlocker
 * follows the Ultralink Controller, and the Game object is made last. Two cameras split the view
 * by layer. The main camera sits in a rig with GAController and carries the gyro script; it draws
 * every layer but the HUD one, and the HUD camera draws only that layer. Under the HUD camera are
 * the HUD container, which the countdown switches off, and pieces placed beside it so they stay
 * reachable. The player object carries both weapons, which the on-screen buttons fire by message,
 * and GameMenuMCP receives the menus, buttons and effect prefabs.
 */
using UnityEngine;
using static GamePlayer.Build;

namespace GamePlayer
{
    /// <summary>The "Game" scene: the level, the player's weapons, targeting, HUD and the in-game menus.</summary>
    static class GameScene
    {
        public static void Build()
        {
            var rig = Obj("Camera Rig");
            rig.AddComponent<GAController>();
            // The main camera is a child of the rig at its origin. The gyro script sits on the
            // camera itself and receives the two HUD arrows.
            var main = Camera("Main Camera", rig, 0, 0, 0, "MainCamera");
            var fpv = main.gameObject.AddComponent<FPV_GyroAccelScript>();
            // The HUD camera looks at the world's origin from 8 units back, where its HUD plane lies.
            var hud = Camera("HUD Camera", null, 0, 0, -8);
            // 1 << HudLayer is 512, bit 9 alone. The main camera takes the complement, every layer
            // but 9, so no layer is drawn by both cameras.
            hud.cullingMask = 1 << HudLayer;
            main.cullingMask = ~hud.cullingMask;
            // At local z 8 under a camera at z -8, the container lands on the world origin plane.
            // HUD pieces hung directly on the camera use z 8 to reach the same plane.
            var hudRoot = Obj("HUD", hud.gameObject, 0, 0, 8);
            fpv.verticalArrow = Sprite("Vertical Arrow", hudRoot, 3, 0.5f, 0, "Arrow");
            fpv.horizontalArrow = Sprite("Horizontal Arrow", hudRoot, 0, -2.5f, 0, "Arrow");

            var menus = Obj("GameMenuMCP");
            var mcp = menus.AddComponent<GameMenuMCP>();

            Obj("GameData").AddComponent<GameData>();
            Obj("Scene Fader").AddComponent<SceneFader>().fadeTexture = Blank("FadeTexture");
            var feed = Obj("Camera Feed");
            var camFeed = feed.AddComponent<CameraFeed>();
            camFeed.output = feed.AddComponent<GUITexture>();
            camFeed.material = new Material();
            Obj("Shake Detector").AddComponent<DeviceShakeDetector>();
            Obj("Debug Console", hudRoot, -4, 3).AddComponent<TextMesh>();
            // The console is found again by its name under the HUD root. If it were renamed, Find
            // would return null and this line would throw.
            hudRoot.transform.Find("Debug Console").gameObject.AddComponent<DebugConsole>();

            // Parented to the camera rather than the HUD container, so the countdown text is not
            // switched off with that container.
            var countdownText = Obj("Countdown", hud.gameObject, 0, 0, 8);
            var countdown = countdownText.AddComponent<TextMesh>();
            Audio(countdownText, Clip("Tick", 0.2f));
            countdownText.AddComponent<MeshRenderer>();
            var gc = Obj("Game Countdown").AddComponent<GameCountdown>();
            gc.CountdownText = countdown;
            gc.HudContainer = hudRoot;

            var timer = Obj("Timer", hudRoot, 0, 3.5f);
            timer.AddComponent<TextMesh>();
            timer.AddComponent<MeshRenderer>();
            Audio(timer, Clip("TimerBeep", 0.5f));
            timer.AddComponent<GameTimer>();
            var score = Obj("Score", hud.gameObject, 4, 3.5f, 8);
            // The Score and Level texts use a typePause of 0 instead of the default 0.005.
            score.AddComponent<ScoreIndicator>().textObject = Text("Text", score, 0, 0, 0, 0);
            var level = Obj("Level", hud.gameObject, -4, 3.5f, 8);
            level.AddComponent<LevelIndicator>().textObject = Text("Text", level, 0, 0, 0, 0);
            var message = Obj("Game Over Message", hudRoot, 0, 1);
            message.AddComponent<MeshRenderer>();
            message.AddComponent<tk2dTextMesh>();
            message.AddComponent<GameOverMessage>();
            var arc = Obj("Arc Bar", hudRoot, 0, 0);
            var arcBar = arc.AddComponent<HUDArcBarRenderer>();
            arcBar.background = Obj("Background", arc).AddComponent<LineRenderer>();
            arcBar.foreground = Obj("Foreground", arc).AddComponent<LineRenderer>();
            var damage = Obj("Damage Indicator", hudRoot);
            var pdi = damage.AddComponent<PlayerDamageIndicator>();
            pdi.hudCamera = hud;
            pdi.damageIndicator = Sprite("Overlay", damage, 0, 0, 0, "Damage");
            // The overlay starts fully transparent: white with alpha 0.
            pdi.damageIndicator.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);

            // The beam bar hangs on the camera at z 8, outside the HUD container, while the
            // blaster bar below sits inside it at z 0. Both end up on the same plane and start
            // from the NewPower10 sprite.
            var beamBar = Sprite("Beam Energy", hud.gameObject, 4.5f, -3, 8, "NewPower10");
            beamBar.AddComponent<LassoPowerBar>();
            var blasterBar = Sprite("Blaster Energy", hudRoot, -4.5f, -3, 0, "NewPower10");
            blasterBar.AddComponent<LassoPowerBar>();
            var orange = Sprite("Orange Bar", hudRoot, 0, -3, 0, "OrangeBar0");
            orange.AddComponent<OrangeBar>();
            Audio(orange, Clip("OrangeBarStep", 0.2f));

            var player = Obj("Player");
            Audio(player);
            player.AddComponent<Player>();
            var weapons = player.AddComponent<PlayerWeaponController>();
            var beam = player.AddComponent<TractorBeam>();
            var blaster = player.AddComponent<TurboBlaster>();
            // Keyboard input is aimed at the player object itself, the same target the fire
            // buttons send their messages to.
            player.AddComponent<KeyboardInput>().target = player;
            // A child of the main camera, one unit below it and half a unit ahead, so the lasso
            // moves with the view. Its line renderer starts switched off.
            var lasso = Obj("Lasso", main.gameObject, 0, -1, 0.5f);
            lasso.AddComponent<LineRenderer>().enabled = false;
            // Audio returns the new source, so the looping flag is set on the lasso's own loop
            // sound.
            Audio(lasso, Clip("LassoLoop", 1f)).loop = true;
            var lassoRenderer = lasso.AddComponent<LassoRenderer>();
            lassoRenderer.particles = Obj("Lasso Particles", lasso).AddComponent<ParticleSystem>();
            beam.orangeBarSprite = orange.GetComponent<tk2dSprite>();
            beam.energyBar = beamBar;
            beam.lassoContainer = lasso;
            beam.captureUltralinkEffectPrefab = Engine.Prefab("Prefabs/CaptureEffect");
            beam.lassoFireSound = Clip("LassoFire", 0.3f);
            beam.lassoAttachSound = Clip("LassoAttach", 0.3f);
            beam.lassoRetractSound = Clip("LassoRetract", 0.3f);
            beam.lassoExtendedLoop = Clip("LassoLoop", 1f);
            blaster.fireEffectPrefab = Engine.Prefab("Prefabs/BlasterFire");
            blaster.upgradeFireEffectPrefab = Engine.Prefab("Prefabs/BlasterFireUpgrade");
            blaster.damagePrefab = Engine.Prefab("Prefabs/BlasterHit");
            blaster.energyBar = blasterBar;

            // Beside Score and Level, outside the HUD container that the countdown switches off, so that
            // GameMenuMCP's ActivateButton reaches them as a new level begins.
            var rightFire = Sprite("Right Fire Button", hud.gameObject, 5, -2, 8, "button_up", true);
            var leftFire = Sprite("Left Fire Button", hud.gameObject, -5, -2, 8, "button_up", true);
            // The inactive left button is a plain sprite with no collider, at the same spot as the
            // live one. The weapon controller receives both.
            var leftInactive = Sprite("Left Fire Button Inactive", hud.gameObject, -5, -2, 8, "button_down");
            var pause = Sprite("Pause Button", hud.gameObject, 5, 3, 8, "button_up", true);
            // Only the three tappable buttons get InactivateButtonOnPause; the inactive sprite
            // does not.
            foreach (var b in new[] { rightFire, leftFire, pause }) b.AddComponent<InactivateButtonOnPause>();
            // The tractor beam is held: pressing sends BeginFireTractorBeam to the player and
            // releasing sends EndFireTractorBeam. The blaster gets a single message per tap.
            Carry(rightFire, null, player, "BeginFireTractorBeam").releaseMessage = "EndFireTractorBeam";
            Carry(leftFire, null, player, "FireTurboBlaster");
            // With no target, a tap sends ButtonPress("3.0.1") to the scene's menu; 3.0.1 is also
            // the pause menu's title key.
            Carry(pause, "3.0.1");
            weapons.leftFireButton = leftFire;
            weapons.leftFireButtonInactive = leftInactive;
            weapons.rightFireButton = rightFire;

            var targeting = Obj("Targeting System");
            Audio(targeting);
            var ts = targeting.AddComponent<TargetingSystem>();
            ts.targetingArrowPrefab = Engine.Prefab("Prefabs/TargetingArrow");
            ts.hudArrowContainer = Obj("Arrows", hudRoot);
            ts.crosshair = Sprite("Crosshair", hudRoot, 0, 0, 0.3f, "Crosshair");
            blaster.sight = ts.crosshair.transform;
            // The three rings and the crosshair share the origin at z 0.3, and the blaster takes
            // the crosshair's transform as its sight.
            ts.targetingCircleX = Sprite("Ring X", hudRoot, 0, 0, 0.3f, "Ring");
            ts.targetingCircleY = Sprite("Ring Y", hudRoot, 0, 0, 0.3f, "Ring");
            ts.targetingCircleZ = Sprite("Ring Z", hudRoot, 0, 0, 0.3f, "Ring");
            ts.mainCamera = main;
            ts.hudCamera = hud;
            // 1 << TargetLayer is 256, so the targeting mask holds layer 8 alone.
            ts.layerMask = 1 << TargetLayer;
            ts.targetAcquiredSound = Clip("TargetAcquired", 0.5f);

            var ultralinks = Obj("Ultralink Controller");
            Audio(ultralinks);
            var uc = ultralinks.AddComponent<UltralinkController>();
            uc.ultralinkCapturedSound = Clip("UltralinkCaptured", 1f);
            uc.attackingUltralinkPrefab = Engine.Prefab("Prefabs/UltralinkAttacker");
            // After the Ultralink Controller, so that the badge thresholds count the capture it has just recorded.
            Obj("Feature Unlocker").AddComponent<GameFeatureUnlocker>();
            // One prefab for each of the three PowerUpType values.
            var pc = Obj("PowerUp Controller").AddComponent<PowerUpController>();
            pc.TimeExtensionPrefab = Engine.Prefab("Prefabs/PowerUpTimeExtension");
            pc.TurboBlasterAmmoPrefab = Engine.Prefab("Prefabs/PowerUpTurboBlasterAmmo");
            pc.TractorBeamEnergyPrefab = Engine.Prefab("Prefabs/PowerUpTractorBeamEnergy");

            mcp.csvFile = Table("Tables/GameMenuTable");
            mcp.communicator = Communicator(hud.gameObject, 8);
            // After the title key come code and label pairs. The pause menu gets buttons 3.0.2,
            // 3.0.3 and 3.0.4, each labelled with its own code.
            mcp.pauseMenu = PostGame("Pause Menu", hud.gameObject, "3.0.1", "3.0.2", "3.0.2", "3.0.3", "3.0.3", "3.0.4", "3.0.4");
            // Here codes and labels differ: the button coded 3.2.2 shows label 3.0.3, and the one
            // coded 3.2.3 shows 3.0.4. The labels are shared with the pause menu, while each code
            // is used by this menu alone.
            mcp.levelCompletedMenu = PostGame("Level Completed Menu", hud.gameObject, "3.2.0", "3.2.1", "3.2.1", "3.2.2", "3.0.3", "3.2.3", "3.0.4");
            mcp.levelFailedMenu = PostGame("Level Failed Menu", hud.gameObject, "3.3.0", "3.3.1", "3.2.1", "3.3.2", "3.0.3", "3.3.3", "3.0.4");
            // A single pair, so the awesome menu has one button, coded 3.4.1 and labelled 3.0.4.
            mcp.awesomeMenu = PostGame("Awesome Menu", hud.gameObject, "3.4.0", "3.4.1", "3.0.4");
            mcp.pauseButton = pause;
            mcp.leftFireButton = leftFire;
            mcp.rightFireButton = rightFire;
            mcp.tutorialLevel1 = Engine.Prefab("Prefabs/TutorialLevel1");
            mcp.tutorialLevel15 = Engine.Prefab("Prefabs/TutorialLevel15");
            mcp.levelFailedEffect = Engine.Prefab("Prefabs/GameOver");
            mcp.levelCompletedEffect = Engine.Prefab("Prefabs/LevelComplete");
            mcp.startLevelEffect = Engine.Prefab("Prefabs/StartLevel");
            mcp.startChallengeEffect = Engine.Prefab("Prefabs/StartChallenge");
            mcp.ultralinkCapturedEffect = Engine.Prefab("Prefabs/UltralinkCapturedEffect");
            mcp.timeExtensionEffect = Engine.Prefab("Prefabs/TimeExtensionEffect");
            mcp.ammoEffect = Engine.Prefab("Prefabs/AmmoEffect");
            mcp.batteryEffect = Engine.Prefab("Prefabs/BatteryEffect");
            mcp.attackHelpEffect = Engine.Prefab("Prefabs/AttackHelp");
            mcp.specialEffect = Engine.Prefab("Prefabs/SpecialEffect");
            // Game Info sits at y 2 on the HUD plane, with a typePause of 0.
            mcp.gameInfoDisplay = Text("Game Info", hud.gameObject, 0, 2, 8, 0);

            // Game starts last: its Start loads the level and emits what the others observe from theirs.
            var gameObject = Obj("Game");
            var game = gameObject.AddComponent<Game>();
            game.gameMenuController = menus;
            game.gameMusic = Clip("GameMusic", 120f);
            // The music clip is kept on Game and also loaded into a looping source on the same
            // object.
            Audio(gameObject, game.gameMusic).loop = true;
        }

        /// <summary>A post-game (or pause) menu: title and buttons given as code, text key pairs.</summary>
        static GameObject PostGame(string name, GameObject parent, string titleKey, params string[] buttons)
        {
            // Each menu lies on the HUD plane at z 8 under the HUD camera and has its own 4-long
            // clip named after it, such as "Pause Menu Music".
            var go = Obj(name, parent, 0, 0, 8);
            Audio(go);
            Anim(go);
            go.AddComponent<MenuControllerPostGame>().muzak = Clip(name + " Music", 4f);
            Label("Title", go, 0, 2, titleKey);
            // Pairs are read two at a time: buttons[i] is the code and buttons[i + 1] the label
            // key, so an odd count throws IndexOutOfRangeException. For the pause menu, i = 0, 2
            // and 4 give y 0.5, -0.9 and -2.3 and delays 0, 0.1 and 0.2.
            for (int i = 0; i < buttons.Length; i += 2)
                Button("Button " + buttons[i], go, 0, 0.5f - i * 0.7f, buttons[i + 1], i * 0.05f);
            return go;
        }
    }
}
