using UnityEngine;

public class JSONGameData: MonoBehaviour
{
	/// <summary>
	/// One data tree per game; the object lives across scene loads, so this state survives level
	/// changes.
	/// </summary>
	JSONData gameData = new JSONData();
	
	void Awake()
	{
		DontDestroyOnLoad( gameObject ); // now this script will remain during the entire game
	}
	
	// properties
	public JSONData GameData {
		get {
			return gameData;
		}
	} // end GameData

} // end JSONGameData
