/*
 * Draws the immediate-mode in-game HUD and its full-screen windows. The normal HUD shows level,
 * score and lives, a bottom prompt, an optional top prompt, an optional counter and a language
 * button. The windows cover messages, help, inventory and level choice. OnGUI draws nothing while
 * showHUD is false and otherwise shows one screen per pass, in this priority: help, full-screen
 * message, inventory, level menu, normal HUD. Game code drives it through setters. RequestReply
 * collects typed text and hands it to a delegate on Enter. PutFullScreenText posts a message whose
 * callback runs once when Enter or OK dismisses it. Each text has an English and a Lakota form
 * chosen by languageIsLakota.
 */
using UnityEngine;

public class GameHUD : MonoBehaviour
{
	public delegate bool ProcessReply (string replyString);

	public delegate void FullTextCallback ();

	public bool showHUD = true;
	public GUISkin skin;
	public Rect scoreBoxPosition = new Rect (10, 10, 300, 20);
	public Rect languageButtonPosition = new Rect (90, 10, 50, 50);
	public float promptWidth = 400;
	public float promptHeight = 25;
	public float promptBottomMargin = 20;
	public float upperPromptUpperMargin = 10;
	public string defaultPromptText = "Press the '?' key for help.";
	public string defaultPromptTextLakota = "Wóokiye yačhíŋ kte kiŋ '?’ apákpi yo/ye";
	private string defaultHelpText = "Move with cursor keys or w/a/s/d.\nWhile moving, hold down shift key to run.\nPress the 'b' key to see the items you are carrying";
	public bool showFullScreenMessage = false;
	public float fullTextMargin = 20;
	public float fullTextBoxOffset = 45;
	/// <summary>
	/// fullScreenText is what the window shows. The two fields below hold the language forms that
	/// ChangeLanguage swaps between, while ShowHelpScreen overwrites only fullScreenText.
	/// </summary>
	private string fullScreenText = "Move with cursor keys or w/a/s/d.\nAim arrow with i/j/k/l.\nFire arrow with control key.";
	private string fullScreenEnglishText = "Move with cursor keys or w/a/s/d.\nAim arrow with i/j/k/l.\nFire arrow with control key.";
	private string fullScreenLakotaText = "Move with cursor keys or w/a/s/d.\nAim arrow with i/j/k/l.\nFire arrow with control key.";
	private string promptText;
	private string promptTextLakota;
	private string upperPromptText;
	private string upperPromptTextLakota;
	private string helpText;
	private bool showHelp = false;
	/// <summary>
	/// Live contents of the reply field, reset to the placeholder in the current language on the
	/// first frame of each request.
	/// </summary>
	private string reply = "Enter number";
	private bool showInventory = false;
	/// <summary>
	/// Placeholders for the reply field; a click in the field clears the reply only while it still
	/// equals one of them.
	/// </summary>
	private string initialReplyPromptEnglish = "Enter number";
	private string initialReplyPromptLakota = string.Empty;
	public bool languageIsLakota = false;
	public Texture lanceInventoryImage;
	public Texture arrowInventoryImage;
	public Texture knifeInventoryImage;
	public Texture tomahawkInventoryImage;
	public Texture englishImg;
	public Texture lakotaImg;
	public GameObject enterSignEnglish;
	public GameObject enterSignLakota;
	/// <summary>
	/// True until the reply field has been drawn and focused once for the current request.
	/// </summary>
	private bool firstTimeRequestingReply = true;
	private FullTextCallback fullTextCallback;
	private GameObject player;
	private bool requestingReply = false;
	/// <summary>
	/// Returns true to accept the reply and end the request; false keeps the field open for another
	/// try.
	/// </summary>
	private ProcessReply replyDelegate;
	// Counter stuff

	public Texture counterImage;
	public float counterWidth = 256;
	public float counterHeight = 128;
	public float counterMargin = 20f;

	private bool displayingCounter = false;
	private int counterValue = 0;

	private GameState gameState;
	// Level menu stuff

	private bool showLevelMenu = false;
	/// <summary>
	/// Zero-based index into levels; the level number passed on is one higher.
	/// </summary>
	private int chosenLevel;
	/// <summary>
	/// Each GUILayout.Window needs a distinct id.
	/// </summary>
	private const int fullTextWindowID = 0;
	private const int inventoryWindowID = 1;
	private const int levelWindowID = 2;
	private string[] levels = new string[] {"Level 1", "Level 2", "Level 3", "Level 4", "Level 5"};


