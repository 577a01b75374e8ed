/*
 * Ends a horizontal level when an object tagged "Player" enters this 2D trigger. It first logs a
 * level-end event for level nextSceneID - 1. It then switches scene at once when isFastJump is
 * set, or otherwise hands the next scene to UI_End. Any exception is caught and logged as an
 * error.
 */
using UnityEngine;
using System;

/// <summary>
/// 作为横屏游戏结束的标志之一的脚本
/// </summary>
public class HorizontalEndController : MonoBehaviour 
{
	public GameScene.SceneType nextSceneType;
	public string nextSceneName = "";
	public int nextSceneID = -1;
	public bool isFastJump = false;
    public int index;

	void OnTriggerEnter2D(Collider2D other)
	{
		try
		{
			if(other.gameObject.tag == "Player")
			{
                UMengSDKManager.AddLevelEndEvent(nextSceneID - 1, index, true);

                if (isFastJump)
                {
                    GameScene.Instance.ChangeScene(nextSceneType, nextSceneName, nextSceneID);
                }
                else
                {
                    UI_End.RefreshNextScene(nextSceneType, nextSceneName, nextSceneID, true);
                }
			}
		}
		catch (Exception e) 
		{
			Debug.LogError (e.ToString ());	
		}
	}
}
