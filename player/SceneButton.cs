using System.Linq;
using UnityEngine;

namespace GamePlayer
{
    /// <summary>
    /// The scene's button (the 2D toolkit button that the game's files do not hold): a touch or click on the
    /// screen that hits its enabled collider, with nothing closer that its camera draws, sends its message to
    /// its target. With no target, the message goes to the scene's MenuMCP or GameMenuMCP.
    /// </summary>
    public class SceneButton : MonoBehaviour
    {
        public GameObject target;
        public string message;
        public string argument;
        /// <summary>Sent when the finger or mouse button that pressed it comes up.</summary>
        public string releaseMessage;
        bool mDown;

        /// <summary>The camera that draws an object: its nearest camera above it, else the main camera or another that draws its layer.</summary>
        public static Camera CameraOf(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.GetComponent<Camera>()) return t.GetComponent<Camera>();
            return new[] { Camera.main }.Concat(Engine.Objects.Select(g => g.GetComponent<Camera>()))
                .FirstOrDefault(c => c && c.enabled && c.gameObject.activeInHierarchy && (c.cullingMask & (1 << go.layer)) != 0);
        }

        GameObject Target
        {
            get
            {
                return target ?? Engine.Objects.FirstOrDefault(g => g.GetComponent<MenuMCP>() || g.GetComponent<GameMenuMCP>());
            }
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0) && Hit())
            {
                mDown = true;
                Target.SendMessage(message, argument);
            }
            else if (mDown && !Input.GetMouseButton(0))
            {
                mDown = false;
                if (releaseMessage != null) Target.SendMessage(releaseMessage);
            }
        }

        bool Hit()
        {
            // No finger reaches a point off the screen.
            var point = Input.mousePosition;
            if (point.x < 0 || point.y < 0 || point.x > Screen.width || point.y > Screen.height) return false;
            var view = CameraOf(gameObject);
            var ray = view.ScreenPointToRay(point);
            RaycastHit hit, nearer;
            // Only what the same camera draws can lie over the button: its camera draws over the world's.
            return collider.enabled && collider.Raycast(ray, out hit, 1e8f) && !Engine.Objects.Any(g => g != gameObject && g.activeInHierarchy
                && g.collider && g.collider.enabled && CameraOf(g) == view && g.collider.Raycast(ray, out nearer, hit.distance - 0.01f));
        }
    }
}
