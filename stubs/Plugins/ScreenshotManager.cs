// Stand-in for the phone's photo library plug-in: Save writes a blank screen-sized PNG (there is no
// renderer) and SaveExisting copies the given file, both into a Library folder under persistentDataPath.
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
    public static string LibraryPath { get { return Path.Combine(Application.persistentDataPath, "Library"); } }

    public static IEnumerator Save(string fileName, string albumName, bool callback)
    {
        yield return new WaitForFixedUpdate();
        Directory.CreateDirectory(Path.Combine(LibraryPath, albumName));
        string file = Path.Combine(LibraryPath, albumName, fileName + "_" + Engine.frameCount + ".png");
        File.WriteAllBytes(file, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        Debug.Log("ScreenshotManager.Save: " + file);
    }

    public static IEnumerator SaveExisting(string filePath, bool callback)
    {
        yield return null;
        Directory.CreateDirectory(LibraryPath);
        File.Copy(filePath, Path.Combine(LibraryPath, Path.GetFileName(filePath)), true);
        Debug.Log("ScreenshotManager.SaveExisting: " + filePath);
    }
}
