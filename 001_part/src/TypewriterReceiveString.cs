/*
 * Types any string passed to Type onto the attached text mesh, letter by letter, or all at once
 * when typePause is zero.
 */
using UnityEngine;
using System.Collections;

public class TypewriterReceiveString : MonoBehaviour {
	
	private	tk2dTextMesh		textMesh;

	string		textToPrint;
	int			textLength;
	
	public float	typePause = 0.005f;
	
	void 	Awake () {
		textMesh = GetComponent<tk2dTextMesh>();
	}
	
	IEnumerator Type (string textToPrint) {

		textLength = textToPrint.Length + 1;
		textMesh.maxChars = textLength;

		// A zero pause writes the whole text in one commit instead of looping with zero-length
		// waits.
		if(typePause == 0.0) {
			textMesh.text = textToPrint;
			textMesh.Commit();
		} else {
			for (int i = 0 ; i < textLength ; i++) {
				textMesh.text = textToPrint.Substring(0, i);
				textMesh.Commit();
				yield return new WaitForSeconds(typePause);
			}
		}
	}
}
