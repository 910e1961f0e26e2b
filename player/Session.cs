/*
 * Turns command-line options into engine and platform settings, registers the prefabs and scenes,
 * loads the first scene and steps it once. After that, each text line from Program's loop goes
 * through Execute. Execute splits the line into words, turns the command into simulated input or
 * engine calls, and then steps the engine so the game can react. Helpers find objects by name or
 * path, turn positions into screen points through the camera that draws them, and search for
 * sensor readings that aim the view. Screen describes the active objects as text lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace GamePlayer
{
    /// <summary>
    /// One run of the player: its settings, the registered scenes and prefabs, and the commands that
    /// a player of the game gives (see README).
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Prefabs are registered before the scenes that use them, and the first scene is loaded
        /// and stepped once so it is built before the first command arrives.
        /// </summary>
        public Session(params string[] args)
        {
            var opt = new Dictionary<string, string>();
            // "--seed 5 --gyro --scene Game" gives seed=5, gyro=true and scene=Game. A flag
            // followed by another flag, or by nothing, takes "true". A repeated flag overwrites
            // the earlier value, and words that follow no flag are ignored.
            for (int i = 0; i < args.Length; i++)
                if (args[i].StartsWith("--"))
                    opt[args[i].Substring(2)] = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : "true";
            // Returns the default d when the option was not given.
            string Opt(string k, string d) { string v; return opt.TryGetValue(k, out v) ? v : d; }

            Engine.Reset();
            string root = FindRoot();
            Application.dataPath = Path.Combine(root, "Assets");
            // The save folder defaults to "save" beside Assets and is made absolute, so a relative
            // --save path is taken from the working directory.
            Application.persistentDataPath = Path.GetFullPath(Opt("save", Path.Combine(root, "save")));
            string platform = Opt("platform", "Editor");
            // "Editor" maps to WindowsEditor. Any other value must match a RuntimePlatform member
            // name exactly, because this Enum.Parse is case-sensitive and throws otherwise. The
            // language parse passes true, so it ignores case.
            Application.platform = platform == "Editor" ? RuntimePlatform.WindowsEditor : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform);
            Language.Current = (LanguageCode)Enum.Parse(typeof(LanguageCode), Opt("language", "EN"), true);
            // A fixed default seed of 1 makes runs repeat. A seed that is not a whole number makes
            // int.Parse throw.
            UnityEngine.Random.seed = int.Parse(Opt("seed", "1"));
            // These sensor flags test only whether the option is present, so "--gyro false" still
            // turns the gyroscope on.
            SystemInfo.supportsGyroscope = opt.ContainsKey("gyro");
            SystemInfo.supportsAccelerometer = opt.ContainsKey("accelerometer");
            // With --webcam there is one device named Back Camera; without it there are none.
            WebCamTexture.devices = opt.ContainsKey("webcam") ? new[] { new WebCamDevice { name = "Back Camera" } } : new WebCamDevice[0];

            Prefabs.Register();
            Engine.RegisterScene("Main Menu", MainMenuScene.Build);
            Engine.RegisterScene("Loading", OtherScenes.Loading);
            Engine.RegisterScene("Game", GameScene.Build);
            // The two movie scenes share MovieTest and differ only in the file name handed to it.
            Engine.RegisterScene("MoviePlayer_2D", () => OtherScenes.MovieTest("movie_2d.mp4"));
            Engine.RegisterScene("MoviePlayer_3D", () => OtherScenes.MovieTest("movie_3d.mp4"));
            // --scene chooses the first scene, Main Menu by default, and one Step runs before any
            // command.
            Engine.LoadScene(Opt("scene", "Main Menu"));
            Engine.Step();
        }

        /// <summary>
        /// Walks up from the working directory, then from the program's own directory, and returns
        /// the first folder that contains Assets/Resources. It throws when neither walk finds one.
        /// </summary>
        static string FindRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return d.FullName;
            throw new DirectoryNotFoundException("Assets/Resources not found above the current folder");
        }

        /// <summary>
        /// Set only by the quit command; Program's read loop stops when it becomes true.
        /// </summary>
        public bool Quit { get; private set; }

        /// <summary>
        /// Uses the invariant culture, so "0.5" parses the same on every machine. Text that is not
        /// a number throws, and Program prints the message.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>Runs one command line; input commands let one frame (a tap two) run after them.</summary>
        public void Execute(string line)
        {
            // A quoted run counts as one word without its quotes, so send "Main Camera" Reset
            // gives the three words send, Main Camera and Reset.
            var a = System.Text.RegularExpressions.Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
            // Blank lines and lines starting with # do nothing and do not step the engine.
            if (a.Length == 0 || a[0].StartsWith("#")) return;
            int frames = 1;
            switch (a[0])
            {
                case "press":
                    // Picks the first active button whose argument equals the code, whose collider
                    // is enabled and whose position lies inside its camera's view. That way a
                    // press only reaches what a player could actually touch.
                    var button = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<SceneButton>())
                        .FirstOrDefault(b => b && b.argument == a[1] && b.collider.enabled && InView(b.gameObject, b.transform.position));
                    if (button == null)
                    {
                        Engine.Output("press " + a[1] + ": no button with that code is shown and switched on");
                        return;
                    }
                    // Clicks at the button's position projected through the camera that draws it,
                    // which is the same camera SceneButton.Hit casts its ray from.
                    Click(SceneButton.CameraOf(button.gameObject).WorldToScreenPoint(button.transform.position));
                    frames = 2;
                    break;
                case "send":
                    // The fourth word is optional and becomes the argument, or null when it is
                    // missing. Find throws when no object matches the name.
                    Find(a[1]).SendMessage(a[2], a.Length > 3 ? a[3] : null);
                    break;
                case "tap":
                    var target = Find(a[1]);
                    // Any object can be tapped, not only buttons. The screen point comes from its
                    // position through its own camera.
                    Click(SceneButton.CameraOf(target).WorldToScreenPoint(target.transform.position));
                    frames = 2;
                    break;
                case "click":
                    // Raw screen coordinates in pixels, with z set to 0.
                    Click(new Vector3(F(a[1]), F(a[2]), 0));
                    frames = 2;
                    break;
                case "look":
                    // A drag DX to the right and DY down the screen: the game's mouse look turns the view left and up
                    // with it; on a phone the device turns the same way, DX degrees about the vertical, DY about its side.
                    if (Application.isEditor)
                    {
                        // Mouse Y gets DY negated, so "look 10 5" sets Mouse X to 10 and Mouse Y
                        // to -5.
                        Input.SetAxis("Mouse X", F(a[1]));
                        Input.SetAxis("Mouse Y", -F(a[2]));
                    }
                    else if (SystemInfo.supportsGyroscope)
                        Input.gyro.attitude = Quaternion.Inverse(sGyroToView) * Quaternion.AngleAxis(-F(a[1]), Vector3.up) * sGyroToView
                            * Input.gyro.attitude * sFlipZ * Quaternion.AngleAxis(-F(a[2]), Vector3.right) * Quaternion.Inverse(sFlipZ);
                    else Input.SetTilt(Quaternion.AngleAxis(-F(a[2]), Vector3.right) * Input.acceleration);
                    break;
                case "aim":
                    // The aim rotation points from the main camera's position to the named
                    // object's position.
                    var view = Camera.main.transform;
                    var look = Quaternion.LookRotation(Find(a[1]).transform.position - view.position);
                    var sensors = view.GetComponent<FPV_GyroAccelScript>();
                    // Without the sensor script, or in the Editor, the camera is turned directly.
                    // Otherwise the simulated device is moved until the script turns the camera
                    // that way.
                    if (Application.isEditor || sensors == null) view.rotation = look;
                    else AimDevice(sensors, look);
                    break;
                case "hold": Input.Press(a[1]); break;
                case "release": Input.Release(a[1]); break;
                case "key": Input.Tap(a[1]); break;
                // A shake always uses the same fixed vector (4, 4, 0).
                case "shake": Input.Shake(new Vector3(4, 4, 0)); break;
                case "tilt": Input.SetTilt(new Vector3(F(a[1]), F(a[2]), F(a[3]))); break;
                // The four numbers are the quaternion's x, y, z and w, in that order.
                case "gyro": Input.gyro.attitude = new Quaternion(F(a[1]), F(a[2]), F(a[3]), F(a[4])); break;
                case "app":
                    // Any word other than "pause" resumes the application.
                    Engine.ApplicationPause(a[1] == "pause");
                    break;
                case "wait":
                    // Runs for the given number of seconds, and sets frames to 0 so no further
                    // step is added after the wait.
                    Engine.Run(F(a[1]));
                    frames = 0;
                    break;
                case "screen":
                    // Printing does not step the engine, so taking a look does not move game time
                    // forward.
                    Engine.Output(Screen());
                    frames = 0;
                    break;
                case "quit":
                    // Saves the preferences and returns before the step loop, so quitting never
                    // runs a frame.
                    PlayerPrefs.Save();
                    Quit = true;
                    return;
                default:
                    // An unknown command prints a message and returns without stepping.
                    Engine.Output("unknown command: " + a[0]);
                    return;
            }
            for (int i = 0; i < frames; i++) Engine.Step();
        }

        // How FPV_GyroAccelScript turns the gyroscope's attitude into the view: sGyroToView * attitude * sFlipZ.
        static readonly Quaternion sGyroToView = new Quaternion(0.5f, 0.5f, -0.5f, 0.5f), sFlipZ = new Quaternion(0, 0, 1, 0);

        /// <summary>
        /// Holds the device so that the game's sensor script looks along the rotation: the gyroscope's attitude, or
        /// without a gyroscope the tilt (which sets only the pitch), corrected for the script's pitch bend.
        /// </summary>
        static void AimDevice(FPV_GyroAccelScript sensors, Quaternion look)
        {
            // Runs twenty rounds of setting the sensor, reading back what the script makes of it,
            // and correcting by the difference. For tilt, if the target pitch is 30 and the script
            // reads 25, the next round tilts to 35.
            var view = look;
            float pitch = Pitch(look);
            for (int i = 0; i < 20; i++)
            {
                if (SystemInfo.supportsGyroscope)
                {
                    // Inverts the script's chain (yaw offset, then sGyroToView, then attitude,
                    // then sFlipZ) so that the attitude gives the current guess for the view.
                    Input.gyro.attitude = Quaternion.Inverse(Quaternion.AngleAxis(sensors.yawOffset, Vector3.up) * sGyroToView) * view * Quaternion.Inverse(sFlipZ);
                    // If the script's reading already equals look, the correction is the identity
                    // and the view stays as it is. Normalising keeps the products from drifting
                    // away from unit length.
                    view = Unit(view * Quaternion.Inverse(sensors.ReadGyroscopeRotation()) * look);
                }
                else
                {
                    // The tilt is the down vector turned by the pitch about the x axis. The yaw
                    // cannot be set this way.
                    Input.SetTilt(Quaternion.AngleAxis(pitch, Vector3.right) * Vector3.down);
                    pitch += Pitch(look) - Pitch(sensors.ReadAccelerometerRotation());
                }
            }
        }

        /// <summary>
        /// Divides each component by the quaternion's length, which comes from the square root of
        /// its dot product with itself.
        /// </summary>
        static Quaternion Unit(Quaternion q) { float m = (float)Math.Sqrt(Quaternion.Dot(q, q)); return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m); }

        /// <summary>
        /// Gives the angle of the forward vector below the horizontal. A forward vector with y =
        /// 0.5 looks up 30 degrees and gives -30. The clamp keeps Asin inside its domain when
        /// rounding pushes y past ±1.
        /// </summary>
        static float Pitch(Quaternion q) { return -(float)Math.Asin(Mathf.Clamp((q * Vector3.forward).y, -1, 1)) * Mathf.Rad2Deg; }

        /// <summary>A touch on a phone, a mouse click in the Editor.</summary>
        static void Click(Vector3 point)
        {
            // In the Editor the click is a mouse tap at the point; on a device it becomes a touch.
            if (Application.isEditor)
            {
                Input.mousePosition = point;
                Input.Tap("mouse0");
            }
            else Input.AddTouch(point);
        }

        /// <summary>Whether the point of the object lies inside the viewport of the camera that draws it.</summary>
        static bool InView(GameObject g, Vector3 point)
        {
            var cam = SceneButton.CameraOf(g);
            // With no camera to draw the object, it is never in view.
            if (cam == null) return false;
            var p = cam.WorldToScreenPoint(point);
            // z > 0 means the point is in front of the camera, and points on the screen's edges
            // count as inside.
            return p.z > 0 && p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height;
        }

        /// <summary>
        /// Only pure opaque white prints nothing. A half-transparent white such as (1, 1, 1, 0.5)
        /// still prints a colour.
        /// </summary>
        static string Tint(Color c) { return c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? "" : " colour " + c; }

        static GameObject Find(string name)
        {
            // A name is first matched against active objects. Failing that, the full path is
            // tried, such as "HUD/Score", and this path match does not check whether the object is
            // active.
            var go = Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy)
                     ?? Engine.Objects.FirstOrDefault(g => PathOf(g) == name);
            if (go == null) throw new ArgumentException("no active object named " + name);
            return go;
        }

        static string PathOf(GameObject g)
        {
            // Joins the names from the root down with "/", for example "HUD/Score/Text".
            return g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;
        }

        /// <summary>
        /// What the screen would show: the objects inside the view of the camera that draws them, with their sprites,
        /// texts, colours that are not white, textures and particles; animations, sounds and lights.
        /// </summary>
        public string Screen()
        {
            // The header line reads like "== Game at 3.50 s", with time at two decimals in the
            // invariant culture.
            var lines = new List<string> { "== " + Application.loadedLevelName + " at " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s" };
            var main = Camera.main;
            if (main) lines.Add("view: forward " + main.transform.forward + " angles " + main.transform.eulerAngles);
            // Each drawn GUI texture is listed with the single current GUI.color alpha.
            foreach (var tex in GUI.drawn) lines.Add("overlay: " + tex.name + " alpha " + GUI.color.a.ToString("F2", CultureInfo.InvariantCulture));
            foreach (var g in Engine.Objects.Where(g => g.activeInHierarchy))
            {
                var parts = new List<string>();
                var r = g.GetComponent<Renderer>();
                var sprite = g.GetComponent<tk2dBaseSprite>();
                var text = g.GetComponent<tk2dTextMesh>();
                var mesh = g.GetComponent<TextMesh>();
                var particles = g.GetComponent<ParticleSystem>();
                // A line is in view where one of its points is.
                bool inView = InView(g, g.transform.position) || r is LineRenderer && ((LineRenderer)r).positions.Any(p => InView(g, p));
                // inView only checks the position, while visible also requires an enabled
                // renderer. Sprites, tk2d texts, lines and plain meshes need visible, but
                // particles, Target positions and animations need only inView.
                bool visible = r != null && r.enabled && inView;
                if (visible && sprite != null) parts.Add("sprite " + sprite.CurrentSpriteName + Tint(sprite.color));
                if (visible && text != null && text.Shown != "") parts.Add("text \"" + text.Shown + "\"" + Tint(text.color));
                // A TextMesh counts when it has no renderer at all or an enabled one.
                if (inView && (r == null || r.enabled) && mesh != null && !string.IsNullOrEmpty(mesh.text)) parts.Add("text \"" + mesh.text + "\"" + Tint(mesh.color));
                if (visible && r is LineRenderer) parts.Add("line of " + ((LineRenderer)r).positions.Length);
                // A visible renderer that is none of the kinds above is reported as a mesh. An
                // unnamed texture shows only its size, for example "mesh, texture 256x256".
                if (visible && sprite == null && text == null && mesh == null && !(r is LineRenderer))
                {
                    var tex = r.material.mainTexture;
                    parts.Add("mesh" + (tex != null ? ", texture " + (string.IsNullOrEmpty(tex.name) ? "" : tex.name + " ") + tex.width + "x" + tex.height : "") + Tint(r.material.color));
                }
                if (inView && particles != null && particles.isPlaying) parts.Add("particles");
                // Objects with a Target component have their position put first in their list.
                if (inView && g.GetComponent<Target>() != null) parts.Insert(0, "at " + g.transform.position);
                var light = g.GetComponent<Light>();
                // Lights, sounds, movies and camera feeds are reported whether or not the object
                // is in view.
                if (light != null && light.enabled) parts.Add("light");
                var anim = g.GetComponent<Animation>();
                if (inView && anim != null && anim.enabled) parts.AddRange(anim.Playing.Select(p => "playing " + p));
                var audio = g.GetComponent<AudioSource>();
                // A last one-shot that differs from the clip is named in preference to the clip,
                // and "?" is shown when there is neither.
                if (audio != null && audio.isPlaying) parts.Add("sound " + (audio.lastOneShot != null && audio.lastOneShot != audio.clip ? audio.lastOneShot.name : audio.clip != null ? audio.clip.name : "?"));
                var movie = g.GetComponent<MoviePlayer>();
                if (movie != null && movie.IsPlaying) parts.Add("movie " + movie.Path);
                var web = g.GetComponent<GUITexture>();
                if (web != null && web.texture is WebCamTexture && ((WebCamTexture)web.texture).isPlaying) parts.Add("camera feed");
                // Objects with nothing to report are left out of the listing.
                if (parts.Count > 0) lines.Add(PathOf(g) + ": " + string.Join(", ", parts));
            }
            return string.Join("\n", lines);
        }
    }
}