	// Use this for initialization
	void Start ()
	{
		promptText = defaultPromptText;
		promptTextLakota = defaultPromptTextLakota;
		helpText = defaultHelpText;
	
		gameState = GameState.TheState ();
		player = GameObject.FindGameObjectWithTag ("Player");

		// The singleton is taken from the object named GameHUD, which need not be this component.
		singleton = GameObject.Find ("GameHUD").GetComponent<GameHUD> ();
	}

	private static GameHUD singleton = null;

	// Update is called once per frame
	void Update ()
	{
		// Enter dismisses any full-screen message and the inventory. The callback is cleared
		// before it is invoked so that a new callback installed by a new message survives.
		if (Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown (KeyCode.KeypadEnter)) {
			if (showFullScreenMessage && fullTextCallback != null) {
				showFullScreenMessage = false;
				FullTextCallback cb = fullTextCallback;
				fullTextCallback = null;
				cb (); // Callback may call putFullScreenText which will set showFullScreenMessage to true again.
				showInventory = false;
			} else {
				showFullScreenMessage = false;
				showInventory = false;
			}
		}
	}

	void OnGUI ()
	{

		if (!showHUD)
			return;
      
		Event e = Event.current;

		// The help keys are checked first, so they win over 'b'; Input.GetKeyDown is polled here
		// on every GUI event of the frame.
		if (e != null && (e.keyCode == KeyCode.Question || e.keyCode == KeyCode.Slash || e.character.Equals ('?'))) {
			showHelp = true;
		} else if (Input.GetKeyDown ("b")) {
			showInventory = true;
		}

		if (skin != null) {
			GUI.skin = skin;
		}
           
		if (showHelp) {
			ShowHelpScreen ();
		} else if (showFullScreenMessage) {
			DisplayFullScreenMessage ();
		} else if (showInventory) {
			DisplayInventoryScreen ();
		} else if (showLevelMenu) {
			DisplayLevelMenuScreen ();
		} else {
			DisplayNormalHUDItems ();
		}
	}

	void DisplayLevelMenuScreen ()
	{
		Rect rect = new Rect (fullTextMargin, fullTextMargin,
			            Screen.width - 2 * fullTextMargin, Screen.height - 2 * fullTextMargin);

		rect = GUILayout.Window (levelWindowID, rect, DisplayLevelMenuContents, string.Empty);
	}

	/// <summary>
	/// The toggles act as radio buttons: only chosenLevel is drawn checked, and clicking another
	/// selects it. For example, picking the third entry sets chosenLevel to 2 and OK calls
	/// GoToLevel(3).
	/// </summary>
	void DisplayLevelMenuContents (int winID)
	{
		GUILayout.Space (fullTextBoxOffset);
		GUILayout.BeginHorizontal ();
		GUILayout.BeginVertical ();

		GUILayout.Label ("Pick a level. Any level.");
		for (int i = 0; i < levels.Length; i++) {
			if (GUILayout.Toggle (i == chosenLevel, levels [i])) {
				chosenLevel = i;
			}
		}

		if (GUILayout.Button ("OK")) {
			showLevelMenu = false;
			player.GetComponent<WebPlayerMessageScript> ().GoToLevel (chosenLevel + 1);
		}

		GUILayout.EndVertical ();
		GUILayout.EndHorizontal ();
	}

	void DisplayFullScreenMessage ()
	{
		Rect rect = new Rect (fullTextMargin, fullTextMargin,
			            Screen.width - 2 * fullTextMargin, Screen.height - 2 * fullTextMargin);

		rect = GUILayout.Window (fullTextWindowID, rect, DisplayFullScreenWindowContents, string.Empty);
	}

