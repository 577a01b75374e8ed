using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>M1-M8: the board life-sim, built as its scene holds it, played through its cards and phone.</summary>
public class BoardTests : GameTest
{
    /// <summary>
    /// Built anew for each test, since xUnit makes a new class instance per test method; every
    /// helper reads and drives this one board.
    /// </summary>
    private readonly Board board;
    /// <summary>
    /// The phone built with the board; Plan and the M2 test click its page buttons by name.
    /// </summary>
    private readonly MobileController phone;

    public BoardTests()
    {
        // The phone is read from the scene's static field only after Build has run.
        board = BoardScene.Build();
        phone = BoardScene.phone;
        // A short run lets the scene start, so the opening card is already open when a test
        // begins; M1 finds it before any answer.
        Kit.Run(0.1f);
    }

    /// <summary>
    /// Each text goes to BoardScene.Answer in the order given, so a sequence follows the cards as
    /// each answer brings the next one.
    /// </summary>
    private void Answer(params string[] answers)
    {
        foreach (string a in answers)
        {
            BoardScene.Answer(board, a);
        }
    }

    /// <summary>The opening card and the two events it draws are answered; nothing stays open.</summary>
    private void Begin(string weekend = "找小红")
    {
        // The weekend choice is the middle answer, so M6 passes its photo answer here; the default
        // needs no further answer, unlike "看电影", whose follow-up card takes "回家" in M1.
        Answer("出门", weekend, "好吧");
    }

    /// <summary>Days passed so far: the first trait grows four a day in this scene.</summary>
    private int Days()
    {
        // The cast truncates, so a part-day gain does not count: a first trait of 13 gives 13 / 4
        // = 3.25, read as 3 days.
        return (int)(board.myProprety.valueList[0] / 4);
    }

    /// <summary>The player queues a thing on the phone's todo page.</summary>
    private void Plan(string thing)
    {
        Kit.Click(phone, "todoBtn");
        Kit.Click(phone.todoGo.GetComponent<TodoUIController>().couldChooseBtnList.Find(b => b.GetComponent<TodoUICouldThingController>().nameText.text == thing));
    }

    /// <summary>The next event comes, as a closing end card brings it.</summary>
    private T Next<T>() where T : UIPopupBase
    {
        board.RandomACardToNextEvent();
        Kit.Run(0.1f);
        // The newest popup is taken as the last in the open list, so T must be the component that
        // popup carries.
        List<GameObject> open = BoardScene.Open(board);
        return open[open.Count - 1].GetComponent<T>();
    }

    /// <summary>
    /// Joins the texts of active objects with "|" and skips inactive ones, so expected strings list
    /// only what the player sees; no active text gives an empty string.
    /// </summary>
    private static string Texts(IEnumerable<Text> texts)
    {
        List<string> list = new List<string>();
        foreach (Text t in texts)
        {
            if (t.gameObject.activeInHierarchy)
            {
                list.Add(t.text);
            }
        }
        return string.Join("|", list);
    }

    /// <summary>M1: the opening end card brings the priority card and an idle one; answers apply their effects.</summary>
    [Fact]
    public void CardsFromTheDataFileOpenAsPopupsAndTheirAnswersAct()
    {
        // Before any answer only the opening card is open, and the board is stopped waiting on it.
        Assert.Equal(new[] { "新学期开始了。" }, BoardScene.Cards(board));
        Assert.Equal(GAME_STATE.PLAYER_STOP, board.gameState);
        Answer("出门");
        Assert.Equal(new[] { "周末做点什么？", "无事可做，发了一天呆。" }, BoardScene.Cards(board));
        // The first timed card waits two days; the delayed-card test sees this count reach 1 and
        // then 0.
        Assert.Equal(2, board.timeImmeCardStack[0].lastTime);
        Answer("看电影");
        Assert.Equal(new[] { "无事可做，发了一天呆。", "电影很好看。" }, BoardScene.Cards(board));
        Answer("回家");
        // The movie follow-up costs 20 money, posted as an info line when "回家" is answered.
        Assert.Contains("下降-20金钱", BoardScene.Infos(board));
        Answer("好吧");
        Assert.Empty(BoardScene.Open(board));
        // With no popup left the board runs again.
        Assert.Equal(GAME_STATE.PLAYER_RUN, board.gameState);
    }

