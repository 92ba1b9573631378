/*
 * Adds no members of its own beyond its base question class.
 */
using UnityEngine;

//安装、更新出错提示框的确定：与UpdateReconnectQuestion相同，关闭并退出游戏
public class InstallUpdateErrorQuestion : UpdateReconnectQuestion
{
	public InstallUpdateErrorQuestion(int code)
	{
	}
}
