/*
 * Dialog handler: OK closes the dialog and starts the update with a false first flag; Cancel
 * closes and quits.
 */
using UnityEngine;

public class UseWifiDownloadQuestion : IGUIEvent 
{
	public UseWifiDownloadQuestion()
	{
	}
	
	public void ProcessOK() 
	{
		Control.guiManager.CloseGUI();
		Control.updateManager.DoUpdate(false,true);
	}

	public void ProcessCancel() 
	{
		Control.guiManager.CloseGUI();
		Control.QuitGame();
	}
}
