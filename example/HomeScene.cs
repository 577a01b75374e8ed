using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home scene's objects that HomeController looks up, as the scene asset holds them: the login
/// page with its buttons, and the chapter page with a scroll view of chapters 0..chapterNumber,
/// each a button with "unlock", "lock" and "Title".
/// </summary>
public static class HomeScene
{
    public static HomeController Build()
    {
        GameObject go = new GameObject("Home");
        go.SetActive(false);
        HomeController home = go.AddComponent<HomeController>();
        home.tranLogin = Child(go.transform, "Login").transform;
        home.tranChapter = Child(go.transform, "Chapter").transform;
        home.tranChapter.gameObject.SetActive(false);
        home.btnStart = Child(home.tranLogin, "btnStart").AddComponent<Button>();
        home.btnContinue = Child(home.tranLogin, "btnContinue").AddComponent<Button>();
        home.btnContinue.gameObject.AddComponent<DOTweenAnimation>().autoPlay = false;
        home.btnRecall = Child(home.tranLogin, "btnRecall").AddComponent<Button>();
        home.btnReturn = Child(home.tranChapter, "btnReturn").AddComponent<Button>();
        ScrollRect scroll = Child(home.tranChapter, "ScrollView").AddComponent<ScrollRect>();
        scroll.content = (RectTransform)Child(Child(scroll.transform, "Viewport").transform, "Content").transform;
        for (int i = 0; i <= home.chapterNumber; i++)
        {
            GameObject item = Child(scroll.content, i.ToString());
            item.AddComponent<Button>();
            Child(item.transform, "unlock");
            Child(item.transform, "lock");
            Child(item.transform, "Title");
        }
        go.SetActive(true);
        return home;
    }

    private static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }
}
