/*
 * Lays out the main menu: a camera, MenuMCP with its table, music and export language, some
 * decorative objects, and the panels MenuMCP holds as fields. Panel gives each panel a controller,
 * the shared animation states and, through reflection, the ShowMenu and HideMenu state names. The
 * builders for the larger panels return the panel and pass extra objects back through out
 * parameters, straight into MenuMCP's fields. Most buttons carry a dotted code, while the level
 * arrows and page tabs send named messages to their own controllers.
 */
using System.Linq;
using UnityEngine;
using static GamePlayer.Build;

namespace GamePlayer
{
    /// <summary>The "Main Menu" scene: MenuMCP and the eighteen panels it drives.</summary>
    static class MainMenuScene
    {
        /// <summary>
        /// Badge names as strings, in their on-screen order. Each name forms a sprite name such as
        /// Badge_RARE_NONE and a button code such as 4.1.3.RARE. Here RARE comes before SPECIAL,
        /// the reverse of their numbers in Badge.
        /// </summary>
        static readonly string[] sBadges = { "LEVEL", "ULTRALINK", "TIMECRUNCH", "RARE", "SPECIAL", "TRANSPORT" };

        public static void Build()
        {
            // At z -10 the camera stands in front of the menu objects, which lie between z -3 and
            // z 2.
            var cam = Camera("Main Camera", null, 0, 0, -10, "MainCamera");
            cam.gameObject.AddComponent<tk2dCamera>();

            var mcpObject = Obj("MenuMCP");
            var mcp = mcpObject.AddComponent<MenuMCP>();
            Audio(mcpObject);
            mcpObject.AddComponent<MovieController>();
            mcp.csvFile = Table("Tables/MenuTable");
            mcp.menuMusic = Clip("MenuMusic", 60f);
            mcp.languageToExport = "EN";

            Obj("GameData").AddComponent<GameData>();
            Obj("MainMenuController").AddComponent<MainMenuController>();
            Label("Title", null, 0, 5, "1.0.3");
            var light = Obj("Point Light", null, 0, 0, -20);
            light.AddComponent<Light>();
            light.AddComponent<MainMenuPointLightAnimation>();
            var decor = Sprite("Spinning Hexagon", null, 6, 4, 2, "Hexagon Blue");
            decor.AddComponent<Rotate>();
            decor.AddComponent<Rotation>();
            // The decor plays its looping Idle state at once. AnimationAdjustSpeed gets half speed
            // and a start point of 0.25.
            var idle = Obj("Ultralink Decor", null, -6, 4, 2);
            idle.AddComponent<MeshRenderer>();
            Anim(idle, "Idle").Play("Idle");
            var speed = idle.AddComponent<AnimationAdjustSpeed>();
            speed.idleAnimationSpeed = 0.5f;
            speed.startPoint = 0.25f;

            mcp.turboEnergy = Panel<MenuControllerTurboEnergy>("Turbo Energy", 0, -4.5f);
            Audio(mcp.turboEnergy, Clip("TurboEnergy", 1f));
            Label("Text", mcp.turboEnergy, 0, 0, "1.0.2");
            // The communicator has no parent here, so it stands at world y 3.5.
            mcp.communicator = Communicator(null);

            mcp.mainMenu = Panel<MenuControllerMain>("Main Menu", 0, 0);
            string[] codes = { "1.1.1", "1.1.2", "1.1.3", "1.1.4", "1.1.5", "1.1.6" };
            // A two-column grid: even i goes to x -2 and odd i to x 2, and i / 2 picks the row, so
            // y runs 1, -0.5 and -2. Button 1.1.4 (i = 3) lands at (2, -0.5) with a delay of 0.3.
            for (int i = 0; i < codes.Length; i++) Button("Button " + codes[i], mcp.mainMenu, i % 2 == 0 ? -2 : 2, 1 - (i / 2) * 1.5f, codes[i], i * 0.1f);
            var countdown = Obj("Launch Countdown", mcp.mainMenu, 0, -3);
            Label("Label", countdown, -2, 0, "2.0.5");
            // The countdown's timer text uses a typePause of 0.
            countdown.AddComponent<LaunchCountdown>().timerObject = Text("Timer", countdown, 1, 0, 0, 0);

            // These panels are built after the main menu. The out arguments write their extra
            // objects directly into MenuMCP's fields.
            mcp.turboTrapMenu = TurboTrap();
            mcp.containmentZoneMenu = ContainmentZone(out mcp.cameraIcon, out mcp.transport);
            mcp.upgradeQuizMenu = Quiz(out mcp.questionsMenu, out mcp.question);
            mcp.closeUpUltralinks = CloseUpUltralinks();
            mcp.closeUpBadges = CloseUpBadges();

            mcp.legal = Panel<MenuController>("Legal", 0, 0);
            KeyText("Text", mcp.legal, 0, 2, "2.2.1");
            Button("Button 2.2.2", mcp.legal, 0, 0, "2.2.2");
            // The button coded 2.2.1 shows label 1.0.1. That label is shared by the bottom button
            // of almost every panel here, and each of those buttons keeps its own code.
            Button("Button 2.2.1", mcp.legal, 0, -2, "1.0.1");
            mcp.ageGate = AgeGate();

            mcp.coupon = Panel<MenuControllerCoupon>("Coupon", 0, 0);
            mcp.coupon.GetComponent<MenuControllerCoupon>().couponImage = Engine.Prefab("Prefabs/CouponImage");
            var cached = Obj("Cached Coupon", mcp.coupon, 3, 0);
            cached.AddComponent<MeshRenderer>();
            cached.AddComponent<DownloadCoupon>();
            Button("Button 4.3.2", mcp.coupon, 0, -3, "1.0.1");

            mcp.more = Panel<MenuController>("More", 0, 0);
            Button("Button 7.0.2", mcp.more, 0, 1, "7.0.2");
            Button("Button 7.0.3", mcp.more, 0, -0.5f, "7.0.3");
            Button("Button 7.0.1", mcp.more, 0, -2, "1.0.1");

            mcp.correctAnswer = Panel<MenuControllerCorrect>("Correct", 0, 0);
            // Six pages, Correct 1 to 6, all at the panel's origin. Page q sits at array index q -
            // 1 and carries the code 5.0.4.q.
            mcp.correctAnswer.GetComponent<MenuControllerCorrect>().questions = Enumerable.Range(1, 6).Select(q =>
            {
                var page = Obj("Correct " + q, mcp.correctAnswer);
                KeyText("Text", page, 0, 2, "5.0.4");
                Button("Button 5.0.4." + q, page, 0, 0, "5.0.4." + q);
                Button("Button 5.0.5", page, 0, -2, "1.0.1");
                return page;
            }).ToArray();
            mcp.incorrectAnswer = Panel<MenuController>("Incorrect", 0, 0);
            KeyText("Text", mcp.incorrectAnswer, 0, 2, "5.0.5");
            Button("Button 5.0.6", mcp.incorrectAnswer, 0, -2, "1.0.1");
        }

