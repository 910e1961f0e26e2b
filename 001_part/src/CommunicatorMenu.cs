/*
 * Loads a CSV into a grid whose column 0 holds a language key, column 1 a clip name and column 2
 * the speaker. ShowMenu broadcasts "Type" with empty text, picks a portrait and plays the show
 * animation and sound effect. It then plays the row's voice clip only on the first show, and
 * broadcasts the localized text. HideMenu fades the audio and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Linq;

public class CommunicatorMenu : MonoBehaviour {
	public string showAnimation = string.Empty;
	public string hideAnimation = string.Empty;
	public TextAsset csvFile;
	public AudioClip[] soundfileList;
	public GameObject soundEffectPlayer;
	public GameObject maxPortrait;
	public GameObject steelPortrait;
	public float soundVolume = 1f;
	
	/// <summary>
	/// Indexed [column, row], with one spare column and row beyond the CSV's size.
	/// </summary>
	private string[,] messageGrid;
	private int[] testArray = new int[40];
	private bool playSound;
	private int index;
	
	void Awake () {
		messageGrid = SplitCsvGrid(csvFile.text);
	}
	
	void Start () {
		if(Time.realtimeSinceStartup < 10f) {
			index = 0;
		} else {
			// Random.value times 10 minus 0.49 lies in -0.49 to 9.51 and rounds to 0..10, giving
			// rows 28 to 38. Within ten seconds of startup, row 0 is used instead.
			index = Mathf.RoundToInt(Random.value * 10f - 0.49f) + 28;
		}
		playSound = true;
		gameObject.SetActive(false);
	}
	
	IEnumerator ShowMenu() {
		if(soundEffectPlayer && maxPortrait && steelPortrait) {
			gameObject.BroadcastMessage("Type", string.Empty, SendMessageOptions.DontRequireReceiver);
	    	if(messageGrid[2, index] == "Max") {
				maxPortrait.renderer.enabled = true;
				steelPortrait.renderer.enabled = false;
			} else {
				maxPortrait.renderer.enabled = false;
				steelPortrait.renderer.enabled = true;
			}
			if(showAnimation != string.Empty) {
				animation.Play(showAnimation);
			}
			soundEffectPlayer.audio.Play();
			yield return new WaitForSeconds(0.4f);
			if(playSound) {
	    		string soundToPlay = messageGrid[1, index];
	    		// Every matching clip is played on the same source, so with duplicate names the
	    		// last match is heard.
	    		for(int s = 0; s < soundfileList.Length; s++) {
					if (soundfileList[s].name == soundToPlay) {
						audio.volume = soundVolume;
						audio.clip = soundfileList[s];
						audio.Play();
					}
				}
				playSound = false;
			}
			yield return new WaitForSeconds(0.2f);
			string textToPrint = Language.Get(messageGrid[0, index]);
			gameObject.BroadcastMessage("Type", textToPrint, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Shows the row whose first column is the given key, the way ShowMenu() shows its row.
	/// </summary>
	IEnumerator ShowMenu(string key) {
		// GetUpperBound(1) equals the line count, so every CSV line is searched. With no match,
		// index keeps its previous row.
		for(int y = 0; y < messageGrid.GetUpperBound(1); y++) {
			if(messageGrid[0, y] == key) {
				index = y;
				break;
			}
		}
		// Has no yield, so the search runs when this is called, before the returned enumerator
		// starts.
		return ShowMenu();
	}
	
	IEnumerator HideMenu() {
		if(hideAnimation != string.Empty) {
			animation.Play(hideAnimation);
		}
		float fadeLength = 1f;
    	// Volume falls from soundVolume to zero over about one second, one frame per yield.
    	while(fadeLength > 0) {
    		fadeLength -= 1 * Time.deltaTime;
    		audio.volume = fadeLength * soundVolume;
    		yield return fadeLength;
    	}
    	gameObject.SetActive(false);
	}
	
	void DebugOutputGrid(string[,] grid)
	{
	    string textOutput = "";
	    for (int y = 0; y < grid.GetUpperBound(1); y++) {
	        for (int x = 0; x < grid.GetUpperBound(0); x++) {
	            textOutput += grid[x,y];
	            textOutput += "|";
	        }
	        textOutput += "\n";
	    }
	    Debug.Log(textOutput);
	}
	
	string[,] SplitCsvGrid(string csvText)
	{
	    // Splits on the newline only; a trailing carriage return is left for the field regex to
	    // skip.
	    string[] lines = csvText.Split("\n"[0]);
	
	    // finds the max width of row
	    int width = 0;
	    for (int i = 0; i < lines.Length; i++)
	    {
	        string[] row = SplitCsvLine( lines[i] );
	        width = Mathf.Max(width, row.Length);
	    }
	
	    // creates new 2D string grid to output to
	    string[,] outputGrid = new string[width + 1, lines.Length + 1];
	    for (int y = 0; y < lines.Length; y++)
	    {
	        string[] row = SplitCsvLine( lines[y] );
	        for (int x = 0; x < row.Length; x++)
	        {
	            outputGrid[x,y] = row[x];
	
	            // replaces "" with " in the output
	            outputGrid[x,y] = outputGrid[x,y].Replace("\"\"", "\"");   
	        }
	    }
	
	    return outputGrid;
	}
	
	// splits a CSV row 
	string[] SplitCsvLine(string line)
	{
		// Each match is one field: empty before a comma or line break, quoted with doubled quotes
		// allowed and outer quotes dropped, or an unquoted run. Any trailing comma is consumed.
		return (from Match m in Regex.Matches(line, @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)", RegexOptions.ExplicitCapture) select m.Groups[1].Value).ToArray();	
	}
}
