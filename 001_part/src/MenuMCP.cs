/*
 * Drives a table-based menu flow. Start parses the CSV in csvFile into a column-by-row grid.
 * ButtonPress looks a button code up in that grid, hides the menu named in the row's "from"
 * column, then shows the menu named in its "to" column. Menus are separate GameObjects driven by
 * ShowMenu and HideMenu messages, each sent with DontRequireReceiver so that a missing handler is
 * not an error. Some targets also send analytics events on Android and iOS, fade the AudioSource
 * volume, change saved badge progress, or broadcast a MenuPlay notification that starts a level.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class MenuMCP : MonoBehaviour
{
    public string languageToExport;
    /// <summary>
    /// CSV text that becomes navGrid. Each row holds a button code, the menu to leave, the menu to
    /// open and up to three extra values that ButtonPress reads.
    /// </summary>
    public TextAsset csvFile;
    /// <summary>
    /// Sets the top of every volume fade in ButtonPress, because each fade multiplies its 0–1 ramp
    /// by this value.
    /// </summary>
    public float soundVolume = 1f;
	
	public GameObject mainMenu;
	public GameObject turboTrapMenu;
	public GameObject containmentZoneMenu;
	public GameObject upgradeQuizMenu;
	public GameObject questionsMenu;
	public GameObject question;
	public GameObject closeUpUltralinks;
	public GameObject closeUpBadges;
	public GameObject communicator;
	public GameObject legal;
	public GameObject ageGate;
	public GameObject turboEnergy;
	public GameObject cameraIcon;
    public GameObject transport;
    public GameObject coupon;
    public GameObject more;
	public GameObject correctAnswer;
	public GameObject incorrectAnswer;
	public AudioClip menuMusic;
	
	/// <summary>
	/// Holds the parsed csvFile, indexed [column, row], with one row per CSV line plus one extra
	/// null column and one extra null row at the ends. Cells that a line does not fill stay null.
	/// </summary>
	private string[,] navGrid;
	private string key;
	private bool playSound;
	/// <summary>
	/// Ramp for the volume fade-in when leaving Transport. The Game and Transport fade-outs use a
	/// local variable with the same name instead.
	/// </summary>
	private float t;

    // Use this for initialization
    private void Awake()
    {
		// A Unity object converts to false when it is unassigned or destroyed. The result is only
		// logged, and startup continues either way. correctAnswer, incorrectAnswer and menuMusic
		// are not part of this check.
		if (mainMenu && turboTrapMenu && containmentZoneMenu && upgradeQuizMenu && questionsMenu && 
			question && closeUpUltralinks && closeUpBadges && communicator && legal && ageGate && 
			turboEnergy && cameraIcon && transport && coupon && more) {
			Debug.Log ("MenuMCP: All Menus Coonnected");
		} else {
			Debug.Log ("MenuMCP: WARNING!!!");
		}

        // The analytics session is opened only on Android and iOS players. Other platforms,
        // including the editor, make no analytics calls, and every customEvent call in ButtonPress
        // is guarded the same way.
        if (Application.platform == RuntimePlatform.Android)
        {
            KontagentBinding.startSession("YOUR_KONTAGENT_ANDROID_API_KEY", false);
            KontagentBinding.sendDeviceInformation(null);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            KontagentBinding.startSession("YOUR_KONTAGENT_IOS_API_KEY", false);
            KontagentBinding.sendDeviceInformation(null);
        }
    }

    /// <summary>
    /// A pause closes the analytics session and a resume opens a new one with the same per-platform
    /// key. Device information is sent only from Awake, not on resume.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                KontagentBinding.stopSession();
            }
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                KontagentBinding.startSession("YOUR_KONTAGENT_ANDROID_API_KEY", false);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                KontagentBinding.startSession("YOUR_KONTAGENT_IOS_API_KEY", false);
            }
        }
    }
	
	// Use this for initialization
	private void Start ()
    {
        // navGrid must exist before any ButtonPress runs, because ButtonPress reads its bounds
        // directly. A button code arriving before Start would find navGrid null and throw.
        navGrid = SplitCsvGrid(csvFile.text);
        StartCoroutine(LaunchMenu());
	}

    /// <summary>
    /// Shows the opening screen in a staggered order. turboEnergy appears first, communicator 0.6 s
    /// after Start, and the main menu at 1.0 s. Nothing is shown unless all three objects are
    /// assigned.
    /// </summary>
    private IEnumerator LaunchMenu()
    {
        if (turboEnergy && communicator && mainMenu)
        {
            turboEnergy.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            turboEnergy.SetActive(true);
            turboEnergy.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
            audio.clip = menuMusic;
            yield return new WaitForSeconds(0.4f);
            communicator.SetActive(true);
            communicator.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
            yield return new WaitForSeconds(0.4f);
            mainMenu.SetActive(true);
            mainMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
        }
    }
	
	/// <summary>
	/// Its name is the message that MovieController sends. It scans every row of navGrid and runs
	/// each row whose first column equals buttonCode. Duplicate codes therefore run their hide and
	/// show steps one after another instead of stopping at the first match.
	/// </summary>
	IEnumerator ButtonPress(string buttonCode)
	{
        Debug.Log("ButtonPress!!");

        // The grid's second dimension is the line count plus one, so its upper bound equals the
        // line count. The loop therefore covers every CSV line, header included, but not the
        // padding row. Example: a 20-line file gives a [cols+1, 21] grid with upper bound 20, so
        // cells 0..19 are scanned.
        for (int cell = 0; cell < navGrid.GetUpperBound(1); cell++)
        {
            if (navGrid[0, cell] == buttonCode) {
                // Columns 3 to 5 are null when a row is shorter. In that case any step that
                // int.Parses value1 throws, which ends this coroutine.
                string fromMenu = navGrid[1, cell];
                string toMenu = navGrid[2, cell];
                string value1 = navGrid[3, cell];
                string value2 = navGrid[4, cell];
                string value3 = navGrid[5, cell];
                // Filled only by the steps that hand a link to ageGate; otherwise it stays empty.
                string urlToOpen = string.Empty;
                Debug.Log(buttonCode + fromMenu + toMenu);

                // Actions when closing current menu
                switch (fromMenu) {
                    case "MainMenu":
                        if (mainMenu && communicator) {
                            mainMenu.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
					        communicator.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "TurboTrap":
                        if (turboTrapMenu) {
						    turboTrapMenu.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "ContainmentZone":
                        if (containmentZoneMenu) {
						    containmentZoneMenu.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "UpgradeQuiz":
                        if (upgradeQuizMenu) {
						    upgradeQuizMenu.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "QuestionsMenu":
                        if (questionsMenu) {
						    questionsMenu.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					// Leaving a single question also hides the question list behind it.
					case "Question":
                        if (questionsMenu && question) {
                            question.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                            questionsMenu.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					// The thumbnails live inside containmentZoneMenu, so leaving them sends
					// HideThumbnails instead of hiding the whole zone.
					case "Thumbnails":
                        if (containmentZoneMenu) {
						    containmentZoneMenu.SendMessage("HideThumbnails", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "CloseUpUltralinks":
                        if (closeUpUltralinks) {
						    closeUpUltralinks.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "CloseUpBadges":
                        if (closeUpBadges) {
						    closeUpBadges.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
                    case "Legal":
                        if (legal) {
						    legal.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "AgeGate":
                        if (ageGate) {
						    ageGate.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
                    // Fades the volume back up before hiding Transport. t grows by 10 × deltaTime
                    // per frame, so at 60 fps (deltaTime ≈ 0.0167) it passes 1 after 6 frames,
                    // about 0.1 s. Yielding the float just waits one frame. turboEnergy, which the
                    // Transport show step turned off, is turned back on.
                    case "Transport":
                        this.t = 0;
                        while (this.t < 1) {
                            this.t += 10 * Time.deltaTime;
                            audio.volume = this.t * soundVolume;
                            yield return this.t;
                        }
                        if (transport && turboEnergy) {
						    transport.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
						    turboEnergy.SetActive(true);
                        }
                        break;
                    case "Coupon":
                        if (coupon) {
                            coupon.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
                        break;
                    case "More":
                        if (more) {
                            more.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "Correct":
                        if (correctAnswer) {
    						correctAnswer.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "Incorrect":
                        if (incorrectAnswer) {
						    incorrectAnswer.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					default:
						break;
				}
				
				//Actions when opening new menu
				switch (toMenu) {
                    case "MainMenu":
                        yield return new WaitForSeconds(0.3f);
                        if (mainMenu && communicator) {
                            mainMenu.SetActive(true);
                            communicator.SetActive(true);
                            mainMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
					        communicator.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "TurboTrap":
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            KontagentBinding.customEvent("Turbo_Trap_Button_clicked", createParams("funnel", "main_menu", "Turbo_Trap", string.Empty));
                        }
                        yield return new WaitForSeconds(0.3f);
                        if (turboTrapMenu) {
						    turboTrapMenu.SetActive(true);
						    turboTrapMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "ContainmentZone":
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            KontagentBinding.customEvent("Containment_Zone_Button_clicked", createParams("funnel", "main_menu", "Containment_Zone", string.Empty));
                        }
                        yield return new WaitForSeconds(0.3f);
                        if (containmentZoneMenu) {
						    containmentZoneMenu.SetActive(true);
						    containmentZoneMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "UpgradeQuiz":
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            KontagentBinding.customEvent("Episode_Quiz_Button_clicked", createParams("funnel", "main_menu", "Episode_Quiz", string.Empty));
                        }
                        yield return new WaitForSeconds(0.3f);
                        // Opening the quiz also activates the question list and deactivates any
                        // single question left open, so the quiz opens on the list.
                        if (upgradeQuizMenu && questionsMenu && question) {
                            upgradeQuizMenu.SetActive(true);
                            questionsMenu.SetActive(true);
                            question.SetActive(false);
						    upgradeQuizMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "QuestionsMenu":
                        yield return new WaitForSeconds(0.3f);
                        if (questionsMenu) {
						    questionsMenu.SetActive(true);
						    questionsMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "Question":
                        yield return new WaitForSeconds(0.3f);
                        if (question) {
                            question.SetActive(true);
						    // value1 must be an integer string here. It is parsed and passed as
						    // ShowMenu's int argument.
						    question.SendMessage("ShowMenu", int.Parse(value1), SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "Game":
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            KontagentBinding.customEvent("Turbo_Trap_Play_Button_clicked", createParams("funnel", "main_menu", "Turbo_Trap_Play", string.Empty));
                        }
                        if (turboEnergy) {
						    turboEnergy.SendMessage("HideMenu", SendMessageOptions.DontRequireReceiver);
                        }
						// This t is a local variable that hides the field. In C#, all sections of
						// a switch share one scope, so the Transport step below reuses this same
						// local. It falls by 2 × deltaTime per frame, which gives a fade-out of
						// about 0.5 s.
						float t = 1;
						while (t > 0) {
							t -= 2 * Time.deltaTime;
							audio.volume = t * soundVolume;
							yield return t;
						}
						// Sent only after the fade finishes, with value1 parsed as the level
						// number for GameLevelReference.ByNumber.
						Dispatch.Broadcast (Notification.Create (this, "MenuPlay", GameLevelReference.ByNumber (int.Parse (value1))));
						break;
					case "CloseUpUltralinks":
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            // The event name embeds value1. For example, value1 "3" gives
                            // "U3_Pic_Button_clicked".
                            KontagentBinding.customEvent("U" + value1 + "_Pic_Button_clicked", createParams("funnel", "Containment Zone", "Ultralink_" + value1 + "_Picture", string.Empty));
                        }
                        yield return new WaitForSeconds(0.3f);
                        if (closeUpUltralinks) {
						    closeUpUltralinks.SetActive(true);
						    closeUpUltralinks.SendMessage("ShowMenu", int.Parse(value1), SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "CloseUpBadges":
                        yield return new WaitForSeconds(0.3f);
                        if (closeUpBadges) {
						    closeUpBadges.SetActive(true);
						    // Unlike Question and CloseUpUltralinks, this step passes value1 as an
						    // unparsed string.
						    closeUpBadges.SendMessage("ShowMenu", value1, SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "Thumbnails":
                        yield return new WaitForSeconds(0.3f);
                        if (containmentZoneMenu) {
						    containmentZoneMenu.SendMessage("ShowThumbnails", SendMessageOptions.DontRequireReceiver);
                        }
						break;
                    case "Legal":
                        yield return new WaitForSeconds(0.3f);
                        if (legal) {
						    legal.SetActive(true);
						    legal.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "FullLegal":
						// The link text comes from Language and is handed to ageGate as its
						// ShowMenu argument. Elementor, YouTube and Reward use the same route.
						urlToOpen = Language.Get ("2.2.3");
						yield return new WaitForSeconds(0.3f);
                        if (ageGate) {
						    ageGate.SetActive(true);
						    ageGate.SendMessage("ShowMenu", urlToOpen, SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "Screenshot":
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            KontagentBinding.customEvent("Camera_button_clicked", createParams("UserActions", "Containment Zone", "Camera_Button", string.Empty));
                        }
						// The save coroutine is started on its own and not awaited. The camera
						// icon flashes 0.1 s later for 0.3 s, however the save turns out.
						StartCoroutine(ScreenshotManager.Save("Max Steel", "Max Steel Ultralink Invasion", false));
                        yield return new WaitForSeconds(0.1f);
                        if (cameraIcon) {
						    cameraIcon.SetActive(true);
						    yield return new WaitForSeconds(0.3f);
						    cameraIcon.SetActive(false);
                        }
						break;
                    case "Transport":
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            KontagentBinding.customEvent("Ultralink_Transport_button_clicked", createParams("UserActions", "Containment Zone", "Ultralink_Transport_Button", string.Empty));
                        }
						yield return new WaitForSeconds(0.3f);
                        // Each transport records the current total of captured ultralinks and
                        // raises the Transport badge by one level: None → Bronze → Silver → Gold →
                        // Diamond → Platinum. At Platinum no case matches, so the level stays.
                        GameData.UltralinkTransportCount = GameData.TotalUltralinksCaptured;
				        BadgeLevel transportLevel = GameData.GetEarnedLevelForBadge(Badge.BadgeTransport);
				        switch (transportLevel)
				        {
					        case BadgeLevel.BadgeLevelNone:
						        GameData.SetEarnedLevelForBadge(Badge.BadgeTransport, BadgeLevel.BadgeLevelBronze);
						        Debug.Log ("Bronze");
						        break;
					        case BadgeLevel.BadgeLevelBronze:
						        GameData.SetEarnedLevelForBadge(Badge.BadgeTransport, BadgeLevel.BadgeLevelSilver);
						        Debug.Log ("silver");
						        break;
					        case BadgeLevel.BadgeLevelSilver:
						        GameData.SetEarnedLevelForBadge(Badge.BadgeTransport, BadgeLevel.BadgeLevelGold);
						        Debug.Log ("guld");
						        break;
					        case BadgeLevel.BadgeLevelGold:
						        GameData.SetEarnedLevelForBadge(Badge.BadgeTransport, BadgeLevel.BadgeLevelDiamond);
						        Debug.Log ("diamant");
						        break;
					        case BadgeLevel.BadgeLevelDiamond:
						        GameData.SetEarnedLevelForBadge(Badge.BadgeTransport, BadgeLevel.BadgeLevelPlatinum);
						        Debug.Log ("platina");
						        break;
				        }
                        // turboEnergy is hidden while Transport is shown. The Transport hide step
                        // above turns it back on.
                        if (transport && turboEnergy) {
						    transport.SetActive(true);
						    turboEnergy.SetActive (false);
						    transport.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
                        }
						// Assigns the local t from the Game section, not the field. The volume
						// then fades out over about 1 s (1 × deltaTime per frame), after Transport
						// is already showing.
						t = 1;
						while (t > 0) {
							t -= 1 * Time.deltaTime;
							audio.volume = t * soundVolume;
							yield return t;
						}
						break;
                    case "Coupon":
                        // Coupon and More skip the 0.3 s wait and show at once.
                        if (coupon) {
                            coupon.SetActive(true);
                            coupon.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
                        }
                        break;
					case "More":
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            KontagentBinding.customEvent("More_Max_Button_Clicked", createParams("funnel", "main_menu", "More_Max", string.Empty));
                        }
                        if (more) {
						    more.SetActive(true);
                            more.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "Elementor":
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            KontagentBinding.customEvent("Rise_of_elementor_app_clicked", createParams("funnel", "main_menu", "More_Max_Rise_Of_Elementor", string.Empty));
                        }
                        // On any platform other than Android or iOS, urlToOpen stays empty and
                        // ageGate receives an empty string.
                        if (Application.platform == RuntimePlatform.Android) {
							urlToOpen = Language.Get("7.0.2.ANDROID");
						} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
							urlToOpen = Language.Get("7.0.2.IOS");
						}
						yield return new WaitForSeconds(0.3f);
                        if (ageGate) {
						    ageGate.SetActive(true);
						    ageGate.SendMessage("ShowMenu", urlToOpen, SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "YouTube":
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            KontagentBinding.customEvent("Max_Steel_YouTube_clicked", createParams("funnel", "main_menu", "More_Max_Steel_You_Tube", string.Empty));
                        }
                        urlToOpen = Language.Get("7.0.3.URL");
						yield return new WaitForSeconds(0.3f);
                        if (ageGate) {
						    ageGate.SetActive(true);
						    ageGate.SendMessage("ShowMenu", urlToOpen, SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "Correct":
						// Reaching Correct does not by itself mark the question; only rows whose
						// value2 is exactly "Correct" do. value1 is one-based, so "3" sets the
						// status for index 2.
						if (value2 == "Correct") {
							GameData.SetStatusForQuestion (int.Parse (value1) - 1, true);
						}
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            // value3 and value2 are sent as event names, so the CSV row decides
                            // which analytics events are logged.
                            KontagentBinding.customEvent(value3, createParams("UserActions", "Episode_quiz", "Question_" + value1, string.Empty));
                            KontagentBinding.customEvent(value2, createParams("UserActions", "Episode_quiz", "Question_" + value1, string.Empty));
                        }
						yield return new WaitForSeconds(0.3f);
                        if (correctAnswer) {
						    correctAnswer.SetActive(true);
						    correctAnswer.SendMessage("ShowMenu", value1, SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "Incorrect":
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            KontagentBinding.customEvent(value3, createParams("UserActions", "Episode_quiz", "Question_" + value1, string.Empty));
                            KontagentBinding.customEvent(value2, createParams("UserActions", "Episode_quiz", "Question_" + value1, string.Empty));
                        }
						yield return new WaitForSeconds(0.3f);
                        if (incorrectAnswer) {
						    incorrectAnswer.SetActive(true);
						    incorrectAnswer.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
                        }
						break;
					case "Reward":
						// value1 is used as a Language key here rather than a number.
						urlToOpen = Language.Get (value1);
						yield return new WaitForSeconds(0.3f);
                        if (ageGate) {
						    ageGate.SetActive(true);
						    ageGate.SendMessage("ShowMenu", urlToOpen, SendMessageOptions.DontRequireReceiver);
                        }
						break;
					default:
						break;
				}
			}
		}
	}
	
	// Update is called once per frame
	private void Update () {
		// Input.GetKey is true on every frame the key is held, so ShowMenu is sent once per frame
		// until release. mainMenu is not null-checked here.
		if (Input.GetKey ("space")) {
            mainMenu.SetActive(true);
		    mainMenu.SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
        }
	}

    /// <summary>
    /// Builds the parameter map attached to each analytics custom event. The keys are fixed as st1,
    /// st2, st3 and l, and every call site passes an empty l.
    /// </summary>
    private Dictionary<string, string> createParams(string st1, string st2, string st3, string l)
    {
        Dictionary<string, string> p = new Dictionary<string, string>();
        p.Add("st1", st1);
        p.Add("st2", st2);
        p.Add("st3", st3);
        p.Add("l", l);

        return p;
    }

    void DebugOutputGrid(string[,] grid)
    {
        string textOutput = "";
        for (int y = 0; y < grid.GetUpperBound(1); y++)
        {
            for (int x = 0; x < grid.GetUpperBound(0); x++)
            {
                textOutput += grid[x, y];
                textOutput += "|";
            }
            textOutput += "\n";
        }
        Debug.Log(textOutput);
    }

    /// <summary>
    /// Turns the whole CSV text into the [column, row] grid that ButtonPress scans. Start calls it
    /// once.
    /// </summary>
    string[,] SplitCsvGrid(string csvText)
    {
        // Splits on '\n' only, so a file with CRLF endings keeps a trailing '\r' on each line;
        // unquoted fields in SplitCsvLine stop at '\r'. A trailing newline yields a final empty
        // line, which produces no fields and leaves its row null.
        string[] lines = csvText.Split("\n"[0]);

        // find the max number of columns
        int maxColumns = 0;
        // This first pass only measures the lines: the widest line sets the column count. Each
        // line is therefore split twice.
        foreach (string line in lines)
        {
            string[] columns = SplitCsvLine(line);
            maxColumns = Mathf.Max(maxColumns, columns.Length);
        }

        // create new 2D string grid to output to
        string[,] outputGrid = new string[maxColumns + 1, lines.Length + 1];
        for (int y = 0; y < lines.Length; y++)
        {
            string[] columns = SplitCsvLine(lines[y]);
            for (int x = 0; x < columns.Length; x++)
            {
                outputGrid[x, y] = columns[x];

                // Replace "" with " in the output.
                outputGrid[x, y] = outputGrid[x, y].Replace("\"\"", "\"");
            }
        }

        return outputGrid;
    }

    // splits a CSV row 
    string[] SplitCsvLine(string line)
    {
        // Returns one string per field. The three alternatives match an empty field (a position
        // followed by a comma or line break), a quoted field whose inner text may hold commas and
        // doubled quotes, and a plain field up to the next comma; each may be followed by one
        // comma. ExplicitCapture makes the named group x group 1. Example: a,"b,c",,d gives a,
        // b,c, an empty field, and d. A trailing comma adds no empty field.
        return (from Match m in Regex.Matches(line,
                @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
                RegexOptions.ExplicitCapture)
                select m.Groups[1].Value).ToArray();
    }
	
}
