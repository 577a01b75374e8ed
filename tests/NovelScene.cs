using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The novel-writing scene's part of the assets: the event hub, the controller with its four parts
/// (only the first shown), the result panel, the part switcher, the card shop and the info popup.
/// The hand's first two cards are the test's (cardList), set before the first frame.
/// </summary>
public static class NovelScene
{
    public static CreateController Build()
    {
        Kit.Make<CreateEventManager>("events");
        return Kit.Make<CreateController>("novel", c =>
        {
            c.maxOperateCard = 5;
            for (int i = 0; i < 4; i++)
            {
                NovelPart part = Kit.Add<NovelPart>(c.transform, "parts/" + i);
                Kit.Fill(part);
                part.processSlider.maxValue = 100;
                for (int r = 0; r < 4; r++)
                {
                    part.rankImgList.Add(new Sprite(((NOVEL_RANK)r).ToString()));
                }
                part.gameObject.SetActive(i == 0);
                c.myNovelPartList.Add(part);
            }
            c.myNovelPart = c.myNovelPartList[0];
            for (int i = 0; i < 5; i++)
            {
                c.deleteCardBtnList.Add(Kit.Add<Button>(c.deleteFatherGo.transform, i.ToString()));
            }
            Kit.Fill(c.gameOverGo.AddComponent<GameOverCtrl>());
            c.gameOverGo.SetActive(false);
            MovePartControl move = c.changePartGo.AddComponent<MovePartControl>();
            Kit.Fill(move);
            for (int i = 0; i < 4; i++)
            {
                move.changeBtnList.Add(Kit.Add<Button>(c.changePartGo.transform, "part" + i));
            }
            c.changePartGo.SetActive(false);
            StoreController store = Kit.Add<StoreController>(c.transform, "store");
            Kit.Fill(store);
            store.reloadCost = 2;
            store.reloadCardNum = 2;
            for (int i = 0; i < 2; i++)
            {
                store.buyBtnList.Add(Kit.Add<Button>(store.cardFather.transform, i + "/buy"));
                store.priceTextList.Add(Kit.Add<Text>(store.transform, "price" + i));
            }
            store.gameObject.SetActive(false);
            c.popInfoGo = UnityHost.Asset(() => Kit.Make<Text>("pop").gameObject);
        });
    }

    /// <summary>A card template (a prefab: no lifecycle) with its button and, given hearts, its heart label.</summary>
    public static T Card<T>(Action<T> setup = null, int hearts = 0) where T : BaseCreateCard
    {
        return UnityHost.Asset(() => Kit.Make<T>(typeof(T).Name, t =>
        {
            t.gameObject.AddComponent<Button>();
            t.hasHeart = hearts > 0;
            t.heartVale = hearts;
            Kit.Add<Text>(t.transform, "heart/heartText");
            if (setup != null)
            {
                setup(t);
            }
        }));
    }

    /// <summary>Starts the scene with these two cards in hand and runs its first frame.</summary>
    public static CreateController Play(params Component[] hand)
    {
        CreateController c = Build();
        c.cardList = new List<GameObject> { hand[0].gameObject, hand[1].gameObject };
        Kit.Run(UnityHost.FrameTime);
        return c;
    }

    /// <summary>The hand's card of type T.</summary>
    public static T Hand<T>(CreateController c) where T : BaseCreateCard
    {
        return c.currentCardList.Find(g => g.GetComponent<T>() != null).GetComponent<T>();
    }

    /// <summary>Taps the hand's card of type T and runs a frame.</summary>
    public static void Tap<T>(CreateController c) where T : BaseCreateCard
    {
        Kit.Click(Hand<T>(c));
        Kit.Run(UnityHost.FrameTime);
    }

    /// <summary>The info popup's message now shown, or null.</summary>
    public static string Popup(CreateController c)
    {
        Text t = c.transform.Find("pop(Clone)")?.GetComponent<Text>();
        return t == null ? null : t.text;
    }
}
