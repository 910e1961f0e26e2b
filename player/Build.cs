/*
 * Builds scene content in code. Every helper makes a GameObject through Obj, parents and places
 * it, adds the components its role needs and returns it, so callers can chain further setup.
 * Sprite and Text both attach the shared animation states through Anim. Button combines Sprite,
 * Carry and a dynamic text child under a ButtonController, and Communicator wires portraits, voice
 * clips and typed text to its CSV table. The only shared state is the read-only list of state
 * names and the two layer numbers.
 */
using System.Linq;
using UnityEngine;

namespace GamePlayer
{
    /// <summary>Small helpers the scene and prefab builders share.</summary>
    static class Build
    {
        /// <summary>
        /// The layer the targeting system looks at: GameScene builds its mask as 1 &lt;&lt; 8,
        /// which is 256.
        /// </summary>
        public const int TargetLayer = 8;
        /// <summary>The layer that only the Game scene's HUD camera draws.</summary>
        public const int HudLayer = 9;

        /// <summary>Puts the object and everything under it on the HUD layer.</summary>
        public static GameObject Overlay(GameObject go)
        {
            go.layer = HudLayer;
            // The recursion reaches every depth, because each child runs the same step on its own
            // children before Overlay returns the object it was given.
            foreach (Transform child in go.transform) Overlay(child.gameObject);
            return go;
        }

        /// <summary>
        /// Anim adds each of these nine states to every animated object with 0.3 as its second
        /// argument. Panel and ContainmentZone later refer to ShowMenu, HideMenu, ShowThumbnails
        /// and HideThumbnails by these exact names.
        /// </summary>
        static readonly string[] sStates =
        {
            "ShowButtonAnimation", "HideButtonAnimation", "CorrectAnimation", "ShowMovieAnimation", "HideMovieAnimation",
            "ShowMenu", "HideMenu", "ShowThumbnails", "HideThumbnails",
        };

        /// <summary>
        /// The position is set after parenting, so x, y and z are relative to the parent, or are
        /// world coordinates when there is no parent.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent.transform;
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        public static Animation Anim(GameObject go, params string[] looping)
        {
            var a = go.AddComponent<Animation>();
            foreach (var s in sStates) a.AddState(s, 0.3f);
            // Extra names become states added with 1 and the looping flag, such as the Idle state
            // of the main menu decor.
            foreach (var s in looping) a.AddState(s, 1f, true);
            // Only ShowButtonAnimation gets a scale, set to Vector3.one; the other states keep
            // their defaults.
            a["ShowButtonAnimation"].scale = Vector3.one;
            return a;
        }

        public static AudioClip Clip(string name, float length = 0.5f) { return new AudioClip(name, length); }

        public static AudioSource Audio(GameObject go, AudioClip clip = null)
        {
            var a = go.AddComponent<AudioSource>();
            a.clip = clip;
            return a;
        }

        public static GameObject Sprite(string name, GameObject parent, float x, float y, float z, string sprite, bool collider = false)
        {
            var go = Obj(name, parent, x, y, z);
            go.AddComponent<MeshRenderer>();
            var s = go.AddComponent<tk2dSprite>();
            // The sprite name is turned into an id once, here at build time.
            s.spriteId = s.GetSpriteIdByName(sprite);
            // Carry's taps land on this collider. Decorative sprites pass false and get no
            // collider.
            if (collider) go.AddComponent<BoxCollider>();
            Anim(go);
            return go;
        }

        /// <summary>A text mesh that types what it is sent ("Type").</summary>
        public static GameObject Text(string name, GameObject parent, float x, float y, float z = 0, float typePause = 0.005f)
        {
            var go = Obj(name, parent, x, y, z);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<tk2dTextMesh>();
            go.AddComponent<TypewriterReceiveString>().typePause = typePause;
            Anim(go);
            return go;
        }

        /// <summary>A text mesh that types the string of a language key on ShowText.</summary>
        public static GameObject KeyText(string name, GameObject parent, float x, float y, string key)
        {
            var go = Obj(name, parent, x, y, 0);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<tk2dTextMesh>();
            go.AddComponent<Typewriter>().key = key;
            return go;
        }

