/*
 * Draws the title menu. New Game loads scene 1, while Saved Game asks for a name and calls a web
 * function through GameController. When FetchedPlayerData gets a successful reply, it restores the
 * player data into the GameState object's JSONGameData and then loads scene 1.
 */
using UnityEngine;

public class GUIScript : MonoBehaviour 
{
    enum GUIState { intro, nameQuery };

	public Texture texture;
	
    private GUIState guiState = GUIState.intro;

    private string nameString = string.Empty;

    // Use this for initialization
	void Start ()
	{
	
	}
	
	void OnGUI ()
	{
	    // Centres a 700 by 400 box; on a 1024 by 768 screen, w is 162 and h is 184. The menus are
	    // placed relative to that corner.
	    int h = (Screen.height - 400)/2;
	    int w = (Screen.width - 700)/2;
		GUI.Box (new Rect (w, h, 700, 400), texture);
        switch (guiState)
	    {
            case GUIState.intro:
		        GUILayout.BeginArea (new Rect (w + 400, h + 100, 200, 300));
		        
		        GUILayout.Label("Welcome To Our Game!");
		        if (GUILayout.Button("New Game"))
		        {
		            StartNewGame();
		        }
		        if (GUILayout.Button("Saved Game"))
		        {
                    guiState = GUIState.nameQuery;
		        }
		        GUILayout.EndArea();
	            break;
            case GUIState.nameQuery:
                GUILayout.BeginArea(new Rect(w + 335, h + 110, 350, 300));
	            GUILayout.BeginVertical();
                GUILayout.BeginHorizontal();
                GUILayout.Label ("Please enter your name:");
                // The typed name is kept when switching states, so going to Cancel and back shows
                // it again.
                nameString = GUILayout.TextField(nameString, GUILayout.MaxWidth(200));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("OK"))
	            {
	                GetSavedGame(nameString);
	            }
                if (GUILayout.Button("Cancel"))
	            {
                    guiState = GUIState.intro;
                }
	            GUILayout.EndHorizontal();
	            GUILayout.EndVertical();
                GUILayout.EndArea();
                break;

        }
	}
	
	void StartNewGame()
	{
	    Application.LoadLevel(1);
	}
	
	void GetSavedGame(string userName)
	{
        GameController.controller.RunWebFunction("FetchPlayerdData", userName);
	}

    public void FetchedPlayerData(string jsonString)
    {
        JSONData data = new JSONData();
        data.Restore(jsonString);
        // On a reply without success nothing happens, and the name query stays on screen.
        if (data["success"].GetBool())
        {
            GameObject gameState = GameObject.FindWithTag("GameState");
            JSONData savedGame = gameState.GetComponent<JSONGameData>().GameData;
            string playerData = data["playerData"].GetString();
            savedGame.Restore(playerData);
            
            Application.LoadLevel(1);
        }

    }
	
}