        /// <summary>A panel with its controller and show/hide animations; it hides itself in Start.</summary>
        static GameObject Panel<T>(string name, float x, float y, GameObject parent = null) where T : MonoBehaviour, new()
        {
            var go = Obj(name, parent, x, y, 0);
            go.AddComponent<T>();
            Anim(go);
            // Type.GetField finds public fields, inherited ones included. When showAnimation
            // exists, hideAnimation must exist too, or GetField returns null and SetValue throws.
            // Both values name states that Anim has just added.
            var f = typeof(T).GetField("showAnimation");
            if (f != null) { f.SetValue(go.GetComponent<T>(), "ShowMenu"); typeof(T).GetField("hideAnimation").SetValue(go.GetComponent<T>(), "HideMenu"); }
            return go;
        }

        static GameObject TurboTrap()
        {
            var menu = Panel<MenuController>("Turbo Trap", 0, 0);
            var levels = Obj("Levels", menu);
            var groups = new GameObject[4];
            // Four pages of levels, 1-13, 14-26, 27-39 and 40-50, so the last page holds 11.
            int[] first = { 1, 14, 27, 40 }, last = { 13, 26, 39, 50 };
            for (int g = 0; g < 4; g++)
            {
                groups[g] = Obj("Group " + (g + 1), levels);
                for (int n = first[g]; n <= last[g]; n++)
                {
                    int i = n - first[g];
                    // Five per row: i % 5 picks x from -4.5 to 4.5 in steps of 2.25, and i / 5
                    // picks y 2, 0 or -2. Level 20 has i = 6, so it sits at (-2.25, 0) with a
                    // delay of 0.3.
                    var root = Obj("Level " + n, groups[g], -4.5f + (i % 5) * 2.25f, 2 - (i / 5) * 2);
                    var b = root.AddComponent<ButtonControlerLevel>();
                    b.buttonObject = Sprite("Hexagon", root, 0, 0, 0, "Hexagon Gray", true);
                    Carry(b.buttonObject, "1.2." + n);
                    b.textObject = Obj("Number", root, 0, 0, -0.1f);
                    b.textObject.AddComponent<MeshRenderer>();
                    b.textObject.AddComponent<tk2dTextMesh>();
                    b.buttonLevel = n;
                    b.showDelay = i * 0.05f;
                }
                // Right arrows go on pages 1 to 3 and left arrows on pages 2 to 4, so no arrow
                // points past either end.
                if (g < 3) Arrow("Right Arrow", groups[g], 6.5f, levels, "Right");
                if (g > 0) Arrow("Left Arrow", groups[g], -6.5f, levels, "Left");
            }
            levels.AddComponent<MenuControllerLevels>().levelGroups = groups;
            Button("Button 1.2.0", menu, 0, -4.5f, "1.0.1");
            return menu;
        }

