/*
 * Sends queued requests to remote scripts as HTTP form posts, one at a time, and retries failures.
 * Callers enqueue through the static Do methods, which go to the first instance; that instance
 * survives scene loads. Update dequeues a task when none is in flight, and PerformTask builds the
 * form according to the payload type. The WaitForRemoteScript coroutine clears performingTask when
 * the request ends or its retries run out, and retries go back through Update via the retry flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DatabaseAccess : MonoBehaviour {
	
	/// <summary>
	/// One queued request: the target script URL plus either a JSON payload string or a list of
	/// form fields, tagged by PayloadType.
	/// </summary>
	class DatabaseTask
	{
        public DatabaseTask(string url, string payload, PayloadType payloadType = PayloadType.JSON)
        {
			RemoteScriptURL = url;
			Payload = payload;
            this.payloadType = payloadType;
        }

        public DatabaseTask(string url, List<FormField>formfields)
        {
            RemoteScriptURL = url;
            formFields = formfields;
            payloadType = PayloadType.FormFields;
        }

		public string RemoteScriptURL
		{
			get;
			set;
		}
		
		public string Payload
		{
			get;
			set;
		}

        /// <summary>
        /// JSON tasks are refused at send time. JSONFields payloads are parsed into form fields,
        /// and FormFields are posted as given.
        /// </summary>
        public enum PayloadType
        {
            JSON,
            JSONFields,
            FormFields
        };

        public PayloadType payloadType;
        public List<FormField> formFields;
	};

    public class FormField
    {
        public string name;
        public string value;
        public FormField(string name, string value)
        {
            this.name = name;
            this.value = value;
        }


    }
	
	/// <summary>
	/// A failed request is sent again up to MaxRetries times.
	/// </summary>
	private const int MaxRetries = 3;
	/// <summary>
	/// Seconds waited after a failure before the retry flag is set.
	/// </summary>
	private const float RetryWaitInterval = 3.0f;
	
	/// <summary>
	/// Set by the first instance to run Start; later instances leave it alone. The static helpers
	/// do nothing while it is null.
	/// </summary>
	private static DatabaseAccess singleton = null;
	
	private Queue<DatabaseTask> taskQueue = new Queue<DatabaseTask>();
	
	private bool performingTask;

	/// <summary>
	/// The task being sent or retried. It stays set between retries, so the same request is posted
	/// again.
	/// </summary>
	private DatabaseTask task;
	
	private bool retry;
	private int retries;
	
	// Use this for initialization
	void Start () 
    {
        // Simple singleton rip-off
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }
	
	void Update()
	{
		// A retry takes priority over the queue. performingTask is still true, so the same task is
		// resent, and retries counts the attempt.
		if (retry)
		{
			retry = false;
			++retries;
			
			PerformTask();
			return;
		}
		
		if (performingTask)
		{
			return;
		}
		
		if (taskQueue.Count == 0)
		{
			return;
		}
		
		// At most one request is in flight; performingTask is cleared when the coroutine finishes,
		// or at once for a task that is not sent.
		task = taskQueue.Dequeue();
		performingTask = true;

		PerformTask();
	}
	
	/// <summary>
	/// Clears the current task so that Update can take the next one.
	/// </summary>
	void TaskCompleted(string result)
	{
		Debug.Log("DatabaseTask with script " + task.RemoteScriptURL + " completed with result: " + result);
        task = null;
		performingTask = false;
	}

    void LogFromWeb(string logmsg)
    {
        Debug.Log("DB Access" + ": " + logmsg);
    }

    /// <summary>
    /// Needs task to be set; the JSON case is not sent, and clears performingTask so the queue
    /// goes on.
    /// </summary>
    void PerformTask()
    {
        switch (task.payloadType)
        {
            case DatabaseTask.PayloadType.JSON:
                Debug.Log("-----Error------- DB task has obsolete payload type");
                performingTask = false;
                break;
            case DatabaseTask.PayloadType.JSONFields:
                PerformTaskWithJSONFields();
                break;
            case DatabaseTask.PayloadType.FormFields:
                PerformTaskWithFields(task.formFields);
                break;
        }
    }

	/// <summary>
	/// Expects a payload whose "datatype" is "object", with "values" a key/value map, or
	/// "serializearray", with "values" a list of entries holding "name" and "value". For example,
	/// the values [{"name":"a","value":"1"}] add the field a=1. Any other datatype is logged, and
	/// an empty form is still posted.
	/// </summary>
	void PerformTaskWithJSONFields()
	{
		WWWForm form = new WWWForm();
        JSONData data = new JSONData();
        data.Restore(task.Payload);
        string dataType = data["datatype"].GetString();
        if (dataType == "object")
        {
            Hashtable dataValues = data["values"].GetObject() as Hashtable;
            foreach (var key in dataValues.Keys)
            {
                var keystr = (string)key;
                // Map values are turned into strings with ToString, so values that are not strings
                // are sent in that text form.
                var value = dataValues[keystr].ToString();
                form.AddField(keystr, value);
            }
        }
        else  if (dataType == "serializearray")
        {
            ArrayList dataValues = data["values"].GetObject() as ArrayList;
            foreach (var entry in dataValues)
            {
                Hashtable hashEntry = entry as Hashtable;
                string name = hashEntry["name"] as string;
                string value = hashEntry["value"] as string;
                form.AddField(name, value);
                
            }
        }
        else
        {
            Debug.Log("task.Payload does not contain valid JSON: " + task.Payload);
        }
		WWW www = new WWW(task.RemoteScriptURL, form);
		
		StartCoroutine( WaitForRemoteScript(www) );
	}

    void PerformTaskWithFields(List<FormField> fields)
    {
        WWWForm form = new WWWForm();
        foreach (FormField f in fields)
        {
            form.AddField(f.name, f.value);
        }
        WWW www = new WWW(task.RemoteScriptURL, form);

        StartCoroutine(WaitForRemoteScript(www));
    }
	
	
	IEnumerator WaitForRemoteScript(WWW www)
	{
		// Yielding the WWW resumes the coroutine once the request has finished.
		yield return www;
		
		if (www.error == null)
		{
 			Debug.Log("Ran remote script: " + task.RemoteScriptURL + " with result: " + www.text);
			retries = 0;
		}
		else 
		{
			Debug.Log("Ran remote script: " + task.RemoteScriptURL + " with error: " + www.error);
			
			// Retries counts this task's failures; it is reset on success and when they run out,
			// so each task gets its own tries.
			if (retries < MaxRetries)
			{
				yield return new WaitForSeconds(RetryWaitInterval);
				
				retry = true;
				
				// Ends without clearing performingTask, so Update resends this task instead of
				// dequeuing another.
				yield break;
			}
			else
			{
				Debug.Log("Reached maximum number of retries without success");
				retries = 0;
			}
		}
		
		performingTask = false;

    }
	
	public delegate void QueuedTaskCallback();
	
	/// <summary>
	/// The callback runs right after the task is queued, not when the request completes.
	/// </summary>
	public void AddDatabaseTask(string remoteScript, string payload, QueuedTaskCallback callback = null)
	{
		Debug.Log("Adding DB task, script: " + remoteScript + "; payload: " + payload);
		
		LogTaskQueueState();
		
		taskQueue.Enqueue(new DatabaseTask(remoteScript, payload));
		
		if (callback != null)
		{
			callback();	
		}
	}

    public void AddDatabaseTaskWithJSONFields(string remoteScript, string payload, QueuedTaskCallback callback = null)
    {
        Debug.Log("Adding DB task (JSON), script: " + remoteScript + "; payload: " + payload);

        LogTaskQueueState();

        taskQueue.Enqueue(new DatabaseTask(remoteScript, payload, DatabaseTask.PayloadType.JSONFields));

        if (callback != null)
        {
            callback();
        }
    }

    public void AddDatabaseTaskWithFields(string remoteScript, List<FormField> fields)
    {
        Debug.Log("Adding DB task (fields), script: " + remoteScript );
        LogTaskQueueState();
        taskQueue.Enqueue(new DatabaseTask(remoteScript, fields));
    }
	
	void LogTaskQueueState()
	{
		Debug.Log("Performing task = " + performingTask);
		Debug.Log("# of tasks waiting = " + taskQueue.Count);
	}
	
	public static void DoAddDatabaseTask(string remoteScript, string payload)
	{
		if (singleton != null)
		{
			singleton.AddDatabaseTask(remoteScript, payload);
		}
	}

    public static void DoAddDatabaseTaskWithJSONFields(string remoteScript, string payload)
	{
		if (singleton != null)
		{
            singleton.AddDatabaseTaskWithJSONFields(remoteScript, payload);
		}
	}

    public static void DoAddDatabaseTaskWithFields(string remoteScript, List<FormField> fields)
    {
        if (singleton != null)
        {
            singleton.AddDatabaseTaskWithFields(remoteScript, fields);
        }
    }

    /// <summary>
    /// Queues a save of the given JSON game state as three form fields: the action, the current
    /// user's ID and the data.
    /// </summary>
    public static void DoUpdateGameState(string json)
    {
        if (singleton != null)
        {
            List<FormField> fields = new List<FormField>();
            fields.Add(new FormField("action", "save-db-state"));
            fields.Add(new FormField("userid", GameState.TheState().userID));
            fields.Add(new FormField("jsondata", json));
            singleton.AddDatabaseTaskWithFields("http://www.gamestudio.example/fishlake_db/gamelogDB.php", fields);
        }
    }

    public static void DoLogFromWeb(string logmsg)
    {
        if (singleton != null)
        {
            singleton.LogFromWeb(logmsg);
        }
    }
}
