/*
 * Loads localized text by key on Awake; ShowText, once started as a coroutine, reveals it on the
 * attached text mesh one character per pause.
 */
using UnityEngine;
using System.Collections;

public class Typewriter : MonoBehaviour
{
    private tk2dTextMesh textMesh;
    public string key;

    string textToPrint;
    private int textLength;
    public float typePause = 0.005f;

    void Awake()
    {
        textMesh = GetComponent<tk2dTextMesh>();
        textToPrint = Language.Get(key);
        textLength = textToPrint.Length + 1;

        textMesh.maxChars = textLength;
    }

    IEnumerator ShowText()
    {
        // Runs textLength times, so i goes from 0 (empty) up to the full length: a 3-letter word
        // shows 0, 1, 2, then 3 characters.
        for (int i = 0; i < textLength; i++)
        {
            textMesh.text = textToPrint.Substring(0, i);
            textMesh.Commit();
            yield return new WaitForSeconds(typePause);
        }
    }
}