    /// <summary>M1: a delayed card counts down the days and shows once no popup is open.</summary>
    [Fact]
    public void ADelayedCardShowsWhenItsDaysHavePassed()
    {
        Begin();
        Kit.Run(1f);
        Assert.Empty(BoardScene.Open(board));
        // After Begin and a second of running, one day is left on the timed card.
        Assert.Equal(1, board.timeImmeCardStack[0].lastTime);
        // One more idle day brings it to zero; the card leaves the timed stack and opens because
        // no other popup is open.
        BoardScene.Idle(board, 1);
        Kit.Run(1f);
        Assert.Equal(new[] { "期末考试到了。" }, BoardScene.Cards(board));
        Assert.Empty(board.timeImmeCardStack);
        ChoosePopup exam = BoardScene.Open(board)[0].GetComponent<ChoosePopup>();
        // WaitAndDestroy is started by hand to check that the popup removes itself after its wait.
        exam.StartCoroutine(exam.WaitAndDestroy());
        Kit.Run(0.4f);
        // Unity's overloaded == reports a destroyed component as null, which is why == is used
        // here and not Assert.Null.
        Assert.True(exam == null);
    }

    /// <summary>M1: a roll card rolls its die and applies the answer that holds the face shown.</summary>
    [Fact]
    public void ARollCardAppliesTheAnswerOfTheFaceRolled()
    {
        Begin();
        Plan("跑步");
        RollPopupController roll = Next<RollPopupController>();
        Assert.Equal("掷骰子，看看今天跑多远。", roll.contentText.text);
        // The effect line is shown before the roll, as the card lists it.
        Assert.Equal("消耗1天;  降低健康; ", roll.effectDescList[0].desc.text);
        Kit.Click(roll.rollBtn);
        // 2.3 s lets the die settle before the face is read.
        Kit.Run(2.3f);
        // The face is parsed from the sprite's name, past its first four characters.
        int face = int.Parse(roll.myRoller.currentImg.sprite.name.Substring(4));
        // Faces up to 3 cost one day and higher faces two, so from two days the count reads 3 or
        // 4.
        Assert.Contains(face <= 3 ? "消耗1 天" : "消耗2 天", BoardScene.Infos(board));
        Assert.Equal(face <= 3 ? 3 : 4, Days());
        // The extra 0.7 s lets the popup close and destroy itself.
        Kit.Run(0.7f);
        Assert.True(roll == null);
    }

    /// <summary>M1: a slider card charges its start cost once, opens its chest on the way and pays at the end.</summary>
    [Fact]
    public void ASliderCardFillsOpensItsChestAndPaysAtTheEnd()
    {
        Begin();
        Plan("打工");
        SliderPopup slider = Next<SliderPopup>();
        // One second in, the popup lists a start cost of one day and -10 money.
        Kit.Run(1f);
        Assert.Equal("day|1.0|money|-10.0", Texts(slider.transform.GetComponentsInChildren<TwoTextDesc>().SelectMany(d => new[] { d.nameText, d.valueText })));
        // No money line is posted yet, because money is only posted when the slider pays at the
        // end.
        Assert.DoesNotContain(BoardScene.Infos(board), s => s.Contains("金钱"));
        // The start cost's day has already been counted.
        Assert.Equal(3, Days());
        // Card 25 is not addable before the chest opens.
        Assert.DoesNotContain(board.myTodoController.couldAddList, c => c.card.index == 25);
        // Ten seconds into the fill the chest opens, lists "跑步" and puts card 25 back in the
        // could-add list.
        Kit.Run(10f);
        Assert.Equal("跑步", slider.getList[0].nameText.text);
        Assert.Contains(board.myTodoController.couldAddList, c => c.card.index == 25);
        // Once the fill has run out the end pays 50 money.
        Kit.Run(15f);
        Assert.Contains("上升50金钱", BoardScene.Infos(board));
        Kit.Run(0.3f);
        Assert.True(slider == null);
    }

