/*
 * Switches between ordinary Unity scenes and one shared horizontal scene whose content is chosen
 * by id. Scenes with a name come from the normalSceneID table. Any other id loads
 * "HorizontalScene" once and after that only asks HorizontalSceneManager to change its content.
 * The current type, name and id are kept so that ReturnScene can reload the place the player was
 * in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameScene : SingletonForMono<GameScene>
{
    public enum SceneType
    {
        Normal,
        Horizontal,
    }

    public int sceneID{ get; private set;}

    private SceneType sceneType;
    private string sceneName;
    /// <summary>
    /// Name-to-id table filled in Initialise; ChangeScene(int) searches it by value.
    /// </summary>
    private Dictionary<string, int> normalSceneID;

    public GameScene()
	{
        
    }

    protected override void Initialise()
    {
        base.Initialise();

        normalSceneID = new Dictionary<string, int>();
        normalSceneID.Add("cardGame", 1);
        normalSceneID.Add("house", 4);
        normalSceneID.Add("level5", 5);
        normalSceneID.Add("travel", 6);
        normalSceneID.Add("level8", 8);
    }

    public void ChangeScene(int id)
    {
        string strSceneName = string.Empty;
        // Example: id 4 finds "house" and loads that scene by name, while id 2 matches nothing and
        // goes to the horizontal scene.
        foreach (KeyValuePair<string, int> scene in normalSceneID)
        {
            if (scene.Value == id)
            {
                strSceneName = scene.Key;
                break;
            }
        }

        if (string.IsNullOrEmpty(strSceneName))
        {
            ChangeHorizontalScene(id);
        }
        else
        {
            ChangeNormalScene(strSceneName);
        }
    }

    public void ChangeScene(SceneType type, string name, int id)
    {
        if (SceneType.Normal == type)
        {
            ChangeNormalScene(name);
        }
        else if (SceneType.Horizontal == type)
        {
            ChangeHorizontalScene(id);
        }
    }

    public void ChangeNormalScene(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        sceneType = SceneType.Normal;
        sceneName = name;
        // GetNormalSceneID returns 0 for a name that is not in the table, so sceneID becomes 0 for
        // unlisted scenes.
        sceneID = GetNormalSceneID(name);
        SceneManager.LoadScene(sceneName);
    }

    public void ChangeHorizontalScene(int id)
    {
        // When the horizontal scene is already loaded, the content is switched in place and
        // UI_Start is shown again without reloading.
        if (SceneType.Horizontal == sceneType)
        {
            sceneID = id;
            HorizontalSceneManager.instance.ChangeScene(id);
            UI_Start.RefreshSceneID(id);
            UIManager.instance.ShowUI(EnumPopupUI.UI_Start);
        }
        else
        {
            sceneName = "HorizontalScene";
            sceneType = SceneType.Horizontal;
            sceneID = id;
            // The fields are set before the async load starts so that OnLoadCompleted reads the id
            // requested here.
            StartCoroutine(LoadHorizontalScene());
        }
    }

    public void ReturnScene()
    {
        SceneType tempType = sceneType;
        // Forcing Normal first makes a return to a horizontal scene take the reload branch of
        // ChangeHorizontalScene instead of the in-place switch.
        sceneType = SceneType.Normal;
        ChangeScene(tempType, sceneName, sceneID);
    }

    private IEnumerator LoadHorizontalScene()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
        // The completion handler, not the coroutine, switches the content and refreshes the UI
        // once loading finishes.
        async.completed += OnLoadCompleted;
        yield return null;
    }

    private void OnLoadCompleted(AsyncOperation async)
    {
        HorizontalSceneManager.instance.ChangeScene(sceneID);
        UI_Start.RefreshSceneID(sceneID);
        UIManager.instance.ShowUI(EnumPopupUI.UI_Start);
    }

    private int GetNormalSceneID(string name)
    {
        if (null == normalSceneID)
        {
            return 0;
        }

        int nID = 0;
        normalSceneID.TryGetValue(name, out nID);
        return nID;
    }

    public void TrySaveSceneID(int id)
    {
        // Keeps the highest id ever saved: with 3 stored, id 2 leaves it unchanged and id 5 writes
        // 5.
        if (PlayerPrefs.HasKey("unlockchapter"))
        {
            int nSaveID = PlayerPrefs.GetInt("unlockchapter");
            if (nSaveID < id)
            {
                PlayerPrefs.SetInt("unlockchapter", id);
                PlayerPrefs.Save();
            }
        }
        else
        {
            PlayerPrefs.SetInt("unlockchapter", id);
            PlayerPrefs.Save();
        }
    }
}
