using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board life-sim's part of the scene assets: the event manager, the object tagged "Board" with
/// its controllers and the shipped card data, the phone with its pages, and the popup prefabs.
/// </summary>
public static class BoardScene
{
    public static MobileController phone;

    public static Board Build()
    {
        Kit.Make<EventManager>("EventManager");
        Popups();
        Board board = Kit.Make<Board>("Board", b =>
        {
            b.gameObject.tag = "Board";
            b.CardDataFile = new TextAsset(File.ReadAllText(DataFile()));
            b.myPlayer = Kit.Add<PlayerController>(b.transform, "player");
            b.myUIFather = Kit.Add<UIController>(b.transform, "UI");
            b.myEventController = Filled<RealEventController>(b.transform, "events");
            b.myMoneyController = Kit.Add<MoneyController>(b.transform, "money");
            b.myTodoController = Kit.Add<TodoController>(b.transform, "todo");
            b.myChatController = Kit.Add<ChatController>(b.transform, "chat");
            b.myProprety = Kit.Add<PropertyController>(b.transform, "property");
            b.myTagController = Kit.Add<TagController>(b.transform, "tags");
            b.myPhotoController = Filled<PhotoController>(b.transform, "photos");
            Kit.Add<ItemGroup>(b.transform, "road");
            b.myEventController.myItemControllerList.Add(Kit.Add<ItemController>(b.transform, "road/item"));
            b.myTodoController.maxThing = 3;
            b.myProprety.acceValueList = new List<float> { 4, 0, 0, 0 };
            b.myTagController.myTagList.Add(new TagStruct(TagEnum.Movie_lover, 1, new List<TagEnum>(), MarkThing.WatchMovie) { desc = "爱看电影" });
            b.myPhotoController.allPhotoList.Add(new PhotoStruct { index = 1, imgContent = new Sprite("sea"), title = "海边" });
        }, "player/boy/shadow", "player/boyandgirl");
        phone = Kit.Make<MobileController>("phone", m =>
        {
            m.homeBtnList.Add(Kit.Add<Button>(m.transform, "back"));
            m.selfHintGo.AddComponent<Text>();
            m.todoHintGo.AddComponent<Text>();
            m.photoHintGo.AddComponent<Text>();
            Page<ChatChoosePersonUI>(m.chatGo, c =>
            {
                c.contantBtnList.AddRange(Buttons(c.transform, "contacts/", 3));
                Page<ChatMainUIController>(c.talkPersonGo, t => t.answerBtnList.AddRange(Buttons(t.answerGo.transform, "", 2)));
            });
            Page<MoneyUI>(m.moneyGo, u => u.myOutComeChooseList.Add(Filled<MoneyUIOneChoose>(u.transform, "eat", c => c.chooseBtnList.AddRange(Buttons(c.transform, "", 5)))));
            Page<TodoUIController>(m.todoGo, u =>
            {
                for (int i = 0; i < 3; i++)
                {
                    u.onethingConrollerList.Add(Filled<TodoUIOneThingController>(u.transform, "todo/" + i));
                    u.couldChooseBtnList.Add(Filled<TodoUICouldThingController>(u.transform, "could/" + i).gameObject.AddComponent<Button>());
                }
            });
            Page<SelfUIController>(m.selfGo, s => s.tagBtnList.AddRange(Buttons(s.transform, "tags/", 2)));
            Page<PhotoUIController>(m.photoGo);
        });
        return board;
    }

    /// <summary>The shipped card data file, the one the board's TextAsset holds.</summary>
    private static string DataFile([CallerFilePath] string here = "")
    {
        return Path.Combine(Path.GetDirectoryName(here), "..", "src", "Resources", "CardData.json");
    }