	void DisplayFullScreenWindowContents (int winID)
	{
		GUILayout.Space (fullTextBoxOffset);
		GUILayout.BeginHorizontal ();
		GUILayout.BeginVertical ();

		GUILayout.Box (fullScreenText);

		string okText = languageIsLakota ? "Oháŋ" : "OK";

		// OK dismisses the window just as Enter does and runs the pending callback once.
		if (GUILayout.Button (okText)) {
			showFullScreenMessage = false;
			if (fullTextCallback != null) {
				FullTextCallback cb = fullTextCallback;
				fullTextCallback = null;
				cb ();
			}
		}
     
		if (GUILayout.Button (languageIsLakota ? "English" : "Lakota")) {
			ChangeLanguage ();
		}
        
		GUILayout.EndVertical ();
		GUILayout.EndHorizontal ();
    }
    
	void DisplayNormalHUDItems ()
	{
		DrawUserScore ();

		DrawPrompt ();

		if (upperPromptText != null) {
			DrawUpperPrompt ();
		}

		DisplayCounter ();
		DrawLanguageButton ();
	}
    
	void DrawUserScore ()
	{
		GUILayout.BeginArea (scoreBoxPosition);
		GUILayout.BeginVertical ();
		if (languageIsLakota) {
			GUILayout.Label ("Wóali:   " + gameState.currentUserLevel.ToString ());
			GUILayout.Label ("Wóiglamna:   " + gameState.score.ToString ());
			GUILayout.Label ("Wičhóni:   " + gameState.lives.ToString ());
		} else {
			GUILayout.Label ("Level:   " + gameState.currentUserLevel.ToString ());
			GUILayout.Label ("Score:   " + gameState.score.ToString ());
			GUILayout.Label ("Lives:   " + gameState.lives.ToString ());
		}
		GUILayout.EndVertical ();
		GUILayout.EndArea ();
	}

	void DrawLanguageButton ()
	{
        
		GUILayout.BeginArea (languageButtonPosition);
		if (GUILayout.Button (languageIsLakota ? "English" : "Lakota")) {
			ChangeLanguage ();
		}
		GUILayout.EndArea ();
	}

	/// <summary>
	/// Flips the language, swaps the full-screen text and the active enter sign (either sign may be
	/// unset), and asks the current web page to follow through GameController.controller, which
	/// must already exist.
	/// </summary>
	void ChangeLanguage ()
	{
		languageIsLakota = !languageIsLakota;
		fullScreenText = languageIsLakota ? fullScreenLakotaText : fullScreenEnglishText;

		if (languageIsLakota) {
			if (enterSignEnglish != null) {
				enterSignEnglish.SetActive (false);
			}
			if (enterSignLakota != null) {
				enterSignLakota.SetActive (true);
			}
        
		} else {
			if (enterSignEnglish != null) {
				enterSignEnglish.SetActive (true);
			}
			if (enterSignLakota != null) {
				enterSignLakota.SetActive (false);
			}
		}

		GameController.controller.SetLanguageOnCurrentPage ();
	}

	public void SetLanguage (string language)
	{
		// The comparison is case-insensitive, and any value other than lakota means English;
		// ChangeLanguage runs only when the language actually changes.
		bool wantsLakota = (language.ToLower () == "lakota");
		if (wantsLakota != languageIsLakota) {
			ChangeLanguage ();
		}
	}

	void DisplayCounter ()
	{
		if (displayingCounter) {
			// Anchored to the bottom-right corner: on a 1024x768 screen with the defaults the area
			// starts at x = 1024 - 256 - 20 = 748 and y = 768 - 128 - 20 = 620.
			GUILayout.BeginArea (new Rect (Screen.width - counterWidth - counterMargin, Screen.height - counterHeight - counterMargin, counterWidth, counterHeight), counterImage);
			GUILayout.Label (counterValue.ToString (), "Counter");
			GUILayout.EndArea ();
		}
	}

