/*
 * Builds the objects of the scenes that have no file of their own: a loading screen with a camera,
 * a controller and the logo sprite handed to it, and a movie test that plays whatever movie path
 * its caller gives.
 */
using UnityEngine;
using static GamePlayer.Build;

namespace GamePlayer
{
    /// <summary>The "Loading" scene and the two movie test scenes.</summary>
    static class OtherScenes
    {
        public static void Loading()
        {
            Camera("Main Camera", null, 0, 0, -10, "MainCamera");
            var controller = Obj("Loading Scene Controller").AddComponent<LoadingSceneController>();
            controller.logo = Sprite("Logo", null, 0, 0, 0, "Hexagon Blue").GetComponent<tk2dSprite>();
        }

        public static void MovieTest(string path)
        {
            Camera("Main Camera", null, 0, 0, -10, "MainCamera");
            Obj("Movie Test").AddComponent<Test>();
            // The shot prefab has to be registered before this runs, which holds because the
            // Session constructor calls Prefabs.Register before it loads any scene.
            Obj("Turbo Blaster Demo").AddComponent<TurboBlasterDemo>().prefab = Engine.Prefab("Prefabs/TurboBlasterShot");
            var movie = Obj("Movie", null, 0, 0, 0);
            movie.tag = "Movie";
            movie.AddComponent<MeshRenderer>();
            movie.AddComponent<MoviePlayer>().Path = path;
        }
    }
}
