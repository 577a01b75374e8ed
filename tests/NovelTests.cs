/*
 * Drives the novel-writing scene from NovelScene with card taps, button clicks and simulated time,
 * then checks the controller's labels and objects. Most scenes start with a two-card hand: a
 * WriteCard that adds progress and quality, and a GousiCard that spends days and grants
 * inspiration. NovelScene.Tap clicks the hand's card of a type and runs one frame, so each tap's
 * effect is visible to the next assertion. Shop builds a scene in which the plan card opens the
 * card shop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>L1-L3: the novel-writing game, its scene built as the scene asset holds it.</summary>
public class NovelTests : GameTest
{
    /// <summary>
    /// Builds a WriteCard template that adds process and quality on each use. Given hearts above
    /// zero, it gets that many uses, which its heart label counts down.
    /// </summary>
    private static WriteCard Write(int process, int quality, int hearts = 0)
    {
        return NovelScene.Card<WriteCard>(w => { w.addProcess = process; w.addQuality = quality; }, hearts);
    }

    private static GousiCard Gousi(int days, int inspire = 3)
    {
        return NovelScene.Card<GousiCard>(g => { g.consumeDay = days; g.getInspire = inspire; });
    }

    private static Text Label(Component c, string path)
    {
        return c.transform.Find(path).GetComponent<Text>();
    }

    [Fact]
    public void CardsWriteThePartAndDayZeroOpensTheResultThenTheNextPart()
    {
        // The day counter starts at 30. Each write tap costs one day, so two taps leave 28, and
        // the 14-day Gousi card brings it to 14. The Gousi card's second tap brings the count to
        // zero, which opens the result panel.
        CreateController c = NovelScene.Play(Write(50, 3, 2), Gousi(14));
        NovelPart part = c.myNovelPartList[0];
        Assert.Equal("30", c.dayText.text);
        NovelScene.Tap<WriteCard>(c);
        Assert.Equal("50%", part.processText.text);
        Assert.Equal("15/25", part.qualityText.text);
        Assert.Equal("29", c.dayText.text);
        Assert.Equal("1", Label(NovelScene.Hand<WriteCard>(c), "heart/heartText").text);
        NovelScene.Tap<WriteCard>(c);
        Assert.Equal("100%", part.processText.text);
        Assert.Equal(NOVEL_RANK.C, part.rank);
        Assert.Equal("5/35", part.qualityText.text);
        // After its second use the two-heart write card is out of hearts and has left the hand.
        Assert.Single(c.currentCardList);
        NovelScene.Tap<GousiCard>(c);
        Assert.Equal("14", c.dayText.text);
        Assert.Equal("3", c.inspireText.text);
        Assert.False(c.gameOverGo.activeSelf);
        NovelScene.Tap<GousiCard>(c);
        GameOverCtrl result = c.gameOverGo.GetComponent<GameOverCtrl>();
        Assert.True(c.gameOverGo.activeSelf);
        Assert.Equal("进度完成\n 品质达到", result.descText.text);
        // Next hides the result, makes part 1 current with its own target text and a fresh 30
        // days, and marks part 0 finished.
        Kit.Click(result.nextBtn);
        Assert.False(c.gameOverGo.activeSelf);
        Assert.True(c.myNovelPartList[1].gameObject.activeSelf);
        Assert.Same(c.myNovelPartList[1], c.myNovelPart);
        Assert.Equal("1", c.currentPartText.text);
        Assert.Equal(c.targetStringList[1], c.targetText.text);
        Assert.Equal("30", c.dayText.text);
        Assert.True(part.finishGo.activeSelf);
    }

    /// <summary>
    /// Each case gives the last part played, the write card's progress and quality, and the
    /// expected result text. Progress 50 leaves part 0 unfinished, quality 1 misses part 0's rank,
    /// and quality 6 passes part 0 but misses part 1's.
    /// </summary>
    [Theory]
    [InlineData(0, 50, 5, "进度未完成\n 品质达到")]
    [InlineData(0, 100, 1, "进度完成\n 品质未达到")]
    [InlineData(1, 100, 6, "进度完成\n 品质未达到")]
    public void APartShortOfProgressOrRankFailsWithNoWayOn(int part, int process, int quality, string text)
    {
        // Gousi(29) plus the write card's one day uses all 30 days, so one tap of each card ends a
        // part.
        CreateController c = NovelScene.Play(Write(process, quality), Gousi(29));
        GameOverCtrl result = c.gameOverGo.GetComponent<GameOverCtrl>();
        for (int i = 0; i <= part; i++)
        {
            // Part 0 passes at rank C; part 1 asks for B.
            if (i > 0)
            {
                Kit.Click(result.nextBtn);
                Kit.Run(UnityHost.FrameTime);
            }
            NovelScene.Tap<WriteCard>(c);
            NovelScene.Tap<GousiCard>(c);
        }
        Assert.Equal(text, result.descText.text);
        Assert.False(result.nextBtn.gameObject.activeSelf);
    }

    [Fact]
    public void ACardRefusedByItsCheckCostsNothing()
    {
        CreateController c = NovelScene.Play(Write(100, 1, 3), Gousi(1));
        NovelScene.Tap<WriteCard>(c);
        NovelScene.Tap<WriteCard>(c);
        Assert.Equal("进度已满，无法操作", NovelScene.Popup(c));
        // Only the first tap spent a day (30 to 29) and a heart (3 to 2). The refused second tap
        // spent neither.
        Assert.Equal("29", c.dayText.text);
        Assert.Equal("2", Label(NovelScene.Hand<WriteCard>(c), "heart/heartText").text);
        Kit.Run(1f);
        Assert.Null(NovelScene.Popup(c));
    }

    [Fact]
    public void QualityCarriesOverRanksAndStopsAtTheTopRank()
    {
        // One tap of 40 quality reaches rank A at once. The sprite is named "A" because
        // NovelScene.Build names each rank sprite after its NOVEL_RANK value.
        CreateController c = NovelScene.Play(Write(10, 40), Gousi(1));
        NovelScene.Tap<WriteCard>(c);
        Assert.Equal(NOVEL_RANK.A, c.myNovelPart.rank);
        Assert.Equal("A", c.myNovelPart.rankImg.sprite.name);
        Assert.Equal("95/55", c.myNovelPart.qualityText.text);
    }

    [Fact]
    public void AnInspirationCardWorksEachDayPassedAndLeavesOnItsLast()
    {
        LingganCard linggan = NovelScene.Card<LingganCard>(l => { l.days = 2; l.addInspire = 2; });
        CreateController c = NovelScene.Play(linggan, Gousi(3, 1));
        NovelScene.Tap<GousiCard>(c);
        // The 5 fits 1 from Gousi(3, 1) plus 2 on each of the inspiration card's 2 days. The day
        // counter reads 30 - 3 = 27, and the spent inspiration card has left the hand.
        Assert.Equal("5", c.inspireText.text);
        Assert.Equal("27", c.dayText.text);
        Assert.Single(c.currentCardList);
        NovelScene.Tap<GousiCard>(c);
        Assert.Equal("6", c.inspireText.text);
    }

    [Fact]
    public void FinishingTheLastPartEndsOnIt()
    {
        // Full progress and quality 21 pass every part, and 1 + 29 days end each part after one
        // tap of each card.
        CreateController c = NovelScene.Play(Write(100, 21), Gousi(29));
        GameOverCtrl result = c.gameOverGo.GetComponent<GameOverCtrl>();
        for (int part = 0; part < 4; part++)
        {
            NovelScene.Tap<WriteCard>(c);
            NovelScene.Tap<GousiCard>(c);
            Assert.Equal("进度完成\n 品质达到", result.descText.text);
            Kit.Click(result.nextBtn);
            Kit.Run(UnityHost.FrameTime);
        }
        Assert.Equal(3, c.currentPart);
        Assert.Same(c.myNovelPartList[3], c.myNovelPart);
        Assert.False(c.gameOverGo.activeSelf);
    }

    /// <summary>A hand of the plan card and an inspiration card, the shop selling a practice card (2 uses for 4).</summary>
    private static CreateController Shop(int inspire)
    {
        CreateController c = NovelScene.Build();
        StoreController store = c.transform.Find("store").GetComponent<StoreController>();
        // The template has one heart, but maxHeartList and priceList give the dealt copy 2 hearts
        // and a price of 4.
        store.cardPool.Add(NovelScene.Card<PraticeCard>(p =>
        {
            p.addWrite = 1;
            p.maxHeartList = new List<int> { 2 };
            p.priceList = new List<int> { 4 };
        }, 1).gameObject);
        JIhuaCard plan = NovelScene.Card<JIhuaCard>(j => j.storeGo = store.gameObject);
        c.cardList = new List<GameObject> { plan.gameObject, Gousi(1, inspire).gameObject };
        Kit.Run(UnityHost.FrameTime);
        // The Gousi card is tapped first so it grants the test's inspiration. The plan card then
        // opens the shop, and half a second lets the deal finish.
        NovelScene.Tap<GousiCard>(c);
        NovelScene.Tap<JIhuaCard>(c);
        Kit.Run(0.5f);
        return c;
    }

    [Fact]
    public void TheShopDealsReloadsForInspirationAndSellsIntoTheHand()
    {
        // Each reload costs 2, per reloadCost in NovelScene, so two reloads take 10 to 6. The buy
        // at price 4 then takes 6 to 2.
        CreateController c = Shop(10);
        StoreController store = c.transform.Find("store").GetComponent<StoreController>();
        Assert.True(store.gameObject.activeSelf);
        Transform slot = store.cardFather.transform.GetChild(0);
        GameObject dealt = slot.GetChild(0).gameObject;
        Assert.NotNull(dealt.GetComponent<PraticeCard>());
        Assert.Equal("4", store.priceTextList[0].text);
        Assert.Equal("2", Label(dealt.transform, "heart/heartText").text);
        // A second reload within the 0.4 s deal still leaves one card a slot.
        Kit.Click(store.reloadBtn);
        Kit.Click(store.reloadBtn);
        Assert.Equal("6", c.inspireText.text);
        Kit.Run(0.5f);
        Assert.False(dealt != null);
        // The two children are the slot's buy button, which NovelScene puts under the slot, and
        // one dealt card.
        Assert.Equal(2, slot.childCount);
        Kit.Click(store.buyBtnList[1]);
        Kit.Run(UnityHost.FrameTime);
        Assert.Equal("2", c.inspireText.text);
        Assert.False(store.buyBtnList[1].gameObject.activeSelf);
        Assert.Equal(1, store.cardFather.transform.GetChild(1).childCount);
        Kit.Click(store.closeBtn);
        Assert.False(store.gameObject.activeSelf);
        Assert.Equal(3, c.currentCardList.Count);
        NovelScene.Tap<PraticeCard>(c);
        Assert.Equal("6", c.writeText.text);
        Assert.Equal("1", Label(NovelScene.Hand<PraticeCard>(c), "heart/heartText").text);
    }

    [Theory]
    [InlineData(1, 5, "没有足够灵感")]
    [InlineData(10, 2, "手牌已满")]
    public void TheShopRefusesABuyItCannotPayOrHold(int inspire, int maxHand, string message)
    {
        // Inspiration 1 cannot pay the price of 4, and a hand limit of 2 is already met by the two
        // cards in hand.
        CreateController c = Shop(inspire);
        c.maxOperateCard = maxHand;
        StoreController store = c.transform.Find("store").GetComponent<StoreController>();
        Kit.Click(store.buyBtnList[0]);
        Assert.Equal(message, NovelScene.Popup(c));
        Assert.Equal(inspire.ToString(), c.inspireText.text);
        Assert.Equal(2, c.currentCardList.Count);
        Assert.True(store.buyBtnList[0].gameObject.activeSelf);
    }

    [Fact]
    public void ThePartSwitcherChangesThePartTheCardsEdit()
    {
        CreateController c = NovelScene.Play(Write(100, 5), Gousi(29));
        NovelScene.Tap<WriteCard>(c);
        NovelScene.Tap<GousiCard>(c);
        Kit.Click(c.gameOverGo.GetComponent<GameOverCtrl>().nextBtn);
        // The shop's way of putting a card in the hand.
        CreateEventManager.Instance.PostNotification(CREATE_EVENT_TYPE.ADD_CARD_TO_TABLE, c, new OperateCardPara(NovelScene.Card<MovePartCard>(null, 1).gameObject));
        Kit.Run(UnityHost.FrameTime);
        // The switcher card has one heart, so using it removes it from the hand, leaving 2 cards.
        NovelScene.Tap<MovePartCard>(c);
        MovePartControl move = c.changePartGo.GetComponent<MovePartControl>();
        Assert.True(c.changePartGo.activeSelf);
        Assert.True(move.changeBtnList[1].gameObject.activeSelf);
        Assert.False(move.changeBtnList[2].gameObject.activeSelf);
        Assert.Equal(2, c.currentCardList.Count);
        Kit.Click(move.changeBtnList[0]);
        Assert.False(c.changePartGo.activeSelf);
        Assert.Equal("0", c.currentPartText.text);
        Assert.True(c.myNovelPartList[0].processSlider.gameObject.activeSelf);
        Assert.False(c.myNovelPartList[1].processSlider.gameObject.activeSelf);
        NovelScene.Tap<WriteCard>(c);
        // Part 0's progress is already full, so the write card is refused and part 1 stays at 0%.
        Assert.Equal("进度已满，无法操作", NovelScene.Popup(c));
        Assert.Equal("0%", c.myNovelPartList[1].processText.text);
    }
}
