/*
 * Looks up localized text by key at start and shows all of it at once on the attached text mesh.
 */
using UnityEngine;

public class TextBlock : MonoBehaviour {

    private tk2dTextMesh textMesh;
    public string key;

    string textToPrint;
    private int textLength;

    // Use this for initialization
    void Start () {
        
        textMesh = GetComponent<tk2dTextMesh>();
        textToPrint = Language.Get(key);
        // maxChars is set one above the text length, so the whole string fits.
        textLength = textToPrint.Length + 1;

        textMesh.maxChars = textLength;
        textMesh.text = textToPrint;
        textMesh.Commit();

	}
}