    /// <summary>M1: closing a slider early applies its break effects, not its end.</summary>
    [Fact]
    public void ClosingASliderEarlyAppliesItsBreakEffects()
    {
        Begin();
        Plan("打工");
        SliderPopup slider = Next<SliderPopup>();
        // Closing before the fill ends takes the break path: mood drops and no money line is
        // posted.
        Kit.Click(slider.closeBtn);
        Kit.Run(0.1f);
        Assert.Contains("情绪状态 下降", BoardScene.Infos(board));
        Assert.DoesNotContain(BoardScene.Infos(board), s => s.Contains("金钱"));
        Kit.Run(0.2f);
        Assert.True(slider == null);
    }

    /// <summary>M1: the number quiz checks the player's digits against the result and says so; quitting breaks.</summary>
    [Theory]
    [InlineData(true, "正确，下一题！")]
    [InlineData(false, "错误，下一题！")]
    public void TheNumberQuizTellsRightFromWrong(bool right, string hint)
    {
        Begin();
        Plan("学数学");
        NumberController quiz = Next<NumberController>();
        // The private solution list is read by reflection; its first and third entries are the two
        // digits the player presses.
        List<string> solution = Kit.Field<List<string>>(quiz, "oneSulotion");
        int a = int.Parse(solution[0]), b = int.Parse(solution[2]);
        // For a wrong answer, a is moved off the solution, kept within 1 to 9 and away from b. For
        // example, a = 9 with b = 1 becomes 2, and a = 3 with b = 4 goes to 4, meets b and moves
        // on to 5.
        if (!right)
        {
            a = a == 9 ? (b == 1 ? 2 : 1) : a + 1;
            if (a == b) { a = a == 9 ? 1 : a + 1; }
        }
        // The shown result has to equal the private result field, so the player sees the value
        // being checked.
        Assert.Equal(quiz.resultText.text, Kit.Field<int>(quiz, "result").ToString());
        // Buttons are indexed from digit 1 at position 0.
        Kit.Click(quiz.numBtnList[a - 1]);
        Kit.Click(quiz.numBtnList[b - 1]);
        Kit.Click(quiz.finishBtn);
        Assert.True(quiz.hintGo.activeSelf);
        Assert.Equal(hint, quiz.hintGo.GetComponentInChildren<Text>().text);
        // The counter already reads question 2 once the answer is checked, and pressing next does
        // not move it on.
        Assert.Equal("2 / 5", quiz.numQuestionText.text);
        Kit.Click(quiz.nextBtn);
        Assert.Equal("2 / 5", quiz.numQuestionText.text);
        // After half a second the end button quits; quitting counts as a break and lowers mood.
        Kit.Run(0.6f);
        Kit.Click(quiz.endBtn);
        Kit.Run(1f);
        Assert.True(quiz == null);
        Assert.Contains("情绪状态 下降", BoardScene.Infos(board));
    }

