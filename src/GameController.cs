/*
 * Switches the game between the first-person 3D view and a full-screen web view, toggling cameras,
 * audio listeners, HUD, background sound and web-view focus together so that only one side is
 * active at a time. Start caches the web camera's Camera and AudioListener and records the
 * instance as the static controller. The first Update then forces the web view. The page and
 * script methods forward to the web messaging component, most of them then switching to the web
 * view, and subscribers are told of each switch through the two delegate fields.
 */
using UnityEngine;
using System.Collections.Generic;
using Coherent.UI.Binding;
using Coherent.UI;

public class GameController : MonoBehaviour
{

	public Camera firstPersonCamera;
	public GameObject webCameraObj;
	public GameHUD gameHUD;
	public WebPlayerMessageScript webPlayerMessage;
	public BackgroundSound backgroundSound;
	public CoherentMessages coherentMessages;
	public AudioListener characterListener;

	public enum ForcePageLoad {No, Yes, NoWaitForPageLoad};

	public delegate void SwitchTo3DWorldEvent ();
	public delegate void SwitchToHTMLEvent ();

	public SwitchTo3DWorldEvent OnSwitchTo3dWorld;
	public SwitchToHTMLEvent OnSwitchToHTML;

	private Camera webCamera;
	private AudioListener webListener;
	/// <summary>
	/// Cleared on the first Update so that the initial switch to the web view happens exactly once.
	/// </summary>
	private bool gameBeginning = true;
	private static GameController singleton;

	// Use this for initialization
	void Start ()
	{
		singleton = this;
		webCamera = webCameraObj.GetComponent<Camera> ();
		webListener = webCameraObj.GetComponent<AudioListener> ();
	}

	void Update ()
	{
		// Fullscreen is undone on every frame, so the game stays windowed whatever requests it.
		if (Screen.fullScreen) {
			Screen.fullScreen = false;
		}
		if (gameBeginning) {
			gameBeginning = false;
			SwitchToHTML ();
		}
	}

	public void SwitchTo3DWorld ()
	{
		firstPersonCamera.enabled = true;
		gameHUD.showHUD = true;
		backgroundSound.StartBackgroundSound ();
		characterListener.enabled = true;
		coherentMessages.WebViewReceivesFocus (false);
		webCamera.enabled = false;
		webListener.enabled = false;
		// The default page is loaded while the web view is hidden, after focus has already been
		// taken away from it.
		coherentMessages.LoadPage ("oyate-movie.html");
	
		if (OnSwitchTo3dWorld != null) {
			OnSwitchTo3dWorld ();
		}
	}

	public void SwitchToHTML ()
	{
		webCamera.enabled = true;
		webListener.enabled = true;
		coherentMessages.WebViewReceivesFocus (true);
		firstPersonCamera.enabled = false;
		gameHUD.showHUD = false;
		backgroundSound.StopBackgroundSound ();
		characterListener.enabled = false;
		if (OnSwitchToHTML != null) {
			OnSwitchToHTML ();
		}
	}

	public void WebPlayerMessage (string msg)
	{
		webPlayerMessage.WebPlayerMessage (msg);
	}

	/// <summary>
	/// Null until some GameController's Start has run; callers such as GameHUD.ChangeLanguage use
	/// it without checking.
	/// </summary>
	public static GameController controller {
		get {
			return singleton;
		}
	}

	/// <summary>
	/// Hands the page load and function call to the messaging component, then shows the web view so
	/// the result is visible.
	/// </summary>
	public void LoadPageAndRunFunction (string page, string function, string arg1 = "", string arg2 = "", string arg3 = "")
	{
		coherentMessages.LoadPageAndRunFunction (page, function, arg1, arg2, arg3);
		SwitchToHTML ();
	}

	public void RunWebFunction (string function, string arg1 = "", string arg2 = "", string arg3 = "")
	{
		// Always targets the default page, so that page is loaded before the function runs.
		LoadPageAndRunFunction ("oyate-movie.html", function, arg1, arg2, arg3);
	}


	public void RunWhenPageLoaded (string function, string arg1 = "", string arg2 = "", string arg3 = "")
	{
		coherentMessages.RunWhenPageLoaded (function, arg1, arg2, arg3);
	}

	public void RunFunctionOnCurrentPage (string function, string arg1 = "", string arg2 = "", string arg3 = "")
	{
		coherentMessages.RunFunctionOnCurrentPage (function, arg1, arg2, arg3);
	}

	public void SetLanguageOnCurrentPage ()
	{
		coherentMessages.SetLanguageInPage ();
	}

	/// <summary>
	/// Builds a form with action save-db-state, the user id and the whole current state as JSON,
	/// and hands it to DatabaseAccess's task queue for posting to the game-log script.
	/// </summary>
	public void UpdateGameState ()
	{
		List<DatabaseAccess.FormField> fieldsList = new List<DatabaseAccess.FormField> ();

		fieldsList.Add (new DatabaseAccess.FormField ("action", "save-db-state"));
		fieldsList.Add (new DatabaseAccess.FormField ("userid", GameState.TheState ().userID));
		fieldsList.Add (
			new DatabaseAccess.FormField ("jsondata", GameState.TheState ().JSONForCurrentState ()));

		DatabaseAccess.DoAddDatabaseTaskWithFields ("http://www.game-studio.example/spiritlake_db/gamelogDB_v2.php", fieldsList);
	}

	public void GoToPage (string page)
	{
		coherentMessages.LoadPage (page);
		SwitchToHTML ();
	}
}