    private static void Popups()
    {
        foreach (string info in new[] { "MoneyInfoPopup", "DayInfoPopup", "StateInfoPopup", "ShootInfoPopup" })
        {
            Kit.Prefab<InfoPopupControl>("popup/" + info);
        }
        Kit.Prefab<ChoosePopup>("popup/ChoosePopup", p => p.chooseBtnList.AddRange(Buttons(p.transform, "", 3)));
        Kit.Prefab<RollPopupController>("popup/RollPopup", p =>
        {
            for (int i = 0; i < 2; i++)
            {
                p.effectDescList.Add(Filled<OneRollResultDesc>(p.transform, "desc" + i, d => d.existRollerList.AddRange(Many<Image>(d.transform, "face", 6))));
            }
            p.myRoller = Filled<RollerController>(p.transform, "roller");
            for (int i = 0; i < 6; i++)
            {
                p.myRoller.pointNumImgList.Add(new Sprite("face" + (i + 1)));
            }
        });
        Kit.Prefab<SliderPopup>("popup/SliderPopup", p =>
        {
            p.mySlider.maxValue = 100;
            p.consumeList.Add(Filled<TwoTextDesc>(p.transform, "consume0"));
            p.consumeList.Add(Filled<TwoTextDesc>(p.transform, "consume1"));
            p.getList.Add(Filled<TwoTextDesc>(p.transform, "get"));
            p.chestGoList.Add(Kit.Add<Image>(p.transform, "chest/chestImg").transform.parent.gameObject);
        });
        Kit.Prefab<NumberController>("popup/NumberPopup", p =>
        {
            p.inputNumList.AddRange(Many<Text>(p.transform, "input/slot", 4, "/Text"));
            p.operateImgList.AddRange(Many<Image>(p.transform, "op", 3));
            p.numBtnList.AddRange(Buttons(p.transform, "key", 9));
            p.hintGo.AddComponent<Text>();
        });
        Kit.Prefab<OneTalkUIController>("popup/LeftTalk");
        Kit.Prefab<OneTalkUIController>("popup/RightTalk");
    }

    /// <summary>A page of the phone: its component on the page object, fields filled.</summary>
    private static void Page<T>(GameObject go, System.Action<T> setup = null) where T : Component
    {
        T c = go.AddComponent<T>();
        Kit.Fill(c);
        setup?.Invoke(c);
    }

    private static T Filled<T>(Transform root, string path, System.Action<T> setup = null) where T : Component
    {
        T c = Kit.Add<T>(root, path);
        Kit.Fill(c);
        setup?.Invoke(c);
        return c;
    }

    private static List<T> Many<T>(Transform root, string prefix, int n, string suffix = "") where T : Component
    {
        List<T> list = new List<T>();
        for (int i = 0; i < n; i++)
        {
            list.Add(Kit.Add<T>(root, prefix + i + suffix));
        }
        return list;
    }

    /// <summary>Text buttons at prefix0, prefix1, ..., each its own label.</summary>
    private static List<Button> Buttons(Transform root, string prefix, int n)
    {
        List<Button> list = Many<Button>(root, prefix + "btn", n);
        list.ForEach(b => b.gameObject.AddComponent<Text>());
        return list;
    }

    /// <summary>The popups open now, oldest first.</summary>
    public static List<GameObject> Open(Board board)
    {
        return board.myUIFather.popupGoList.FindAll(g => g != null);
    }

    /// <summary>The player taps the answer so labelled on an open popup, and the popup closes.</summary>
    public static void Answer(Board board, string answer)
    {
        foreach (GameObject go in Open(board))
        {
            foreach (Button b in go.GetComponentsInChildren<Button>())
            {
                Text t = b.GetComponentInChildren<Text>();
                if (b.gameObject.activeInHierarchy && t != null && t.text == answer)
                {
                    Kit.Click(b);
                    Kit.Run(0.2f);
                    return;
                }
            }
        }
        Xunit.Assert.Fail("no open popup answers " + answer);
    }

    /// <summary>Texts of the card popups open now.</summary>
    public static List<string> Cards(Board board)
    {
        return Open(board).ConvertAll(g => g.GetComponent<ChoosePopup>() != null ? g.GetComponent<ChoosePopup>().contentText.text : g.name);
    }

    /// <summary>Days pass as the game passes them: the next event is an idle card, answered.</summary>
    public static void Idle(Board board, int days)
    {
        for (int i = 0; i < days; i++)
        {
            board.RandomACardToNextEvent();
            Answer(board, "好吧");
        }
    }

    /// <summary>The texts of the info popups shown now (money, day, state).</summary>
    public static List<string> Infos(Board board)
    {
        List<string> list = new List<string>();
        foreach (InfoPopupControl i in board.myUIFather.GetComponentsInChildren<InfoPopupControl>())
        {
            list.Add(i.infoText.text);
        }
        return list;
    }
}