    /// <summary>M2: the phone's home buttons open each page and back returns home; the home badges show the posted counts.</summary>
    [Fact]
    public void ThePhoneMenuOpensEachPageAndGoesBackHome()
    {
        Assert.False(phone.todoHintGo.activeSelf);
        // The movie path is played through, and after a second the tag card that "好" answers has
        // opened, which lights the self badge.
        Answer("出门", "看电影", "回家", "好吧");
        Kit.Run(1f);
        Answer("好");
        Assert.True(phone.selfHintGo.activeSelf);
        Plan("跑步");
        Assert.Equal("2", phone.todoHintGo.GetComponent<Text>().text);
        Assert.True(phone.todoHintGo.activeSelf);
        board.myPhotoController.AddImageToMobile(1);
        Assert.Equal("1", phone.photoHintGo.GetComponent<Text>().text);
        Assert.True(phone.photoHintGo.activeSelf);
        Kit.Click(phone, "selfBtn");
        Assert.False(phone.selfHintGo.activeSelf);
        Assert.Equal(new[] { 0, 0, 2, 0, 1 }, phone.hintCountList);
        // Every home button hides home and back restores it; the names are button names that
        // Kit.Click looks up on the phone.
        foreach (string page in new[] { "ChatBtn", "MoneyBtn", "todoBtn", "selfBtn", "settingBtn", "helpBtn", "photoBtn" })
        {
            Kit.Click(phone, page);
            Assert.False(phone.homeGo.activeSelf);
            Kit.Click(phone, "back");
            Assert.True(phone.homeGo.activeSelf);
        }
        // Opening the photo page clears its badge after a frame.
        Kit.Click(phone, "photoBtn");
        Kit.Run(0.1f);
        Assert.False(phone.photoHintGo.activeSelf);
        // Pressing MoneyBtn while the photo page is open still switches pages, and only the money
        // page is shown.
        Kit.Click(phone, "MoneyBtn");
        Assert.True(phone.moneyGo.activeSelf);
        Assert.False(phone.chatGo.activeSelf);
    }

    /// <summary>M3: things are queued, moved, deleted and done in order; a timed thing expires.</summary>
    [Fact]
    public void TheTodoListQueuesThingsAndTheNextEventDoesTheFirst()
    {
        Kit.Click(phone, "todoBtn");
        TodoUIController todo = phone.todoGo.GetComponent<TodoUIController>();
        Kit.Run(0.1f);
        // Each addable thing shows with its lifetime: the run expires after 3 days, the others are
        // permanent.
        Assert.Equal("跑步|3 天后失效|打工|永久|学数学|永久", Texts(todo.transform.Find("could").GetComponentsInChildren<Text>()));
        // The repeated run is not queued twice, so three things fill the list in the order
        // planned.
        foreach (string thing in new[] { "跑步", "打工", "学数学", "跑步" })
        {
            Plan(thing);
        }
        Assert.Equal("跑步|打工|学数学", Texts(todo.onethingConrollerList.FindAll(t => t.hasContent).ConvertAll(t => t.contentText)));
        // Up on the third entry, then delete on the second, leave "学数学" first and "打工" second, so
        // the run is the one removed.
        Kit.Click(todo.onethingConrollerList[2].upBtn);
        Kit.Click(todo.onethingConrollerList[1].deleteBtn);
        Assert.Equal("学数学|打工", Texts(todo.onethingConrollerList.FindAll(t => t.hasContent).ConvertAll(t => t.contentText)));
        Answer("出门");
        Assert.Equal("周末做点什么？|NumberPopup(Clone)", string.Join("|", BoardScene.Cards(board)));
        Assert.Equal("打工", Texts(todo.onethingConrollerList.FindAll(t => t.hasContent).ConvertAll(t => t.contentText)));
        // The run's lifetime has dropped to 2 days.
        Assert.Equal("跑步|2 天后失效|打工|永久|学数学|永久", Texts(todo.transform.Find("could").GetComponentsInChildren<Text>()));
    }

    /// <summary>M3: a timed thing leaves the list once its days are out.</summary>
    [Fact]
    public void ATimedThingExpires()
    {
        // With the page open, Begin plus one idle day drop the run from the list, while the
        // permanent things stay.
        Kit.Click(phone, "todoBtn");
        TodoUIController todo = phone.todoGo.GetComponent<TodoUIController>();
        Begin();
        BoardScene.Idle(board, 1);
        Assert.Equal("打工|永久|学数学|永久", Texts(todo.transform.Find("could").GetComponentsInChildren<Text>()));
    }

