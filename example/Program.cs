using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays the Unity player's part. It loads the first scene, "home", runs frames, taps
/// the buttons named on the command line in turn ("finish=N" first records chapter N as finished,
/// through the game's own save), and prints what the screen then shows.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        UnityHost.RegisterScene("home", () => HomeScene.Build());
        SceneManager.LoadScene("home");
        UnityHost.Run(1f);
        foreach (string arg in args)
        {
            if (arg.StartsWith("finish="))
            {
                GameScene.Instance.TrySaveSceneID(int.Parse(arg.Substring(7)));
                continue;
            }
            GameObject target = GameObject.Find(arg);
            if (target == null || !UnityHost.Click(target))
            {
                Console.WriteLine("no button \"" + arg + "\" on the screen");
                return 1;
            }
            UnityHost.Run(1f);
        }
        Console.Write(Screen());
        return 0;
    }

    /// <summary>The active scene, then every shown text and button, indented by depth.</summary>
    private static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("scene: " + UnityHost.activeScene);
        foreach (GameObject root in UnityHost.Roots())
        {
            Describe(root.transform, 0, sb);
        }
        return sb.ToString();
    }

    /// <summary>The names of a button's shown plain children, such as "unlock" or "lock".</summary>
    private static string Marks(Transform t)
    {
        string marks = "";
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (c.gameObject.activeSelf && c.GetComponent<Button>() == null && c.GetComponent<Text>() == null)
            {
                marks += " " + c.name;
            }
        }
        return marks;
    }

    private static void Describe(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        Button button = t.GetComponent<Button>();
        Text text = t.GetComponent<Text>();
        if (button != null || text != null)
        {
            sb.Append(new string(' ', depth * 2));
            sb.Append(button != null ? "[" + t.name + "]" + (button.interactable ? "" : " (disabled)") + Marks(t) : "");
            sb.AppendLine(text != null ? " \"" + text.text + "\"" : "");
            depth++;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Describe(t.GetChild(i), depth, sb);
        }
    }
}