	void DrawPrompt ()
	{
		// Read from the GUI event being handled rather than from Input, so it reflects whichever
		// event OnGUI is processing.
		bool wasReturnKeyInput = (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter);

		// Centered horizontally near the bottom: on a 1024x768 screen x = (1024 - 400) / 2 = 312
		// and y = 768 - 25 - 20 = 723.
		GUILayout.BeginArea (new Rect ((Screen.width - promptWidth) / 2, Screen.height - promptHeight - promptBottomMargin, promptWidth, promptHeight));
		GUILayout.BeginHorizontal ();

		GUIStyle style = new GUIStyle (GUI.skin.label);
		style.alignment = TextAnchor.MiddleCenter;
		if (languageIsLakota) {
			GUILayout.Label (promptTextLakota, style);
		} else {
			GUILayout.Label (promptText, style);
		}

		if (requestingReply) {
			GUI.SetNextControlName ("reply");
			// The placeholder is reset in the current language, and focus is requested only after
			// the named field has been drawn, because FocusControl needs the name to exist.
			if (firstTimeRequestingReply) {
				reply = languageIsLakota ? initialReplyPromptLakota : initialReplyPromptEnglish;
			}
			reply = GUILayout.TextField (reply, GUI.skin.GetStyle ("Reply"));
    
			if (firstTimeRequestingReply) {
				GUI.FocusControl ("reply");
				firstTimeRequestingReply = false;
			}
			// A click while the field has focus empties a placeholder so typing starts blank; text
			// the user typed is kept.
			if (Input.GetMouseButtonDown (0)) {
				if (GUI.GetNameOfFocusedControl ().Equals ("reply")) {
					if (reply.Equals (initialReplyPromptEnglish) || reply.Equals (initialReplyPromptLakota)) {
						reply = string.Empty;
					}
				}
			}

			// The delegate decides; on rejection the field and its text stay so the user can edit.
			if (wasReturnKeyInput && replyDelegate != null) {
				bool accepted = replyDelegate (reply);
				if (accepted) {
					requestingReply = false;
					firstTimeRequestingReply = true; // Only matters if another request reply comes later.
				}
			}
			
		} else {
			firstTimeRequestingReply = true; // Only matters if another request reply comes later.
		}
		GUILayout.EndHorizontal ();
		GUILayout.EndArea ();
	}

	void DrawUpperPrompt ()
	{
		if (upperPromptText == null) {
			return;
		}
		GUILayout.BeginArea (new Rect ((Screen.width - promptWidth) / 2, upperPromptUpperMargin, promptWidth, promptHeight));
		GUILayout.BeginHorizontal ();
		if (languageIsLakota) {
			GUILayout.Label (upperPromptTextLakota);
		} else {
			GUILayout.Label (upperPromptText);
		}
		GUILayout.EndHorizontal ();
		GUILayout.EndArea ();
	}

	/// <summary>
	/// Help reuses the full-screen window: setting the flags sends later passes to the message
	/// branch. Any pending callback is left in place, and switching language while help is shown
	/// replaces the help text.
	/// </summary>
	void ShowHelpScreen ()
	{
		fullScreenText = helpText;

		showFullScreenMessage = true;

		showHelp = false;

		DisplayFullScreenMessage ();
	} // end ShowHelp

	void DisplayInventoryScreen ()
	{
		Rect rect = new Rect (fullTextMargin, fullTextMargin,
			            Screen.width - 2 * fullTextMargin, Screen.height - 2 * fullTextMargin);

		rect = GUILayout.Window (inventoryWindowID, rect, DisplayInventoryWindowContents, string.Empty);
	}

	void DisplayInventoryWindowContents (int winID)
	{
		int haveCount = 0;

		GUILayout.Space (fullTextBoxOffset);
		GUILayout.BeginHorizontal ();
		GUILayout.BeginVertical ();

    
		WeaponHandler weaponHandler = player.GetComponent<WeaponHandler> ();
        
		// Only items with a positive quantity are listed and counted. Arrows also show their
		// quantity, and the four known item names get a picture. The button disarms through
		// WeaponHandler or arms by sending ArmWithItem to the player.
		foreach (GameState.GameInventoryData invData in gameState.inventory) {
			GUILayout.BeginHorizontal ();
			if (invData.quantity > 0) {
				if (invData.item == "arrows") {
					GUILayout.Label (invData.item + " (" + invData.quantity.ToString () + ")");
				} else {
					GUILayout.Label (invData.item);
				}
				if (invData.item == "lance") {
					GUILayout.Box (lanceInventoryImage, GUILayout.MaxWidth (128.0f), GUILayout.MaxHeight (64.0f));
				} else if (invData.item == "knife") {
					GUILayout.Box (knifeInventoryImage, GUILayout.MaxWidth (128.0f), GUILayout.MaxHeight (64.0f));
				} else if (invData.item == "tomahawk") {
					GUILayout.Box (tomahawkInventoryImage, GUILayout.MaxWidth (128.0f), GUILayout.MaxHeight (64.0f));
				} else if (invData.item == "arrows") {
					GUILayout.Box (arrowInventoryImage, GUILayout.MaxWidth (128.0f), GUILayout.MaxHeight (64.0f));
				}

				if (weaponHandler.IsArmedWithItem (invData.item)) {
					if (GUILayout.Button ("Stop Using")) {
						weaponHandler.Disarm ();
						showInventory = false;
					}
				} else {
					if (GUILayout.Button ("Use This")) {
						player.SendMessage ("ArmWithItem", invData.item);
						showInventory = false;
					}
				}
                
				haveCount += 1;
			}
			GUILayout.EndHorizontal ();
		}
        
		if (haveCount == 0) {
			GUILayout.Label ("You have no items so far.");
		}
		if (GUILayout.Button ("OK")) {
			showInventory = false;
		}
		GUILayout.EndVertical ();
		GUILayout.EndHorizontal ();
	}