        /// <summary>A static text block showing a language key.</summary>
        public static GameObject Label(string name, GameObject parent, float x, float y, string key)
        {
            var go = Obj(name, parent, x, y, 0);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<tk2dTextMesh>();
            go.AddComponent<TextBlock>().key = key;
            return go;
        }

        /// <summary>Makes the object's collider a button: a tap on it sends ButtonPress(code) to the scene's menu, or the message to the target.</summary>
        public static SceneButton Carry(GameObject go, string code, GameObject target = null, string message = "ButtonPress")
        {
            var b = go.AddComponent<SceneButton>();
            b.argument = code;
            b.target = target;
            b.message = message;
            return b;
        }

        /// <summary>An animated menu button (ButtonController) with a dynamic text label; "Button CODE" carries CODE.</summary>
        public static GameObject Button(string name, GameObject parent, float x, float y, string key, float showDelay = 0)
        {
            var root = Obj(name, parent, x, y, 0);
            var button = Sprite("Button", root, 0, 0, 0, "button_up", true);
            // The code is the name without its "Button " prefix, so "Button 1.1.1" carries
            // "1.1.1". A name shorter than that prefix makes Substring throw.
            Carry(button, name.Substring("Button ".Length));
            // At z -0.1 the label is nearer than the sprite to a camera placed at negative z, such
            // as the menu camera at -10, so it draws over the sprite.
            var text = Obj("Text", root, 0, 0, -0.1f);
            text.AddComponent<MeshRenderer>();
            text.AddComponent<tk2dTextMesh>();
            text.AddComponent<ButtonText_Dynamic>().key = key;
            var c = root.AddComponent<ButtonController>();
            c.buttonObject = button;
            c.textObject = text;
            c.showDelay = showDelay;
            return root;
        }

        /// <summary>
        /// Resources.Load returns null when no text asset lies at the path, and that null is handed
        /// on to the table field.
        /// </summary>
        public static TextAsset Table(string path) { return Resources.Load<TextAsset>(path); }

        public static Camera Camera(string name, GameObject parent, float x, float y, float z, string tag = null)
        {
            var go = Obj(name, parent, x, y, z);
            if (tag != null) go.tag = tag;
            return go.AddComponent<Camera>();
        }

        /// <summary>
        /// A 4 by 4 texture with only its name set, used where a component needs a texture to hold.
        /// </summary>
        public static Texture2D Blank(string name) { return new Texture2D(4, 4) { name = name }; }

        /// <summary>The communicator: portrait, voice and typed text from its table.</summary>
        public static GameObject Communicator(GameObject parent, float z = 0)
        {
            // Placed 3.5 units above its parent's origin. GameScene passes the HUD camera with z
            // 8; the main menu passes no parent.
            var go = Obj("Communicator", parent, 0, 3.5f, z);
            var c = go.AddComponent<CommunicatorMenu>();
            Audio(go);
            Anim(go);
            c.csvFile = Table("Tables/CommunicatorTable");
            // Range(1, 39) yields 1 to 39, so the clips are Voice_M1 through Voice_M39, each 2
            // long.
            c.soundfileList = Enumerable.Range(1, 39).Select(i => Clip("Voice_M" + i, 2f)).ToArray();
            c.soundEffectPlayer = Obj("Beep", go);
            Audio(c.soundEffectPlayer, Clip("CommunicatorBeep", 0.3f));
            // Both portraits share one spot at x -3 and overlap there.
            c.maxPortrait = Sprite("Max Portrait", go, -3, 0, 0, "Crosshair");
            c.steelPortrait = Sprite("Steel Portrait", go, -3, 0, 0, "Ring");
            // The message gets a typePause of 0.01, twice the helper's default of 0.005.
            Text("Message", go, 0, 0, 0, 0.01f);
            var caption = Obj("Caption", go, 0, -0.6f, 0);
            caption.AddComponent<MeshRenderer>();
            caption.AddComponent<tk2dTextMesh>();
            caption.AddComponent<CommunicatorTypewriter>();
            return go;
        }
    }
}
