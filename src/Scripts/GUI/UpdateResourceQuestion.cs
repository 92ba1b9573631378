using UnityEngine;

public class UpdateResourceQuestion : IGUIEvent 
{
	bool isClient;
	public UpdateResourceQuestion(bool isclient)
	{
		isClient = isclient;
	}
	
	public void ProcessOK() 
	{
		Control.updateManager.DoUpdate(isClient,true);
	}

	public void ProcessCancel() 
	{
	}
}
