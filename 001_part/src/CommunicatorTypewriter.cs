/*
 * Localizes a key and reveals it in a tk2d text mesh one character per physics step.
 */
using UnityEngine;
using System.Collections;

public class CommunicatorTypewriter : MonoBehaviour {
	private tk2dTextMesh textMesh;
	private int textLength;
	private string textToPrint = string.Empty;
	
	void Awake () {
		textMesh = GetComponent<tk2dTextMesh>();
	}
	
	IEnumerator ShowButton(string key) {
		textToPrint = Language.Get(key);
		// Plus one so the last step shows the full text.
		textLength = textToPrint.Length + 1;
		textMesh.maxChars = textLength;
		for(int i = 0; i < textLength; i++) {
			textMesh.text = textToPrint.Substring(0, i);
			textMesh.Commit();
			yield return new WaitForFixedUpdate();
		}
	}
}
