/*
 * When this object is clicked, it records the Horse easter egg in the game state and asks the tipi
 * entrance to play it. Checking the saved egg list first makes this happen once per save.
 */
using UnityEngine;

public class HorseEasterEgg : MonoBehaviour 
{

	#region Private Instance Variables

	private GameState state;
	private TipiEntrance tipiEntrance;

	#endregion

	public HorseEasterEgg () 
	{
	}

	#region MonoBehaviour Inteface

	void Start()
	{
		state = GameState.TheState();
		tipiEntrance = TipiEntrance.TheEntrance();
	}

	void Update()
	{
	}

	void OnMouseDown()
	{
		if (!state.easterEggs.Contains("Horse"))
		{
			state.easterEggs.Add("Horse");
			tipiEntrance.ReturnToWebPlayerWithMessage("PlayHorseEasterEgg", string.Empty, string.Empty, string.Empty);
		}
	}
	
	#endregion
}
