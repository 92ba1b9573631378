/*
 * Dialog handler whose OK and Cancel both close the dialog and quit the game.
 */
using UnityEngine;

public class UpdateReconnectQuestion : IGUIEvent 
{
	public UpdateReconnectQuestion()
	{
	}
	
	public void ProcessOK() 
	{
		Control.guiManager.CloseGUI();
		Control.QuitGame();
	}

	public void ProcessCancel() 
	{
		Control.guiManager.CloseGUI();
		Control.QuitGame();
	}
}
