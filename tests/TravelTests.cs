/*
 * Plays the travel game the way a player would. Travel registers the scene with an optional setup,
 * enters it with ChangeScene(6) and returns the built controller. Helpers then click its buttons,
 * drag goods and pictures to the world points that TravelScene lays out, and run simulated time.
 * Buy, Depart, OpenLetter and FinishRound chain into a whole round, and each one expects the
 * panels and timing that the step before it leaves. Money, days and door state are read back from
 * the controller's texts, and tips from goTips.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>K1-K7: the travel game (level 6), reached by ChangeScene(6).</summary>
public class TravelTests : GameTest
{
    private static TravelGameController Travel(Action<TravelGameController> setup = null)
    {
        TravelScene.Register(setup);
        GameScene.Instance.ChangeScene(6);
        // A 0.1 s run lets the round start, so its tips and texts are set before the first check.
        Kit.Run(0.1f);
        return TravelScene.game;
    }

    private static string Text(Component root, string path)
    {
        return root.transform.Find(path).GetComponent<Text>().text;
    }

    private static string Tips(TravelGameController g)
    {
        // Returns null while the tips are hidden, so Assert.Null(Tips(g)) means they have closed.
        return g.goTips.activeSelf ? Text(g.goTips.transform, "Text") : null;
    }

    private static bool Shown(Component root, string path)
    {
        return root.transform.Find(path).gameObject.activeSelf;
    }

    /// <summary>Buys goods by id (shop id / 100 - 1, item id % 100) through the shop's tabs.</summary>
    private static void Buy(TravelGameController g, params int[] ids)
    {
        Kit.Click(g.btnShop);
        foreach (int id in ids)
        {
            // The tab is chosen by id: ids below 200 use tab one. The shop index is id/100-1 and
            // the slot is id%100, so 201 means tab two, shopRoot[1], item1. The shop panel stays
            // open until the loop ends.
            Kit.Click(id < 200 ? g.tabShopOne : g.tabShopTwo);
            Kit.Click(g.shopRoot[id / 100 - 1].transform, "Viewport/Content/item" + id % 100 + "/buy");
        }
        Kit.Click(g.btnCloseShop);
    }

    private static Goods[] Trunk(TravelGameController g)
    {
        // Only goods under the trunk's content count; goods in a bag slot have a different parent.
        return g.bagPanel.transform.Find("box/ScrollView/Viewport/Content").GetComponentsInChildren<Goods>();
    }

    private static Goods Owned(TravelGameController g, int id)
    {
        // Searches the whole bag panel, slots included. It returns null once the goods are gone,
        // as after departing.
        return Array.Find(g.bagPanel.GetComponentsInChildren<Goods>(), x => x.id == id);
    }

    /// <summary>Drags the object from where it stands to the world point, then lets the frame end.</summary>
    private static void DragTo(Component c, float x, float y)
    {
        // The drag starts at the object's own world position, so the press lands on it.
        UnityHost.Drag(c.gameObject, c.transform.position, new Vector2(x, y));
        Kit.Run(0.05f);
    }

    private static int Stars(TravelGameController g, int group)
    {
        Transform stars = g.bagPanel.transform.Find("degree/stargroup" + group);
        int n = 0;
        for (int i = 0; i < stars.childCount; i++)
        {
            // Counts the active stars in one group, so a stat of 3 reads as 3 here.
            n += stars.GetChild(i).gameObject.activeSelf ? 1 : 0;
        }
        return n;
    }

    /// <summary>Buys the goods, bags them in the slots from left to right and sets off.</summary>
    private static void Depart(TravelGameController g, params int[] ids)
    {
        Buy(g, ids);
        Kit.Click(g.btnBag);
        for (int i = 0; i < ids.Length; i++)
        {
            // Slot i is aimed at x -200 + 200*i: index 0 is left, 1 middle, 2 right.
            DragTo(Owned(g, ids[i]), -200f + 200f * i, 200f);
        }
        Kit.Click(g.btnBagClose);
        Kit.Click(g.btnWait);
    }

    private static void WaitForLetter(TravelGameController g)
    {
        // Polls in 0.1 s steps, at most 60 of them (6 s), and stops as soon as the letter button
        // shows. If it never shows, the loop simply ends and the caller's later checks fail.
        for (int i = 0; i < 60 && !g.btnLetter.gameObject.activeSelf; i++)
        {
            Kit.Run(0.1f);
        }
    }

    private static GameObject Letter(TravelGameController g)
    {
        return g.letterGroup.Find("letter").gameObject;
    }

    /// <summary>Waits for the letter, taps it, drags it open once it has flown in, and waits for the award.</summary>
    private static void OpenLetter(TravelGameController g)
    {
        WaitForLetter(g);
        Kit.Click(g.btnLetter);
        // The letter needs about 1.7 s to fly in before a drag counts. The 150 drag is longer than
        // the 100 drag length, and 2.2 s lets the award be paid.
        Kit.Run(1.7f);
        UnityHost.Drag(Letter(g), Vector2.zero, new Vector2(150f, 0f));
        Kit.Run(2.2f);
    }

    /// <summary>Sends the award aside, closes the wall and waits out the round's days.</summary>
    private static void FinishRound(TravelGameController g)
    {
        // The first wait lets the award settle so the mask click is taken. The wait button then
        // lets the rest of the round's days run out within 3.2 s.
        Kit.Run(2f);
        Kit.Click(g.pictureMask.transform);
        Kit.Run(2.1f);
        Kit.Click(g.btnClosePicture);
        Kit.Click(g.btnWait);
        Kit.Run(3.2f);
    }

    private static Picture Award(TravelGameController g)
    {
        // The award picture is the first child of awardPivot.
        return g.awardPivot.GetChild(0).GetComponent<Picture>();
    }

    [Fact]
    public void ARoundStartsWithItsTipsMoneyDaysAndMissionBubble()
    {
        TravelGameController g = Travel();
        Assert.Equal("travel", UnityHost.activeScene);
        Assert.Equal("第1回合开始！", Tips(g));
        // Round, total rounds, money and days come from Build's numbers, plus the door text for a
        // round not yet started.
        Assert.Equal(new[] { "1", "3", "100", "10", "准备出门啦" }, new[] { g.txtCurrentRound.text, g.txtTotalRound.text, g.txtCurrentMoney.text, g.txtRemainDay.text, g.txtDoor.text });
        Assert.True(g.missionTips[0].showIcon.activeSelf);
        Assert.False(g.missionTips[1].showIcon.activeSelf);
        // Waiting is disabled until goods are in the bag.
        Assert.False(g.btnWait.interactable);
        Kit.Click(g.missionTips[0].showIcon.transform);
        Assert.True(Shown(g.missionTips[0].showIcon.transform, "chat"));
        // The mission's chat bubble hides again within 2.1 s, and the round's tips are gone by
        // then.
        Kit.Run(2.1f);
        Assert.False(Shown(g.missionTips[0].showIcon.transform, "chat"));
        Assert.Null(Tips(g));
    }

    [Fact]
    public void TheMusicPanelPlaysAndPausesATrackAndACatMeowsAtMostOnceASecond()
    {
        TravelGameController g = Travel();
        Kit.Click(g.btnMusic);
        Transform songs = g.musicPanel.transform.Find("ScrollView/Viewport/Content");
        Assert.Equal(1 + AudioBackgroundConfig.max, songs.childCount);
        // Child 0 is the template, so a song's row is 1 plus its index.
        Transform song = songs.GetChild(1 + AudioBackgroundConfig.level1);
        Kit.Click(song, "bg");
        AudioSource music = FlowScene.Music();
        Assert.Equal(AudioPath.bgLevel1, music.clip.name);
        Assert.True(music.isPlaying);
        Assert.True(Shown(song, "choose"));
        // A second click on the playing song pauses it and hides its "choose" mark.
        Kit.Click(song, "bg");
        Assert.False(music.isPlaying);
        Assert.False(Shown(song, "choose"));
        Kit.Click(g.musicMask.transform);
        Assert.False(g.musicPanel.activeSelf);

        foreach (string path in new[] { AudioPath.cat1, AudioPath.cat2, AudioPath.cat3, AudioPath.cat4 })
        {
            // Every cat clip is registered with length 5, so meows counts the UISound sources
            // holding a 5 s clip.
            UnityHost.RegisterResource(path, new AudioClip(path, 5f));
        }
        AudioSource[] slots = AudioManager.Instance.transform.Find("UISound").GetComponentsInChildren<AudioSource>();
        Func<int> meows = () => Array.FindAll(slots, a => a.clip != null && a.clip.length == 5f).Length;
        Assert.Single(g.lstCat, x => x.activeSelf);
        // Only one of the two cats is active; clicking it and then moveCat plays one meow. After
        // 1.1 s a second click plays another.
        Kit.Click(g.lstCat.Find(x => x.activeSelf).transform);
        Kit.Click(g.moveCat);
        Assert.Equal(1, meows());
        Kit.Run(1.1f);
        Kit.Click(g.moveCat);
        Assert.Equal(2, meows());
    }

    [Fact]
    public void TheShopSellsWhileMoneyLastsAndSaysWhenItIsShort()
    {
        TravelGameController g = Travel();
        Kit.Click(g.btnShop);
        Assert.True(g.shopRoot[0].activeSelf);
        Assert.True(g.shopUnlockIcon[1].activeSelf);
        // The camera's line is built from its handsome, cute and secure values 2, 1 and 0.
        Assert.Equal("帅气度 +2   可爱度 +1   安全度 +0", Text(g.shopRoot[0].transform, "Viewport/Content/item1/desc/prop"));
        Kit.Click(g.shopRoot[0].transform, "Viewport/Content/item2/buy");
        Assert.Equal("获得地图", Tips(g));
        // Money trace: 100 minus 60 for the map and 30 for the camera leaves 10. A second camera
        // costs 30, so the buy is refused and the money stays 10.
        Kit.Click(g.shopRoot[0].transform, "Viewport/Content/item1/buy");
        Assert.Equal("10", g.txtCurrentMoney.text);
        Kit.Click(g.shopRoot[0].transform, "Viewport/Content/item1/buy");
        Assert.Equal("余额不足", Tips(g));
        Assert.Equal("10", g.txtCurrentMoney.text);
        Kit.Click(g.shopMask.transform);
        Assert.False(g.shopPanel.activeSelf);
        Kit.Click(g.btnBag);
        // Bought goods land in the trunk in the order they were bought.
        Assert.Equal(new[] { 101, 102 }, Array.ConvertAll(Trunk(g), x => x.id));
    }

    [Theory]
    [InlineData(1, 0)]
    [InlineData(2, 1)]
    public void TheShopOpensOnTheLastUnlockedTabAndLockedTabsIgnoreTaps(int round, int opens)
    {
        TravelGameController g = Travel(c => c.currentRound = round);
        Kit.Click(g.btnShop);
        // Round 1 opens shop 0 and round 2 opens shop 1. In round 1 the locked second tab ignores
        // the tap, so shop 1 stays hidden.
        Assert.True(g.shopRoot[opens].activeSelf);
        Kit.Click(g.tabShopOne);
        Kit.Click(g.tabShopTwo);
        Assert.Equal(round >= 2, g.shopRoot[1].activeSelf);
        Assert.Equal(round < 2, g.shopUnlockIcon[1].activeSelf);
    }

    [Fact]
    public void GoodsDraggedIntoTheBagSlotsLightTheStarsAndBackInTheTrunkPutThemOut()
    {
        TravelGameController g = Travel();
        Buy(g, 101, 102);
        Kit.Click(g.btnBag);
        Assert.True(g.btnBag.transform.Find("notice").gameObject.activeSelf);
        DragTo(Owned(g, 101), -200f, 200f);
        DragTo(Owned(g, 102), 0f, 200f);
        Assert.Same(g.bagTargetLeft, Owned(g, 101).transform.parent);
        // Stars add up per group: camera 2/1/0 plus map 0/2/4 gives 2/3/4. Moving the map back to
        // the trunk leaves the camera's 2/1/0.
        Assert.Equal(new[] { 2, 3, 4 }, new[] { Stars(g, 1), Stars(g, 2), Stars(g, 3) });
        // Bagging any goods enables waiting and hides the bag button's notice.
        Assert.True(g.btnWait.interactable);
        Assert.False(g.btnBag.transform.Find("notice").gameObject.activeSelf);
        DragTo(Owned(g, 102), 0f, -300f);
        Assert.Equal(new[] { 2, 1, 0 }, new[] { Stars(g, 1), Stars(g, 2), Stars(g, 3) });
        Assert.Equal(new[] { 102 }, Array.ConvertAll(Trunk(g), x => x.id));
    }

    [Fact]
    public void ShopGoodsAreNeitherDraggedNorClickedTrunkGoodsShowTheirDescriptionBaggedOnesDoNot()
    {
        TravelGameController g = Travel();
        Kit.Click(g.btnShop);
        Goods onSale = g.shopRoot[0].transform.Find("Viewport/Content/item1/goods").GetComponent<Goods>();
        DragTo(onSale, -200f, 200f);
        Kit.Click(onSale);
        // Goods on sale neither move to a slot nor show a description; they keep their shop
        // parent.
        Assert.Equal(0, g.bagTargetLeft.childCount);
        Assert.Empty(g.txtDesc.text);
        Assert.Same(g.shopRoot[0].transform.Find("Viewport/Content/item1"), onSale.transform.parent);
        Kit.Click(g.shopRoot[0].transform, "Viewport/Content/item1/buy");
        Kit.Click(g.btnCloseShop);
        Kit.Click(g.btnBag);
        Kit.Click(Owned(g, 101));
        Assert.Equal("相机：旅途用品", g.txtDesc.text);
        DragTo(Owned(g, 101), 0f, 200f);
        Kit.Click(g.bagMask.transform);
        Kit.Click(g.btnBag);
        Kit.Click(Owned(g, 101));
        // Once goods are in a slot, clicking them leaves the description empty.
        Assert.Empty(g.txtDesc.text);
    }

    [Fact]
    public void AnOccupiedSlotSwapsWithGoodsFromTheTrunkButSendsBackGoodsFromAnotherSlot()
    {
        TravelGameController g = Travel();
        Buy(g, 101, 102);
        Kit.Click(g.btnBag);
        DragTo(Owned(g, 101), -200f, 200f);
        // Goods from the trunk dropped on an occupied slot take it, and the slot's goods go back
        // to the trunk.
        DragTo(Owned(g, 102), -200f, 200f);
        Assert.Same(g.bagTargetLeft, Owned(g, 102).transform.parent);
        Assert.Equal(new[] { 101 }, Array.ConvertAll(Trunk(g), x => x.id));
        DragTo(Owned(g, 101), 0f, 200f);
        // Goods dragged from one slot onto another occupied slot return to their own slot, so 102
        // stays left.
        DragTo(Owned(g, 102), 0f, 200f);
        Assert.Same(g.bagTargetLeft, Owned(g, 102).transform.parent);
        DragTo(Owned(g, 102), 200f, 200f);
        Assert.Same(g.bagTargetRight, Owned(g, 102).transform.parent);
        DragTo(Owned(g, 101), -200f, 200f);
        // Camera and map end up bagged again, so the totals are back to 2/3/4.
        Assert.Equal(new[] { 2, 3, 4 }, new[] { Stars(g, 1), Stars(g, 2), Stars(g, 3) });
    }

    [Fact]
    public void DepartingPassesTheDaysAndCleaningTheBedroomPaysWhileTimeWaits()
    {
        TravelGameController g = Travel();
        float catX = g.moveCat.anchoredPosition.x;
        Depart(g, 101);
        Assert.Equal("外出旅行中", g.txtDoor.text);
        Assert.False(g.btnBag.gameObject.activeSelf);
        Assert.False(g.btnShop.interactable);
        // Departing takes the bagged goods away and locks the shop and bag.
        Assert.Null(Owned(g, 101));
        Kit.Run(1.05f);
        // Two days pass in about 1.05 s (10 to 8), and the cat has moved more than 100 to the
        // left.
        Assert.Equal("8", g.txtRemainDay.text);
        Assert.True(g.moveCat.anchoredPosition.x < catX - 100f);
        Kit.Click(g.doorGoIn);
        Assert.True(g.bedroom.activeSelf);
        TravelGameController.CleanObj messy = g.cleanObj.Find(x => x.irregular.gameObject.activeSelf);
        Kit.Click(messy.irregular);
        // Cleaning pays the 5 clean award: 100 - 30 + 5 = 75.
        Assert.Equal("75", g.txtCurrentMoney.text);
        Assert.True(messy.regular.activeSelf);
        Assert.Equal(messy.tips, Tips(g));
        Kit.Run(1f);
        // Time stands still while the bedroom is open: still 8 after 1 s, then 7 within 0.55 s of
        // going out.
        Assert.Equal("8", g.txtRemainDay.text);
        Kit.Click(g.doorGoOut);
        Assert.False(g.bedroom.activeSelf);
        Kit.Run(0.55f);
        Assert.Equal("7", g.txtRemainDay.text);
    }

    [Fact]
    public void TheLetterArrivesOnItsDayIsDraggedOpenAndPaysItsAwardPicture()
    {
        TravelGameController g = Travel();
        Depart(g, 101);
        WaitForLetter(g);
        // The award is a near picture, so the letter comes with 6 days left.
        Assert.Equal("6", g.txtRemainDay.text);
        Assert.Equal("有来信", g.txtDoor.text);
        Assert.False(g.btnPictureWall.interactable);
        Kit.Click(g.btnLetter);
        Kit.Run(0.6f);
        Assert.True(g.picturePanel.activeSelf);
        Assert.False(g.btnClosePicture.gameObject.activeSelf);
        Kit.Run(1.1f);
        // A leftward drag of 150 also opens the letter once it has flown in, and it lights the
        // first letter light.
        UnityHost.Drag(Letter(g), Vector2.zero, new Vector2(-150f, 0f));
        Assert.True(g.lstLetterLight[0].activeSelf);
        Kit.Run(2.2f);
        Assert.False(Letter(g).activeSelf);
        Assert.Equal("奖励  10  钱", g.txtAwardMoney.text);
        // The water picture's award of 10 brings money from 70 to 80.
        Assert.Equal("80", g.txtCurrentMoney.text);
        Assert.Equal("小溪", Text(g.pictureInformationGroup.transform, "desc"));
        Kit.Click(g.pictureMask.transform);
        // A mask click before the award has settled does nothing; after 2 s the next click sends
        // the award aside.
        Assert.True(g.pictureMask.activeSelf);
        Kit.Run(2f);
        Kit.Click(g.pictureMask.transform);
        Kit.Run(2.1f);
        Assert.True(g.btnClosePicture.gameObject.activeSelf);
        Picture award = Award(g);
        DragTo(award, -200f, 200f);
        // Dropping the award on the first groove at (-200, 200) puts it on the wall.
        Assert.Same(g.pictureTargetGroove[0], award.transform.parent);
        Assert.Equal(PicturePosition.AtWall, award.positionStatus);
        Kit.Click(g.btnClosePicture);
        Assert.Equal("快回来了", g.txtDoor.text);
    }

    [Fact]
    public void TheLetterOpensOnlyOnceItHasFlownInAndByALongEnoughDrag()
    {
        TravelGameController g = Travel();
        Depart(g, 101);
        WaitForLetter(g);
        Kit.Run(3f);
        // With the letter left unopened, the days stop at 2, which is minLeftDay.
        Assert.Equal("2", g.txtRemainDay.text);
        Kit.Click(g.btnLetter);
        Kit.Run(0.6f);
        // The drag after 0.6 s is too early, and the one after the flight is only 90, under the
        // drag length of 100. So the letter stays shut, no light shows and no award is paid.
        UnityHost.Drag(Letter(g), Vector2.zero, new Vector2(150f, 0f));
        Kit.Run(1.1f);
        UnityHost.Drag(Letter(g), Vector2.zero, new Vector2(90f, 0f));
        Kit.Run(2.2f);
        Assert.False(g.lstLetterLight[0].activeSelf);
        Assert.True(Letter(g).activeSelf);
        Assert.Equal("70", g.txtCurrentMoney.text);
    }

    [Theory]
    [InlineData(1, new[] { 101 }, "小溪", "6")]
    [InlineData(1, new[] { 102 }, "大海", "4")]
    [InlineData(1, new[] { 101, 103 }, "合影", "6")]
    [InlineData(2, new[] { 101 }, "古城", "6")]
    [InlineData(2, new[] { 201, 101 }, "长城", "4")]
    public void TheAwardFollowsTheMissionGoodsTheCappedStarsAndAHomeGift(int round, int[] goods, string picture, string letterDay)
    {
        // With 200 per round every listed set of goods is affordable. The expected letter day
        // follows the picture's distance: 6 for near pictures, 4 for far ones.
        TravelGameController g = Travel(c =>
        {
            c.currentRound = round;
            c.eachRoundMoney = 200;
        });
        Depart(g, goods);
        Assert.Equal(picture, Award(g).desc);
        WaitForLetter(g);
        Assert.Equal(letterDay, g.txtRemainDay.text);
    }

    [Fact]
    public void PicturesMoveBetweenWallAndAlbumAndATapEnlargesOne()
    {
        TravelGameController g = Travel(c =>
        {
            Picture p = Kit.Add<Picture>(c.pictureTargetGroove[0], "photo");
            p.gameObject.AddComponent<Image>();
            p.positionStatus = PicturePosition.AtWall;
            p.level = PictureLevel.SR;
            p.desc = "雪山";
        });
        Kit.Click(g.btnPictureWall);
        Kit.Run(0.6f);
        Picture photo = g.pictureTargetGroove[0].GetComponentInChildren<Picture>();
        Assert.True(g.btnClosePicture.gameObject.activeSelf);
        DragTo(photo, 0f, -300f);
        Transform cell = photo.transform.parent;
        Assert.Equal(PicturePosition.InAlbum, photo.positionStatus);
        // An SR picture shows three of its album cell's four stars.
        Assert.Equal(new[] { true, true, true, false }, Array.ConvertAll(new[] { 1, 2, 3, 4 }, i => Shown(cell, "star" + i)));
        Assert.Equal(0, g.pictureTargetGroove[0].childCount);
        DragTo(photo, 200f, 200f);
        Assert.Same(g.pictureTargetGroove[1], photo.transform.parent);
        // Moving the photo back to the wall destroys its album cell, and the destroyed cell
        // compares equal to null.
        Assert.True(cell == null);
        DragTo(photo, 600f, 600f);
        Assert.Same(g.pictureTargetGroove[1], photo.transform.parent);
        // A drop outside every target sends the photo back to its groove at (200, 200).
        Assert.Equal(new Vector3(200f, 200f, 0f), photo.transform.position);
        Kit.Click(photo);
        Kit.Run(1.1f);
        // A tap shows a copy at scale 5 in albumShowPivot along with the picture's description. A
        // mask click removes it and leaves the photo on the wall.
        Assert.Equal(new Vector3(5f, 5f, 5f), g.albumShowPivot.GetChild(0).localScale);
        Assert.Equal("雪山", Text(g.pictureInformationGroup.transform, "desc"));
        Kit.Click(g.pictureMask.transform);
        Kit.Run(0.05f);
        Assert.Equal(0, g.albumShowPivot.childCount);
        Assert.Equal(PicturePosition.AtWall, photo.positionStatus);
        Kit.Click(g.btnClosePicture);
        Assert.Equal("准备出门啦", g.txtDoor.text);
    }

    [Fact]
    public void ARoundEndsOnItsLastDayAfterTheLetterAndTheNextAddsItsMoney()
    {
        TravelGameController g = Travel();
        Depart(g, 101);
        OpenLetter(g);
        FinishRound(g);
        // Money trace: 100 - 30 + 10 award = 80, plus the next round's 100 gives 180. Days are
        // reset to 10.
        Assert.Equal(new[] { "2", "180", "10", "准备出门啦" }, new[] { g.txtCurrentRound.text, g.txtCurrentMoney.text, g.txtRemainDay.text, g.txtDoor.text });
        Assert.Equal("第2回合开始！", Tips(g));
        Assert.True(g.missionTips[1].showIcon.activeSelf);
        // Round 2 unlocks the second shop and shows the second mission icon.
        Assert.False(g.shopUnlockIcon[1].activeSelf);
        Assert.False(g.btnWait.interactable);
        // The passing of the round has moved the award into the album; the true argument also
        // finds inactive children.
        Assert.Equal("小溪", g.albumPivot.Find("Viewport/Content").GetComponentInChildren<Picture>(true).desc);
    }

    [Fact]
    public void PastTheLastRoundTheEndPopupSavesTheChapterAndLeadsHome()
    {
        // Starting at round 3, the last of totalRound, makes the round's end show the end popup
        // instead of a new round.
        TravelGameController g = Travel(c => c.currentRound = 3);
        Depart(g, 101);
        OpenLetter(g);
        FinishRound(g);
        UI_End end = g.transform.Find("endpopup").GetComponent<UI_End>();
        Assert.True(end.gameObject.activeSelf);
        Assert.Equal("儿身之所向，乃母心之所往", Text(end, "success/Image/Text"));
        // The end popup stores 6, the travel level, under "unlockchapter", and next leads to
        // "home" within 3.2 s.
        Assert.Equal(6, PlayerPrefs.GetInt("unlockchapter"));
        Kit.Click(end, "success/next");
        Kit.Run(3.2f);
        Assert.Equal("home", UnityHost.activeScene);
    }
}
