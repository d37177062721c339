using UnityEngine;
using Coherent.UI;
using Coherent.UI.Binding;

public class CoherentMessages : MonoBehaviour
{


    private CoherentUIView couiView;

    string pathPrefix = "coui://html/";


    /// <summary>
    /// A multicast delegate: each RunWhenPageLoaded or SetLanguageInPage call adds a step, and the
    /// steps run in the order they were added.
    /// </summary>
    private PageLoaded pageLoaded;

    private delegate void PageLoaded();

	// Use this for initialization
	void Start ()
	{
	    couiView = GetComponent<CoherentUIView>();
        couiView.OnViewCreated += new BrowserViewListener.CoherentUI_OnViewCreated(ViewCreated);
	}

    void CallWebPlayerMessage(string msg)
    {
        GameController controller = GameController.controller;
        controller.WebPlayerMessage(msg);
    }


    void ViewCreated(View view)
    {
       InitializeCoherentUISystem();
       view.SetFocus();
       couiView.ReceivesInput = true;

       ((BrowserViewListener)couiView.Listener).ReadyForBindings += 
         new BrowserViewListener.CoherentUI_OnReadyForBindings((frameId, path, isMainFrame) =>
       {
            // Each name becomes a function the page's script can call; the casts pick the delegate
            // type BindCall receives.
            couiView.View.BindCall("WebPlayerMessage", 
                       (System.Action<string>)((arg1) => CallWebPlayerMessage(arg1)));
            couiView.View.BindCall("TestMessage", 
                       (System.Action)(() => TestMessage()));
            couiView.View.BindCall("ExecuteOnPageLoad", 
                       (System.Action)(() => ExecuteOnPageLoad()));
            couiView.View.BindCall("GoToExternalURL", (System.Action<string>) 
                       ((arg1) => GoToExternalURL(arg1)));
            couiView.View.BindCall("Loaded7GenDocument", 
                       (System.Action)(() => Loaded7GenDocument()));
            couiView.View.BindCall("LogFromWeb", 
                       (System.Action<string>)((arg1) => DatabaseAccess.DoLogFromWeb(arg1)));
            couiView.View.BindCall("UpdateGameState", 
                       (System.Action<string>)((arg1) => DatabaseAccess.DoUpdateGameState(arg1)));
            couiView.View.BindCall("QueueDatabaseAccessTask", (System.Action<string, string>)
                       ((url, payload) => QueueDatabaseAccessTask(url, payload)));
            couiView.View.BindCall("QueueDatabaseAccessWithFieldsTask", (System.Action<string, string>)
                       ((url, payload) => QueueDatabaseAccessWithFieldsTask(url, payload)));
        });
    
        ((BrowserViewListener)couiView.Listener).FinishLoad += 
                new Coherent.UI.BrowserViewListener.CoherentUI_OnFinishLoad(PageLoadHandler);
    }
    
    void Loaded7GenDocument()
    {
      // Execute whatever page Function was waiting to execute
      Debug.Log("Loaded7GenDocument");
      ExecuteOnPageLoad();
    }
    void TestMessage()
    {
        print("Executed TestMessage");
    }

    void InitializeCoherentUISystem()
    {
      // Uses the first CoherentUISystem found in the scene.
      CoherentUISystem system = FindObjectOfType<CoherentUISystem>();
      system.DisableWebSecutiry = true;
      system.EnableProxy = true;
    }
    void GoToExternalURL(string url)
    {
      Application.OpenURL(url);
    }

    void QueueDatabaseAccessTask(string url, string payload)
    {
      Debug.Log("Called QueueDatabaseAccessTask");
      DatabaseAccess.DoAddDatabaseTask(url, payload);
      // After the request is queued, the page's ExecuteDBAccessCallback is called through the same
      // event RunFunctionOnCurrentPage uses.
      couiView.View.TriggerEvent("CallWindowFunction", "ExecuteDBAccessCallback");
    }
    void QueueDatabaseAccessWithFieldsTask(string url, string payload)
    {
      Debug.Log("Called QueueDatabaseAccessTask");
      DatabaseAccess.DoAddDatabaseTaskWithJSONFields(url, payload);
      couiView.View.TriggerEvent("CallWindowFunction", "ExecuteDBAccessCallback");
    }

    public void LoadPage(string page)
    {
      couiView.View.Load(pathPrefix + page);
    }
    public void LoadPageAndRunFunction(string page, string function, string arg1 = "", string arg2 = "", string arg3 = "")
    {
      // Queued before Load so the step is in place when the new page reports that it loaded.
      RunWhenPageLoaded(function, arg1, arg2, arg3);
      couiView.View.Load(pathPrefix + page);
    }
    
    public void RunFunctionOnCurrentPage(string function, string arg1 = "", string arg2 = "", string arg3 = "")
    {
      
      // Raises CallWindowFunction in the page with the function name and three arguments; unused
      // arguments default to empty strings.
      couiView.View.TriggerEvent("CallWindowFunction", function, arg1, arg2, arg3);
      Debug.Log("Called function " + function + " in web window.");
    }

    public void ExecuteOnPageLoad()
    {
      if (this.pageLoaded != null)
      {
        this.pageLoaded();
        // Cleared after running, so each queued step fires on one page load only.
        this.pageLoaded = null;
      }
    }

    void PageLoadHandler(int frameId, string validatedPath, bool isMainFrame, int statusCode, HTTPHeader[] headers)
    {
    }
    
    public void RunWhenPageLoaded(string function, string arg1 = "", string arg2 = "", string arg3 = "")
    {
      this.pageLoaded += () => { RunFunctionOnCurrentPage(function, arg1, arg2, arg3); };
      
    }
    
    public void SetLanguageInPage()
    {
      this.pageLoaded += () => { 
        // The language is read when the step runs, not when it is queued, so a change in between
        // is picked up.
        string lang = (GameHUD.TheGameHUD().languageIsLakota) ? "Lakota" : "English";
        RunFunctionOnCurrentPage("SetLanguageFromUnity", lang, string.Empty, string.Empty);
      };
    }
    
    public void WebViewReceivesFocus(bool focus)
    {
      if (focus == true)
      {
        couiView.ReceivesInput = true;
      }
      else
      {
        couiView.ReceivesInput = false;
      }
    }

}
