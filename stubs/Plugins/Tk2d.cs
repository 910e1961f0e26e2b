// Stand-in for the 2D Toolkit plug-in: sprites (names and ids from this stand-in's own table),
// text meshes (the shown text is the committed text cut at maxChars) and the tk2d camera.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    static readonly List<string> sNames = new List<string>();

    static tk2dBaseSprite()
    {
        sNames.AddRange(new[] { "button_up", "button_down", "Hexagon Blue", "Hexagon Gray", "Crosshair", "Ring", "Arrow", "Damage" });
        for (int i = 0; i <= 10; i++) sNames.Add("NewPower" + i);
        for (int i = 0; i <= 4; i++) sNames.Add("OrangeBar" + i);
        foreach (var badge in new[] { "LEVEL", "ULTRALINK", "TIMECRUNCH", "RARE", "SPECIAL", "TRANSPORT" })
            foreach (var level in new[] { "NONE", "BRONZE", "SILVER", "GOLD", "DIAMOND", "PLATINUM" })
                sNames.Add("Badge_" + badge + "_" + level);
    }

    public int spriteId;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public string CurrentSpriteName { get { return spriteId >= 0 && spriteId < sNames.Count ? sNames[spriteId] : null; } }

    public int GetSpriteIdByName(string name)
    {
        int id = sNames.IndexOf(name);
        if (id < 0) Debug.LogError("tk2dBaseSprite: no sprite named " + name);
        return id;
    }
    public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public int maxChars = 16;
    public Color color = Color.white;
    string mCommitted = "";

    /// <summary>What the mesh shows: the committed text cut at maxChars.</summary>
    public string Shown { get { return mCommitted.Length > maxChars ? mCommitted.Substring(0, maxChars) : mCommitted; } }
    public void Commit() { mCommitted = text ?? ""; }
}

public class tk2dCamera : MonoBehaviour
{
    public static tk2dCamera Instance { get; private set; }
    void Awake() { Instance = this; }
}
