// Stand-in for Coherent UI (the HTML view middleware: Coherent.UI, Coherent.UI.Binding);
// not the real package. A view that is created, "loads" pages by recording them, keeps the functions
// bound for the page's part to call, and records the page functions the game triggers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Coherent.UI
{
    public class HTTPHeader
    {
        public string Field;
        public string Content;
    }

    public class BrowserViewListener
    {
        public delegate void CoherentUI_OnViewCreated(View view);
        public delegate void CoherentUI_OnReadyForBindings(int frameId, string path, bool isMainFrame);
        public delegate void CoherentUI_OnFinishLoad(int frameId, string validatedPath, bool isMainFrame,
                                                     int statusCode, HTTPHeader[] headers);

        public event CoherentUI_OnReadyForBindings ReadyForBindings;
        public event CoherentUI_OnFinishLoad FinishLoad;

        internal void RaisePageLoaded(string url)
        {
            ReadyForBindings?.Invoke(0, url, true);
            FinishLoad?.Invoke(0, url, true, 200, new HTTPHeader[0]);
        }
    }

    /// <summary>One page function the game called, e.g. CallWindowFunction(FetchPlayerdData, bob, , ).</summary>
    public class TriggeredEvent
    {
        public string Name;
        public object[] Args;
        public override string ToString()
        {
            var parts = new List<string>();
            foreach (object a in Args) parts.Add(Convert.ToString(a, CultureInfo.InvariantCulture));
            return Name + "(" + string.Join(", ", parts) + ")";
        }
    }

    public class View
    {
        readonly BrowserViewListener listener;
        readonly Dictionary<string, Delegate> bound = new Dictionary<string, Delegate>();

        /// <summary>Raised for every TriggerEvent, on any view.</summary>
        public static event Action<View, TriggeredEvent> EventTriggered;
        /// <summary>Raised for every Load, on any view, before the listener's events.</summary>
        public static event Action<View, string> PageLoading;

        public bool HasFocus { get; private set; }

        public View(BrowserViewListener listener)
        {
            this.listener = listener;
        }

        public void SetFocus()
        {
            HasFocus = true;
        }

        public void Load(string url)
        {
            PageLoading?.Invoke(this, url);
            listener.RaisePageLoaded(url);
        }

        public void BindCall(string name, Delegate handler)
        {
            bound[name] = handler;
        }

        public void TriggerEvent(string name, params object[] args)
        {
            var e = new TriggeredEvent { Name = name, Args = args ?? new object[0] };
            EventTriggered?.Invoke(this, e);
        }

        public bool IsBound(string name) => bound.ContainsKey(name);

        public int ArgumentCount(string name) => bound[name].GetType().GetMethod("Invoke").GetParameters().Length;

        /// <summary>The page's part calling a bound function (they all take strings); what it throws is logged.</summary>
        public void Call(string name, params string[] args)
        {
            try
            {
                bound[name].DynamicInvoke(args);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException.GetType().Name + ": " + ex.InnerException.Message + " (in the page's call of " + name + ")");
            }
        }
    }

    public class CoherentUIView : MonoBehaviour
    {
        /// <summary>The page loaded once the view is created (none when empty).</summary>
        public string Page;
        public bool ReceivesInput;
        public BrowserViewListener Listener = new BrowserViewListener();
        public View View;
        public event BrowserViewListener.CoherentUI_OnViewCreated OnViewCreated;

        void Update()
        {
            if (View != null) return;
            View = new View(Listener);
            OnViewCreated?.Invoke(View);
            if (!string.IsNullOrEmpty(Page)) View.Load(Page);
        }
    }

    public class CoherentUISystem : MonoBehaviour
    {
        public bool DisableWebSecutiry;
        public bool EnableProxy;
    }
}

// Named in using directives by the scripts; nothing in it is called.
namespace Coherent.UI.Binding
{
}
