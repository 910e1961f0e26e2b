/*
 * Guards opening an external link behind a three-digit code. Initialize stores the link, picks
 * three random digits and shows them as localized words. KeyInput builds the user's entry from
 * single keys and redraws it, and ValidateInput opens the link once the entry equals the code.
 * Initialize has to run before typing, since it sets both the code and the link and clears earlier
 * input.
 */
using UnityEngine;

public class AgeGateValidation : MonoBehaviour 
{
    private GameObject menuMCP;
    public GameObject randomNumbersObject;
    public GameObject inputFieldObject;

    private string urlToOpen;
    private string userInputText = string.Empty;
    private string correctText = string.Empty;

	void Awake() 
    {
        menuMCP = GameObject.Find("MenuMCP");
    }
	
    void Initialize(string urlTemp) 
    {
        urlToOpen = urlTemp;
        Debug.Log(urlToOpen);
        userInputText = string.Empty;
        correctText = string.Empty;

        string inputText = string.Empty;
        for (int i = 0; i < 3; i++)
        {
            // Rounding over this range gives each digit from 0 to 9 about equal width, for example
            // 9.3 rounds to 9 and -0.4 rounds to 0.
            int temp = Mathf.RoundToInt(Random.Range(-0.49f, 9.49f));
            correctText = correctText + temp;
            inputText = inputText + Language.Get("2.2.2.N" + temp);
            if (i < 2) inputText = inputText + ", ";
        }

        if (randomNumbersObject && inputFieldObject)
        {
            randomNumbersObject.SendMessage("Type", inputText, SendMessageOptions.DontRequireReceiver);
            inputFieldObject.SendMessage("Type", string.Empty, SendMessageOptions.DontRequireReceiver);
        }
    }

    void KeyInput(string number)
    {
        if (number == "Backspace")
        {
            if (userInputText.Length > 0)
            {
                int endPos = userInputText.Length - 1;
                userInputText = userInputText.Substring(0, endPos);
            }
        }
        else
        {
            // Entry is capped at three keys, so any further key is ignored until Backspace frees a
            // place.
            if (userInputText.Length < 3) userInputText = userInputText + number;
        }

        string inputText = string.Empty;
        for (int i = 0; i < userInputText.Length; i++)
        {
            inputText = inputText + userInputText.Substring(i, 1);
            // A separator follows each of the first two digits, so the entry 47 shows as "4, 7, "
            // with a trailing comma.
            if (i < 2) inputText = inputText + ", ";
        }

        if (inputFieldObject)
        {
            inputFieldObject.SendMessage("Type", inputText, SendMessageOptions.DontRequireReceiver);
        }

        // The check runs after every key, so the link opens as soon as the third digit makes the
        // entry match.
        ValidateInput();
    }

    void ValidateInput()
    {
        if (userInputText == correctText)
        {
            if (menuMCP)
            {
                menuMCP.SendMessage("ButtonPress", "2.2.3");
            }

            Application.OpenURL(urlToOpen);
        }
    }
}