        static void Arrow(string name, GameObject group, float x, GameObject levels, string message)
        {
            var root = Obj(name, group, x, 0);
            var arrow = Sprite("Arrow", root, 0, 0, 0, "Arrow", true);
            root.AddComponent<ButtonControlerArrow>().buttonObject = arrow;
            // No code: a tap sends Right or Left to MenuControllerLevels on the Levels object
            // instead of ButtonPress.
            Carry(arrow, null, levels, message);
        }

        static GameObject ContainmentZone(out GameObject cameraIcon, out GameObject transport)
        {
            // Created before its panel, so that its Start reads the strings before the panel hides.
            var transportButton = Obj("Transport Button", null, 4, -2);
            var menu = Panel<MenuControllerContainmentZone>("Containment Zone", 0, 0);
            // The panel stands at the origin, so the button's (4, -2) stays the same under the new
            // parent.
            transportButton.transform.parent = menu.transform;
            var zone = menu.GetComponent<MenuControllerContainmentZone>();
            zone.showThumbnails = "ShowThumbnails";
            zone.hideThumbnails = "HideThumbnails";
            // The thumbnails slide away while a close-up shows, and back.
            menu.GetComponent<Animation>()["HideThumbnails"].position = new Vector3(0, 20, 0);
            menu.GetComponent<Animation>()["ShowThumbnails"].position = Vector3.zero;
            KeyText("Title", menu, 0, 5, "4.0.1");

            var pages = Obj("SubPages", menu);
            var sub = pages.AddComponent<MenuControllerSubPages>();
            sub.ultralinks = Obj("Ultralinks Page", pages);
            for (int i = 1; i <= 16; i++)
            {
                // Eight per row: x runs from -5.25 to 5.25 in steps of 1.5, and y is 2 for
                // ultralinks 1 to 8 and 0 for 9 to 16. Ultralink 9 starts the second row at
                // (-5.25, 0).
                var root = Obj("Ultralink " + i, sub.ultralinks, -5.25f + ((i - 1) % 8) * 1.5f, 2 - ((i - 1) / 8) * 2);
                // The root takes taps through its own collider and carries 4.1.1.i. The index runs
                // 1 to 16, like the values of UltralinkType.
                root.AddComponent<BoxCollider>();
                Carry(root, "4.1.1." + i);
                Anim(root);
                var u = root.AddComponent<UltralinkButtonController>();
                u.index = i;
                u.showDelay = i * 0.03f;
                // The active and gray sprites overlap at the root's origin.
                u.activeUltralink = Sprite("Active", root, 0, 0, 0, "Hexagon Blue");
                u.grayUltralink = Sprite("Gray", root, 0, 0, 0, "Hexagon Gray");
                u.textObject = Text("Count", root, 0, -0.8f, 0, 0);
            }
            sub.badges = Obj("Badges Page", pages);
            Text("Badges Title", sub.badges, 0, 3, 0, 0);
            for (int i = 0; i < sBadges.Length; i++)
            {
                // Six badges from x -5 to 5, two apart, each starting on its NONE sprite.
                var b = Sprite("Badge " + sBadges[i], sub.badges, -5 + i * 2, 1, 0, "Badge_" + sBadges[i] + "_NONE", true);
                Carry(b, "4.1.3." + sBadges[i]);
                var c = b.AddComponent<ButtonControllerBadge>();
                c.badgeType = sBadges[i];
                c.showDelay = i * 0.05f;
            }

            // Each page carries the tab to the other page: the Badges tab sits on the ultralinks
            // page and the Ultralinks tab on the badges page. Both send their messages to
            // MenuControllerSubPages.
            Carry(Sprite("Badges Tab", sub.ultralinks, -6.5f, 3, 0, "button_up", true), null, pages, "SwitchToBadges");
            Carry(Sprite("Ultralinks Tab", sub.badges, -6.5f, 3, 0, "button_up", true), null, pages, "SwitchToUltralinks");

            var t = transportButton.AddComponent<ButtonControllerUltralinkTransport>();
            t.activeButton = Obj("Active", transportButton);
            t.activeButton.AddComponent<BoxCollider>();
            // Only the active child gets a collider and the code 4.2.0. The inactive child has
            // text alone and takes no taps.
            Carry(t.activeButton, "4.2.0");
            Text("Text", t.activeButton, 0, 0, 0, 0);
            t.inactiveButton = Obj("Inactive", transportButton);
            Text("Text", t.inactiveButton, 0, 0, 0, 0);
            zone.transportButton = transportButton;

            var coins = Obj("Coins Button", menu, 4, -3.5f);
            Anim(coins);
            var cc = coins.AddComponent<ButtonControllerCoins>();
            cc.activeButton = Sprite("Active", coins, 0, 0, 0, "Hexagon Blue");
            cc.inactiveButton = Sprite("Inactive", coins, 0, 0, 0, "Hexagon Gray");
            // Both coin sprites start switched off.
            cc.activeButton.SetActive(false);
            cc.inactiveButton.SetActive(false);

            var gallery = Obj("Wallpapers", menu, 0, -2, -1);
            // The controller sits at the scene root and holds the five tiles of the gallery, at x
            // -5, -2.5, 0, 2.5 and 5.
            Obj("Wallpaper Controller").AddComponent<WallpaperController>().targets = Enumerable.Range(1, 5).Select(i =>
            {
                var tile = Obj("Wallpaper " + i, gallery, -5 + (i - 1) * 2.5f, 0, 0);
                // The mesh and the collider share a size of 0.5 by 0.5 by 0.1. A scale of (1, 0.5,
                // 0.25) makes each tile 0.5 wide and 0.25 high.
                tile.AddComponent<MeshRenderer>().meshSize = new Vector3(0.5f, 0.5f, 0.1f);
                tile.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.1f);
                tile.transform.localScale = new Vector3(4, 2, 1) * 0.25f;
                return tile;
            }).ToArray();

