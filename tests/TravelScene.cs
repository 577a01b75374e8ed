/*
 * Builds the travel game controller for the host's "travel" scene. Register installs a builder
 * that makes the controller, fills it in with Build and then applies the caller's setup, so setup
 * overrides any value Build sets. Build sets the round, money and day numbers, hides the panels,
 * and adds the song and trunk templates, the bag slots, two shops with their goods, the mission
 * icons, the picture pools, the wall grooves, the album, the letter effects, the cats and the
 * bedroom's clean objects. The helpers each add one kind of child. Drop targets sit at fixed world
 * points so that drag tests can aim at them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "travel" scene's part of the assets: the controller with its shop, bag, music, picture wall
/// (letter, award, grooves, album) and bedroom, the goods on sale and the pictures a trip brings
/// back. Drop areas are laid out in world points: bag slots at y 200 (x -200, 0, 200), the trunk
/// at y -300, wall grooves at (-200, 200) and (200, 200), the album at y -300.
/// </summary>
public static class TravelScene
{
    /// <summary>
    /// Replaced on every build of the scene; null until ChangeScene has reached "travel".
    /// </summary>
    public static TravelGameController game;

    /// <summary>Registers "travel", built with the setup's changes; the scene is reached by ChangeScene(6).</summary>
    public static void Register(Action<TravelGameController> setup = null)
    {
        // The lambda runs when the scene is built, not at Register. Setup runs after Build, which
        // is how TravelTests changes currentRound and eachRoundMoney.
        UnityHost.RegisterScene("travel", () => game = Kit.Make<TravelGameController>("TravelGame", c =>
        {
            Build(c);
            setup?.Invoke(c);
        }));
    }

    private static void Build(TravelGameController c)
    {
        Transform t = c.transform;
        // TravelTests relies on these numbers: round 1 of 3, 100 money and 10 days per round, a
        // bedroom clean paying 5, and 100 as the letter drag length that a 150 drag clears and a
        // 90 drag does not.
        c.currentRound = 1;
        c.totalRound = 3;
        c.eachRoundMoney = 100;
        c.eachRoundDay = 10;
        c.timePassSpeed = 0.5f;
        c.minLeftDay = 2;
        c.letterDragLength = 100f;
        c.cleanAward = 5;
        c.minIrregular = 2;
        c.maxIrregular = 3;
        c.tipsTime = 1.5f;
        c.catMoveSpeed = 100f;
        // Tips in TravelTests reads this Text whenever goTips is active.
        Kit.Add<Text>(c.goTips.transform, "Text");
        Kit.Path(c.btnBag.transform, "notice");
        // Every object in this list starts hidden, and the tests treat each one becoming active as
        // the controller showing it.
        foreach (GameObject go in new[] { c.goTips, c.deadTips, c.bedroom, c.musicPanel, c.bagPanel, c.shopPanel, c.picturePanel, c.pictureMask, c.pictureInformationGroup, c.goChangeSceneEffect, c.letterGroup.gameObject, c.awardPivot.gameObject, c.btnLetter.gameObject })
        {
            go.SetActive(false);
        }
        c.animDeadTime = Kit.Add<DOTweenAnimation>(c.deadTips.transform, "anim");

        // The song template is child 0 of the scroll content, so TravelTests expects one more
        // child than there are songs.
        Transform song = Template(c.musicPanel.transform, "ScrollView", "bg", "name", "play", "pause", "choose");
        Kit.Add<Button>(song, "bg");
        Kit.Add<Text>(song, "name");

        Transform bag = c.bagPanel.transform;
        // Fifteen stars in three groups of five: i maps to group (i-1)/5+1 and star (i-1)%5+1. For
        // example, i=7 gives stargroup2/2 and i=15 gives stargroup3/5.
        for (int i = 1; i <= 15; i++)
        {
            Kit.Path(bag, "degree/stargroup" + ((i - 1) / 5 + 1) + "/" + ((i - 1) % 5 + 1));
        }
        Template(bag, "box/ScrollView", "1", "2", "3", "4");
        // The trunk's scroll view is 800 wide and 200 tall at world (0, -300), which is the area a
        // drag to y -300 lands in.
        Place(bag.Find("box/ScrollView"), 0f, -300f, 800f, 200f);
        Transform row = bag.Find("box/ScrollView/Viewport/Content/item");
        for (int i = 0; i < 4; i++)
        {
            // The template's four children sit 200 apart at local x -300, -100, 100 and 300.
            row.GetChild(i).localPosition = new Vector3(-300f + 200f * i, 0f, 0f);
        }
        // The left, middle and right bag slots at y 200 are the targets that Depart fills from
        // left to right.
        c.bagTargetLeft = Place(Kit.Path(bag, "left").transform, -200f, 200f);
        c.bagTargetMiddle = Place(Kit.Path(bag, "middle").transform, 0f, 200f);
        c.bagTargetRight = Place(Kit.Path(bag, "right").transform, 200f, 200f);

        c.shopRoot = new List<GameObject> { Shop(c, 0), Shop(c, 1) };
        // Shop 0 unlocks in round 1 and shop 1 in round 2, matched by index with shopRoot.
        c.shopUnlockRound = new List<int> { 1, 2 };
        // The arguments are slot, id, name, price, then the handsome, cute and secure values. Ids
        // 1xx sit in shop 0 and 2xx in shop 1, with the last two digits as the slot, which is the
        // rule TravelTests.Buy follows.
        Sell(c.shopRoot[0], 1, 101, "相机", 30, 2, 1, 0, GoodsType.Store);
        Sell(c.shopRoot[0], 2, 102, "地图", 60, 0, 2, 4, GoodsType.Store);
        Sell(c.shopRoot[0], 3, 103, "全家福", 10, 0, 0, 0, GoodsType.Gift);
        Sell(c.shopRoot[1], 1, 201, "帐篷", 90, 5, 5, 5, GoodsType.Store);

        // The round 1 mission is Water and lists good 102; the round 2 mission is History and
        // lists no goods.
        c.missionTips = new List<TravelGameController.MissionTips> { Mission(t, 1, PictureType.Water, 102), Mission(t, 2, PictureType.History) };
        c.starRequire = new List<TravelGameController.StarRequire>();
        foreach (PictureLevel level in new[] { PictureLevel.N, PictureLevel.R, PictureLevel.SR, PictureLevel.SSR })
        {
            // Each level's star range starts four above the previous level's and spans four
            // values, max = min + 3.
            int min = ((int)level - 1) * 4;
            c.starRequire.Add(new TravelGameController.StarRequire { level = level, min = min, max = min + 3 });
        }
        // Near pictures are received on day 6 and far ones on day 4. TravelTests expects the
        // letter when that many days remain.
        c.pictureLevelRecieveDay = new List<TravelGameController.PictureLevelDay>
        {
            new TravelGameController.PictureLevelDay { distance = PictureDistance.Near, min = 6, max = 6 },
            new TravelGameController.PictureLevelDay { distance = PictureDistance.Far, min = 4, max = 4 },
        };
        // Photo names each picture img1, img2 and so on by the pool's child count, so the single
        // pool gets img1 to img5 in call order and the double pool gets img1.
        Photo(c.sourcePictureSingle.transform, PicturePattern.Single, PictureLevel.N, PictureType.Water, PictureDistance.Near, 10, "小溪");
        Photo(c.sourcePictureSingle.transform, PicturePattern.Single, PictureLevel.R, PictureType.Water, PictureDistance.Near, 20, "湖泊");
        Photo(c.sourcePictureSingle.transform, PicturePattern.Single, PictureLevel.SSR, PictureType.Water, PictureDistance.Far, 100, "大海");
        Photo(c.sourcePictureSingle.transform, PicturePattern.Single, PictureLevel.R, PictureType.History, PictureDistance.Near, 20, "古城");
        Photo(c.sourcePictureSingle.transform, PicturePattern.Single, PictureLevel.SSR, PictureType.History, PictureDistance.Far, 100, "长城");
        Photo(c.sourcePictureDouble.transform, PicturePattern.Double, PictureLevel.N, PictureType.Water, PictureDistance.Near, 15, "合影");
        c.sourcePictureSingle.SetActive(false);
        c.sourcePictureDouble.SetActive(false);

        Transform wall = c.picturePanel.transform;
        // The 800 by 400 notice frame is centred on the grooves' row and starts hidden.
        c.noticeFrame = Place(Kit.Path(wall, "frame").transform, 0f, 200f, 800f, 400f);
        c.noticeFrame.gameObject.SetActive(false);
        c.pictureTargetGroove = new List<RectTransform> { Place(Kit.Path(wall, "groove1").transform, -200f, 200f), Place(Kit.Path(wall, "groove2").transform, 200f, 200f) };
        // SetParent with false keeps the local transform, so anything placed by world point has to
        // be placed after it is reparented.
        c.awardPivot.SetParent(wall, false);
        c.rightPivot.position = new Vector3(400f, 0f, 0f);
        // An empty scroll path makes the album pivot itself the scroll view. Each album cell
        // carries four star children, which TravelTests reads to check a picture's level.
        Template(c.albumPivot, "", "star1", "star2", "star3", "star4");
                c.albumPivot.SetParent(wall, false);
        // Placed after the reparent above, so its world point is not shifted by the wall's
        // transform.
        Place(c.albumPivot, 0f, -300f, 800f, 200f);
        Kit.Add<Text>(c.pictureInformationGroup.transform, "desc");
        c.lstLetterLight = new List<GameObject>();
        // Adds the information panel's four stars and the letter's four hidden lights.
        // lstLetterLight[0] shows once the letter is dragged open.
        for (int i = 1; i <= 4; i++)
        {
            Kit.Path(c.pictureInformationGroup.transform, "star" + i);
            c.lstLetterLight.Add(Kit.Path(c.letterGroup, "light" + i));
            c.lstLetterLight[i - 1].SetActive(false);
        }
        On<DOTweenAnimation>(c.letterGroup).duration = 1f;
        Stage2Scene.Anim(c.letterGroup, "letter", 1f).enabled = false;
        Stage2Scene.Anim(c.letterGroup, "letterhead", 0.5f).enabled = false;
        // Two tweens sit on the change-scene effect: On reuses one that is already there for id
        // "1", while id "2" is always added as a second component.
        DOTweenAnimation toBlack = On<DOTweenAnimation>(c.goChangeSceneEffect.transform);
        toBlack.id = "1";
        toBlack.duration = 0.5f;
        DOTweenAnimation fromBlack = c.goChangeSceneEffect.AddComponent<DOTweenAnimation>();
        fromBlack.id = "2";
        fromBlack.duration = 1f;

        // The moving cat gets an Animator and a Button; clicking it is what the meow test does.
        On<Animator>(c.moveCat);
        On<Button>(c.moveCat);
        c.lstCat = new List<GameObject> { Kit.Add<Button>(t, "cat1").gameObject, Kit.Add<Button>(t, "cat2").gameObject };
        c.cleanObj = new List<TravelGameController.CleanObj>();
        foreach (string thing in new[] { "bed", "desk" })
        {
            // Each bed or desk has a messy button, a tidy object and tips made from the thing's
            // name, which TravelTests compares with the shown tips.
            c.cleanObj.Add(new TravelGameController.CleanObj { irregular = Kit.Add<Button>(c.bedroom.transform, thing + "/messy"), regular = Kit.Path(c.bedroom.transform, thing + "/tidy"), tips = thing + "收拾好了" });
        }

        // A copy of FlowScene's end popup under the controller, named "endpopup" so that the
        // last-round test can find it by path.
        UI_End end = UnityEngine.Object.Instantiate(FlowScene.EndPopup(), t);
        end.name = "endpopup";
        end.gameObject.SetActive(false);
    }

    /// <summary>A hidden list item at root/scroll/Viewport/Content/item with the given children; root/scroll scrolls.</summary>
    private static Transform Template(Transform root, string scroll, params string[] children)
    {
        // An empty scroll makes root itself the scroll view, and the item path then starts at
        // Viewport.
        string path = scroll.Length == 0 ? "" : scroll + "/";
        Transform scrolled = scroll.Length == 0 ? root : Kit.Path(root, scroll).transform;
        On<ScrollRect>(scrolled);
        Transform item = Kit.Path(root, path + "Viewport/Content/item").transform;
        foreach (string child in children)
        {
            Kit.Path(item, child);
        }
        item.gameObject.SetActive(false);
        return item;
    }

    private static T On<T>(Transform t) where T : Component
    {
        // Returns the component the object already has or adds one, so repeated calls on the same
        // object give the same component.
        return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
    }

    private static RectTransform Place(Transform rect, float x, float y, float w = 100f, float h = 100f)
    {
        // The cast needs the object to carry a RectTransform. The point set is a world position,
        // not an anchored one, with a default size of 100 by 100.
        RectTransform rt = (RectTransform)rect;
        rt.position = new Vector3(x, y, 0f);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    private static GameObject Shop(TravelGameController c, int i)
    {
        // Shop i adds its lock, select and name objects at index i of the controller's lists, in
        // step with shopRoot.
        c.shopUnlockIcon.Add(Kit.Path(c.shopPanel.transform, "lock" + i));
        c.shopSelectIcon.Add(Kit.Path(c.shopPanel.transform, "select" + i));
        c.shopName.Add(Kit.Path(c.shopPanel.transform, "name" + i));
        GameObject shop = Kit.Add<ScrollRect>(c.shopPanel.transform, "shop" + i).gameObject;
        Kit.Path(shop.transform, "Viewport/Content");
        return shop;
    }

    private static void Sell(GameObject shop, int n, int id, string name, int price, int handsome, int cute, int secure, GoodsType type)
    {
        Transform item = Kit.Path(shop.transform, "Viewport/Content/item" + n).transform;
        Goods g = Kit.Add<Goods>(item, "goods");
        Kit.Add<Image>(item, "goods");
        g.id = id;
        g.itemName = name;
        // The description is the name plus a fixed suffix, which is what TravelTests expects
        // txtDesc to show when owned goods are clicked.
        g.desc = name + "：旅途用品";
        g.price = price;
        g.handsome = handsome;
        g.cute = cute;
        g.secure = secure;
        g.type = type;
        Kit.Add<Text>(item, "desc/Text");
        Kit.Add<Text>(item, "desc/prop");
        Kit.Add<Button>(item, "buy");
    }

    private static TravelGameController.MissionTips Mission(Transform root, int round, PictureType type, params int[] goods)
    {
        // The mission icon is a button with a hidden "chat" child that shows when the icon is
        // clicked.
        GameObject icon = Kit.Add<Button>(root, "mission" + round).gameObject;
        Kit.Path(icon.transform, "chat").SetActive(false);
        return new TravelGameController.MissionTips { round = round, type = type, showIcon = icon, goods = goods };
    }

    private static void Photo(Transform pool, PicturePattern pattern, PictureLevel level, PictureType type, PictureDistance distance, int money, string desc)
    {
        // The name is taken from the pool's child count before the new child is added.
        Picture p = Kit.Add<Picture>(pool, "img" + (pool.childCount + 1));
        On<Image>(p.transform);
        p.pattern = pattern;
        p.level = level;
        p.type = type;
        p.distance = distance;
        p.awardMoney = money;
        p.desc = desc;
    }
}
