using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps all saved game state in one hashtable tree that is written to and read from a single JSON
/// string.
/// </summary>
public class JSONData
{

	Hashtable masterDictionary = new Hashtable();

	// METHODS
	public JSONData ()
	{
	}

	public JSONData(string JSONString) 
	{
		Debug.Log (JSONString);
		this.Restore (JSONString);
	}

	/// <summary>
	/// Creates and stores an empty table for a missing key, so a lookup always returns a table and
	/// adds the key.
	/// </summary>
	Hashtable GetDictionaryForKey( string key )
	{
		if (masterDictionary.ContainsKey( key )) {
			return ( masterDictionary[key] as Hashtable );
		}

		Hashtable newDictionary = new Hashtable ();
		masterDictionary [key] = newDictionary;
		return newDictionary;
	}
	
	public bool HasKey( string key )
	{
		return masterDictionary.ContainsKey( key );
	}
			
	/// <summary>
	/// Returns a handle only; nothing is created until a value is set or a nested key is reached
	/// through it.
	/// </summary>
	public JSONItem At( string key ) {
		return new JSONItem (masterDictionary, key);
	}
	
	public JSONItem this [string key] {
		get {
			return At( key );
		}
	}

	bool RestoreDictionaryFromJSON(string JSONString)
	{
		Debug.Log (JSONString);
		System.Object o = Procurios.Public.JSON.JsonDecode(JSONString);

		// On a failed decode the previous dictionary is kept, and Restore runs no restorers.
		if (o == null) {
			return false;
		}

		// A JSON array or scalar at the top level leaves the dictionary null.
		masterDictionary = o as Hashtable;
		return true;
		
	}
	
	string EncodeMasterDictionary()
	{
		return Procurios.Public.JSON.JsonEncode (masterDictionary);
	}

	public delegate void Saver(JSONData dict);
	public delegate void Restorer(JSONData dict);

	event Saver SaveState;
	event Restorer RestoreState;


	/// <summary>
	/// Savers run before encoding so their writes are part of the returned string.
	/// </summary>
	public string Checkpoint( )
	{
		if(null != SaveState)
		{
			SaveState(this); 		// give application objects a chance to store data before checkpoint
		}

		return EncodeMasterDictionary(); 				// encodes the dictionary AFTER all the application objects have saved any state they need (if any)
	}

	public void Restore(string JSONString)
	{
		if(RestoreDictionaryFromJSON (JSONString) && null != RestoreState)
		{
			RestoreState(this); 	// now give application objects a chance to unpack saved game data
		}
	}

	public void AddSaverDelegate(Saver saver)
	{
		this.SaveState += saver;
	}

	public void AddRestorerDelegate(Restorer restorer)
	{
		this.RestoreState += restorer;
	}

	public void RemoveSaverDelegate(Saver saver)
	{
		this.SaveState -= saver;
	}

	public void RemoveRestorerDelegate(Restorer restorer)
	{
		this.RestoreState -= restorer;
	}

} // end JSONData