            Button("Button 4.1.7", menu, -4, -4, "4.1.7");
            Button("Button 4.0.1", menu, 0, -4.5f, "1.0.1");

            // Made at the scene root, outside every panel, at z -3 and switched off.
            cameraIcon = Sprite("Camera Icon", null, 0, 0, -3, "Crosshair");
            cameraIcon.SetActive(false);

            transport = Panel<MenuControllerTransport>("Transport", 0, 0);
            var movie = Obj("Movie", transport);
            movie.tag = "Movie";
            movie.AddComponent<MeshRenderer>();
            Anim(movie);
            // The movie object is tagged Movie and given the transport.mp4 path, and the panel
            // holds it as its movie texture.
            movie.AddComponent<MoviePlayer>().Path = "transport.mp4";
            transport.GetComponent<MenuControllerTransport>().movieTexture = movie;
            return menu;
        }

        static GameObject Quiz(out GameObject questionsMenu, out GameObject question)
        {
            // The inner panels come first, so that their Start hides them at load, before the quiz panel's.
            questionsMenu = Obj("Questions Menu");
            questionsMenu.AddComponent<MenuControllerQuestionsMenu>();
            for (int q = 1; q <= 6; q++)
            {
                // Three per row: x is -3, 0 or 3, and y is 1.5 for questions 1 to 3 and -1 for
                // questions 4 to 6.
                var root = Obj("Question Button " + q, questionsMenu, -3 + ((q - 1) % 3) * 3, 1.5f - ((q - 1) / 3) * 2.5f);
                var b = root.AddComponent<ButtonControllerQuestion>();
                b.index = q;
                b.showDelay = q * 0.05f;
                b.buttonObject = Sprite("Button", root, 0, 0, 0, "button_up", true);
                Carry(b.buttonObject, "5.0.2." + q);
                b.textObject = Obj("Text", root, 0, 0, -0.1f);
                b.textObject.AddComponent<MeshRenderer>();
                b.textObject.AddComponent<tk2dTextMesh>();
                b.textObject.AddComponent<ButtonText_Dynamic>().key = "5.0.2.Q" + q;
                // The correct mark sits up and to the right of the button at z -0.2; the locked
                // mark covers its centre.
                b.correctObject = Sprite("Correct", root, 0.8f, 0.5f, -0.2f, "Hexagon Blue");
                b.lockedObject = Sprite("Locked", root, 0, 0, -0.2f, "Hexagon Gray");
            }
            // A lambda may not capture an out parameter, so the panel is first copied to a local
            // for the page builder below.
            var questionPanel = question = Panel<MenuControllerQuestion>("Question", 0, 0);
            question.GetComponent<MenuControllerQuestion>().questions = Enumerable.Range(1, 6).Select(q =>
            {
                var page = Obj("Question " + q, questionPanel);
                KeyText("Text", page, 0, 2, "5.0.2.Q" + q);
                // The answers sit at x -2 and 2. For question 3, the A button carries 5.0.3.3.A
                // and shows the key 5.0.3.Q3.A.
                Button("Button 5.0.3." + q + ".A", page, -2, 0, "5.0.3.Q" + q + ".A");
                Button("Button 5.0.3." + q + ".B", page, 2, 0, "5.0.3.Q" + q + ".B");
                Button("Button 5.0.7", page, 0, -2, "1.0.1");
                return page;
            }).ToArray();
            var quiz = Panel<MenuController>("Upgrade Quiz", 0, 0);
            KeyText("Title", quiz, 0, 4, "5.0.1");
            Button("Button 5.0.1", quiz, 0, -4.5f, "1.0.1");
            // Both inner panels are moved under the quiz only now that it exists.
            questionsMenu.transform.parent = quiz.transform;
            question.transform.parent = quiz.transform;
            return quiz;
        }