	/// <summary>
	/// Without a Lakota text, the placeholder string is shown in Lakota mode.
	/// </summary>
	public void SetPromptText (string newText, string newTextLakota = "Need Lakota translation")
	{
		promptText = newText;
		promptTextLakota = newTextLakota;
	}

	public void SetUpperPromptText (string text, string textLakota = "Need Lakota translation")
	{
		upperPromptText = text;
		upperPromptTextLakota = textLakota;
	}

	public void RestoreDefaultUpperPrompt ()
	{
		// A null upper prompt hides the top line, since DisplayNormalHUDItems skips it.
		SetUpperPromptText (null, null);
	}

	public void RestoreDefaultPromptText ()
	{
		promptText = defaultPromptText;
		promptTextLakota = defaultPromptTextLakota;
	}

	public void SetHelpText (string newText)
	{
		helpText = newText;
	}

	public void RestoreDefaultHelpText ()
	{
		helpText = defaultHelpText;
	}

	public void ShowCounter (Texture newCounterImage, int initialValue = 0)
	{
		counterImage = newCounterImage;
		counterValue = initialValue;
		displayingCounter = true;
	}

	public void SetCounterValue (int theValue)
	{
		counterValue = theValue;
	}

	public void HideCounter ()
	{
		displayingCounter = false;
	}

	/// <summary>
	/// The placeholders are stored so that the first-frame reset and the click clearing recognise
	/// them in either language.
	/// </summary>
	public void RequestReply (ProcessReply newReplyDelegate, 
	                          string replyPrompt = "Type Here",
	                          string replyPromptLakota = "Lél owá yo/ye")
	{
		replyDelegate = newReplyDelegate;
		requestingReply = true;
		firstTimeRequestingReply = true;
		reply = languageIsLakota ? replyPromptLakota : replyPrompt;
		initialReplyPromptEnglish = replyPrompt;
		initialReplyPromptLakota = replyPromptLakota;
	}

	/// <summary>
	/// All three texts are set to the same string, so a language switch leaves this message
	/// unchanged.
	/// </summary>
	public void PutFullScreenText (string theText,
	                               FullTextCallback callback = null)
	{
		fullScreenText = theText;
		fullScreenEnglishText = theText;
		fullScreenLakotaText = theText;
		showFullScreenMessage = true;
		fullTextCallback = callback;
	}

	/// <summary>
	/// Shows the form for the current language; ChangeLanguage later swaps between the two.
	/// </summary>
	public void PutFullScreenText (string theEnglishText,
	                               string theLakotaText,
	                               FullTextCallback callback = null)
	{
		fullScreenEnglishText = theEnglishText;
		fullScreenLakotaText = theLakotaText;
		fullScreenText = languageIsLakota ? fullScreenLakotaText : fullScreenEnglishText;
		showFullScreenMessage = true;
		fullTextCallback = callback;
	}

	/// <summary>
	/// Unity's bool test on the cached component is also false once it has been destroyed, so the
	/// lookup by name repeats; returns null when no object named GameHUD exists.
	/// </summary>
	public static GameHUD TheGameHUD ()
	{
		if (singleton) {
			return singleton;
		} 
		GameObject hudObject = GameObject.Find ("GameHUD");
		if (hudObject == null) {
			return null;
		}

		singleton = hudObject.GetComponent<GameHUD> ();
		return singleton;
	}
}
