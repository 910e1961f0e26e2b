/*
 * Localizes the string for key on Awake, then reveals it one character per short wait and removes
 * it the same way.
 */
using UnityEngine;
using System.Collections;

public class ButtonText_Dynamic : MonoBehaviour {
	private tk2dTextMesh textMesh;
	public string key;
	private string textToPrint;
	private int textLength;
	private LanguageCode currentLanguage;
	
	void Awake() {
		textMesh = GetComponent<tk2dTextMesh>();
		textToPrint = Language.Get(key);
		// Plus one so the reveal loop's last step shows the whole text: "OK" gives prefixes "",
		// "O", "OK".
		textLength = textToPrint.Length + 1;
		textMesh.maxChars = textLength;
	}
	
	IEnumerator ShowText() {
		for(int i = 0; i < textLength; i++) {
			textMesh.text = textToPrint.Substring(0, i);
			textMesh.Commit();
			yield return new WaitForSeconds(0.01f * Time.deltaTime);
		}
	}
	
	IEnumerator HideText() {
		// Starts one character short of the full text and ends at the empty string.
		for(int i = (textLength - 2); i >= 0; i--) {
			textMesh.text = textToPrint.Substring(0, i);
			textMesh.Commit();
			yield return new WaitForSeconds(0.01f * Time.deltaTime);
		}
	}
}