        static GameObject CloseUpUltralinks()
        {
            var menu = Panel<MenuControllerCloseUpUltralinks>("CloseUp Ultralinks", 0, 0);
            var c = menu.GetComponent<MenuControllerCloseUpUltralinks>();
            c.textHeadline = Text("Headline", menu, 0, 3, 0, 0);
            c.textSub = Text("Sub", menu, 0, 2.4f, 0, 0);
            c.textDescription = Text("Description", menu, 0, -2, 0, 0);
            c.ultralinkCounter = Text("Counter", menu, 0, -3, 0, 0);
            // Sixteen close-up objects, all at the panel's origin.
            c.objects = Enumerable.Range(1, 16).Select(i =>
            {
                var o = Obj("Object " + i, menu, 0, 0, 0);
                o.AddComponent<MeshRenderer>();
                Anim(o);
                o.AddComponent<CloseUpObjectController>();
                return o;
            }).ToArray();
            Button("Button 4.1.2", menu, 0, -4.5f, "1.0.1");
            return menu;
        }

        static GameObject CloseUpBadges()
        {
            var menu = Panel<MenuControllerCloseUpBadges>("CloseUp Badges", 0, 0);
            var c = menu.GetComponent<MenuControllerCloseUpBadges>();
            c.textHeadline = Text("Headline", menu, 0, 3, 0, 0);
            c.textDescription = Text("Description", menu, 0, -2, 0, 0);
            c.badgeObject = Sprite("Badge", menu, 0, 0.5f, 0, "Badge_LEVEL_NONE");
            c.badgeObject.AddComponent<CloseUpBadgeController>();
            // The layout adjuster gets the headline object and a portugalYAdjust of 2.6.
            var layout = menu.AddComponent<LanguageLayoutAdjust>();
            layout.headlineObject = c.textHeadline;
            layout.portugalYAdjust = 2.6f;
            Button("Button 4.1.6", menu, 0, -4.5f, "1.0.1");
            return menu;
        }

        static GameObject AgeGate()
        {
            var gate = Panel<MenuControllerAgeGate>("Age Gate", 0, 0);
            KeyText("Prompt", gate, 0, 4, "2.2.4");
            var validation = Obj("Validation", gate);
            var v = validation.AddComponent<AgeGateValidation>();
            v.randomNumbersObject = Text("Numbers", validation, 0, 3, 0, 0);
            v.inputFieldObject = Text("Input", validation, 0, 2, 0, 0);
            string[] keys = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "Backspace", "0" };
            for (int i = 0; i < keys.Length; i++)
            {
                // Three keys per row: x is -1.5, 0 or 1.5, and the rows step down 1.3 from y 0.8.
                // Backspace (i = 9) lands at (-1.5, -3.1) and 0 at (0, -3.1).
                var k = Sprite("Key " + keys[i], gate, -1.5f + (i % 3) * 1.5f, 0.8f - (i / 3) * 1.3f, -2, "button_up");
                var s = k.AddComponent<ButtonNumbersScript>();
                s.buttonCode = keys[i];
                // Every key holds the validation object and its own code string.
                s.ageGate = validation;
                s.buttonDownSound = Clip("KeyDown", 0.1f);
            }
            Button("Button 2.2.4", gate, 4, -4.5f, "1.0.1");
            return gate;
        }
    }
}
