using UnityEngine;

/// <summary>
/// Collects debug lines in a static buffer and shows them on this object's TextMesh, but only when
/// running in the editor.
/// </summary>
public class DebugConsole : MonoBehaviour
{
    TextMesh mTextMesh;

    public static string Buffer { get; private set; }

    void Start()
    {
        mTextMesh = GetComponent<TextMesh>();
    }

    void Update()
    {
        if (Application.isEditor)
        {
            mTextMesh.text = Buffer;
        }
        // Clearing each frame means only lines written since the last frame are shown, and the
        // buffer does not grow where nothing shows it.
        Buffer = string.Empty;
    }

    public static void Write(string line)
    {
        // A null buffer (before the first Update) falls to the append branch, which treats null as
        // empty.
        if (Buffer == string.Empty)
        {
            Buffer = line + "\n";
        }
        else
        {
            Buffer += line + "\n";
        }
    }
}