    /// <summary>M4: a contact's chat shows its lines; a reply comes a day later; a card adds a contact.</summary>
    [Fact]
    public void TheChatShowsContactsAndTheirRepliesComeWithTheDays()
    {
        Kit.Click(phone, "ChatBtn");
        ChatChoosePersonUI chat = phone.chatGo.GetComponent<ChatChoosePersonUI>();
        ChatMainUIController talk = chat.talkPersonGo.GetComponent<ChatMainUIController>();
        Assert.Equal("小明", Texts(chat.contantBtnList.ConvertAll(b => b.GetComponentInChildren<Text>())));
        Kit.Click(chat.contantBtnList[0]);
        Kit.Run(0.1f);
        // Opening 小明 shows his first line, with the two reply choices below.
        Assert.Equal("在吗？", Texts(talk.dialogueGo.GetComponentsInChildren<Text>()));
        Assert.Equal("在|借我点钱", Texts(talk.answerBtnList.ConvertAll(b => b.GetComponentInChildren<Text>())));
        // A reply hides the answer panel and adds the player's line after his.
        Kit.Click(talk.answerBtnList[0]);
        Assert.False(talk.answerGo.activeSelf);
        Assert.Equal("在吗？|在", Texts(talk.dialogueGo.GetComponentsInChildren<Text>()));
        // His next line comes only after Begin moves the days on.
        Begin();
        Assert.Equal("在吗？|在|周末一起去看电影吧。", Texts(talk.dialogueGo.GetComponentsInChildren<Text>()));
        // The first dialogue line is laid out at y -30 once three lines are shown.
        Assert.Equal(-30f, talk.dialogueGo.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal("好", Texts(talk.answerBtnList.ConvertAll(b => b.GetComponentInChildren<Text>())));
        Kit.Click(talk.backBtn);
        // The contact added through a card during Begin appears second, with one unread message.
        Assert.Equal("小明|小红", Texts(chat.contantBtnList.ConvertAll(b => b.GetComponentInChildren<Text>())));
        Assert.Equal(1, board.myChatController.GetPersonHistory("小红").unreadNum);
        // Opening that chat shows the contact's line and clears the unread count.
        Kit.Click(chat.contantBtnList[1]);
        Kit.Run(0.1f);
        Assert.Equal("你好。", Texts(talk.dialogueGo.GetComponentsInChildren<Text>()));
        Assert.Equal(0, board.myChatController.GetPersonHistory("小红").unreadNum);
    }

    /// <summary>M5: the money page picks a meal level; the allowance comes every thirty days.</summary>
    [Fact]
    public void TheMoneyPagePicksAMealLevelAndTheAllowanceComesMonthly()
    {
        Kit.Click(phone, "MoneyBtn");
        MoneyUIOneChoose eat = phone.moneyGo.GetComponent<MoneyUI>().myOutComeChooseList[0];
        Assert.Equal("吃饭", eat.nameText.text);
        Assert.Equal("不吃|饥饿|正常|豪华|大满足", Texts(eat.chooseBtnList.ConvertAll(b => b.GetComponentInChildren<Text>())));
        // The default level costs 2 a day; picking the fourth costs 3 and disables its own button
        // while the others stay pickable.
        Assert.Equal("-2 /day", eat.calcText.text);
        Kit.Click(eat.chooseBtnList[3]);
        Assert.Equal("-3 /day", eat.calcText.text);
        Assert.False(eat.chooseBtnList[3].interactable);
        Assert.True(eat.chooseBtnList[2].interactable);
        // The chosen level is stored as index 3.
        Assert.Equal(3, board.myMoneyController.myMoneyDegreeEventList[0].CurrentIndex);
        // After Begin, 27 idle days bring no allowance and one more does, matching the thirty-day
        // interval.
        Begin();
        BoardScene.Idle(board, 27);
        Assert.DoesNotContain("生活费 80", BoardScene.Infos(board));
        BoardScene.Idle(board, 1);
        Assert.Contains("生活费 80", BoardScene.Infos(board));
    }

    /// <summary>M6: a card's photo reaches the phone's photo page, open or not.</summary>
    [Fact]
    public void APhotoFromACardShowsOnThePhotoPage()
    {
        Kit.Click(phone, "photoBtn");
        Kit.Run(0.1f);
        PhotoUIController photos = phone.photoGo.GetComponent<PhotoUIController>();
        // The photo page is open and empty before the card.
        Assert.False(photos.currentImg.gameObject.activeSelf);
        // Answering "拍照" sends the photo to the open page, which shows it with its description and
        // marks it shown.
        Begin("拍照");
        Assert.True(photos.currentImg.gameObject.activeSelf);
        Assert.Equal("sea", photos.currentImg.sprite.name);
        Assert.Equal("海边", photos.currentImgDesc.text);
        Assert.True(board.myPhotoController.existPhotoList[0].hasShow);
    }

    /// <summary>M7: grades grow with the days; a watched movie earns a tag through its card, shown on the self page.</summary>
    [Fact]
    public void TheSelfPageShowsGradesAndTheTagACardEarns()
    {
        Kit.Click(phone, "selfBtn");
        SelfUIController self = phone.selfGo.GetComponent<SelfUIController>();
        // The grade starts at D.
        Assert.Equal("D", self.selfAwareText.text);
        Answer("出门", "看电影", "回家", "好吧");
        Kit.Run(1f);
        // A second after the movie path the tag card opens, and answering it adds the tag.
        Assert.Equal(new[] { "看了很多电影，你成了电影爱好者。" }, BoardScene.Cards(board));
        Answer("好");
        Assert.Equal("电影爱好者", Texts(self.tagBtnList.ConvertAll(b => b.GetComponentInChildren<Text>())));
        // Tapping a tag shows its description.
        Kit.Click(self.tagBtnList[0]);
        Assert.Equal("爱看电影", self.infoText.text);
        // Reopening the page shows the grade risen to D+.
        Kit.Click(phone, "back");
        Kit.Click(phone, "selfBtn");
        Assert.Equal("D+", self.selfAwareText.text);
    }

    /// <summary>M8: the plan pages open from home; the create plan's boxes tick and untick; back returns.</summary>
    [Fact]
    public void ThePlanPagesOpenAndTheirBoxesTick()
    {
        PlanSomethingCtrl plan = Kit.Make<PlanSomethingCtrl>("plan", p =>
        {
            TodoPlanCtrl t = p.createPlanGo.AddComponent<TodoPlanCtrl>();
            Kit.Fill(t);
            for (int i = 0; i < 2; i++)
            {
                t.checkBoxList.Add(Kit.Add<Button>(t.transform, "box" + i));
                t.checkImageList.Add(Kit.Path(t.transform, "box" + i + "/tick"));
            }
        });
        // After a frame, home is shown and the create page is hidden.
        Kit.Run(0.1f);
        Assert.True(plan.homePageGo.activeSelf);
        Assert.False(plan.createPlanGo.activeSelf);
        Kit.Click(plan.createBtn);
        Kit.Run(0.1f);
        Assert.False(plan.homePageGo.activeSelf);
        TodoPlanCtrl todo = plan.createPlanGo.GetComponent<TodoPlanCtrl>();
        // Ticking box 1 shows only its own tick, and a second click unticks it.
        Kit.Click(todo.checkBoxList[1]);
        Assert.True(todo.checkImageList[1].activeSelf);
        Assert.False(todo.checkImageList[0].activeSelf);
        Kit.Click(todo.checkBoxList[1]);
        Assert.False(todo.checkImageList[1].activeSelf);
        // Back from the create page shows home again, and the travel button opens its page.
        Kit.Click(todo.backBtn);
        Assert.True(plan.homePageGo.activeSelf);
        Kit.Click(plan.travelBtn);
        Assert.True(plan.travelPlanGo.activeSelf);
    }
}
