/*
 * Dialog handler: OK closes the dialog and starts the update for the stored client flag; Cancel
 * does nothing.
 */
using UnityEngine;

public class UpdateClientResourceQuestion : IGUIEvent 
{
	bool isClient;
	public UpdateClientResourceQuestion(bool isclient)
	{
		isClient = isclient;
	}
	
	public void ProcessOK() 
	{
		Control.guiManager.CloseGUI();
		Control.updateManager.DoUpdate(isClient,true);
	}

	public void ProcessCancel() 
	{
	}
}
