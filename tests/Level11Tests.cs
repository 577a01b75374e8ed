using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>N1-N4: the level-11 parts, shown in turn by Level11Controller through EventManager.</summary>
public class Level11Tests : GameTest
{
    private Level11Controller level;

    /// <summary>The level's seven parts, blank except those given; part 6 is the one shown first.</summary>
    private Level11Controller Level(params (int at, GameObject part)[] parts)
    {
        // The EventManager is made before the level, which shows its parts through it.
        Kit.Make<EventManager>("EventManager");
        level = Kit.Make<Level11Controller>("Level11", l =>
        {
            // Seven blank parts give every index the level may show an object to switch. The given
            // parts then replace blanks by index.
            for (int i = 0; i < 7; i++)
            {
                l.showGameObjectList.Add(new GameObject("part" + i));
            }
            foreach ((int at, GameObject part) p in parts)
            {
                l.showGameObjectList[p.at] = p.part;
            }
        });
        // A tenth of a second lets the level start and show part 6.
        Kit.Run(0.1f);
        return level;
    }

    private bool Shown(int i) { return level.showGameObjectList[i].activeSelf; }

    private static JustTextController Text(float seconds)
    {
        return Kit.Make<JustTextController>("text", t => t.timeInterval = seconds);
    }

    [Fact]
    public void N1_ATextPartFinishesAndTheNextPartOpens()
    {
        Level((6, Text(2f).gameObject));
        Assert.True(Shown(6));
        Assert.False(Shown(1));
        // The two-second text hides part 6 on time. The next part opens within the following
        // second, not at once.
        Kit.Run(2f);
        Assert.False(Shown(6));
        Kit.Run(1f);
        Assert.True(Shown(1));
        Assert.Equal(1, level.partIndex);
    }

    [Fact]
    public void N2_DecliningTheCallRingsAgainAndAnsweringGoesOn()
    {
        PhoneController phone = Kit.Make<PhoneController>("phone");
        Level((6, Text(0f).gameObject), (1, phone.gameObject));
        // A zero-second text ends at once, so 1.1 s is enough to reach the phone part.
        Kit.Run(1.1f);
        Assert.True(Shown(1));
        Kit.Click(phone.notAnswerBtn);
        Assert.False(Shown(1));
        // Declining hides the phone, and it rings again within 1.7 s. The level stays on part 1
        // until the call is answered.
        Kit.Run(1.7f);
        Assert.True(Shown(1));
        Assert.Equal(1, level.partIndex);
        Kit.Click(phone.answerBtn);
        Assert.False(Shown(1));
        Kit.Run(1.1f);
        Assert.True(Shown(2));
        Assert.Equal(2, level.partIndex);
    }

    [Fact]
    public void N3_TheDoctorsLinesAndTheRepliesThenThePartEnds()
    {
        TalkController talk = Kit.Make<TalkController>("talk", t =>
        {
            // One line asset serves for both the doctor's lines and the replies.
            t.otherTalkGo = UnityHost.Asset(() => Kit.Make<Text>("line")).gameObject;
            t.mineTalkGo = t.otherTalkGo;
            for (int i = 0; i < 2; i++)
            {
                t.chooseBtnList.Add(Kit.Add<Button>(t.transform, "chooseGo/" + i));
                Kit.Add<Text>(t.transform, "chooseGo/" + i + "/Text").text = "好" + i;
            }
        });
        Level((6, talk.gameObject));
        Kit.Run(2f);
        Assert.Equal("我是史密斯博士", talk.otherGoFather.GetComponentInChildren<Text>().text);
        Kit.Click(talk.chooseBtnList[1]);
        Assert.False(talk.chooseGo.activeSelf);
        Assert.Equal("好1", talk.mineGoFather.GetComponentInChildren<Text>().text);
        // Three more rounds of a 3.3 s wait and a reply give four doctor lines; the fourth reply
        // is child 3.
        for (int i = 0; i < 3; i++)
        {
            Kit.Run(3.3f);
            Kit.Click(talk.chooseBtnList[0]);
        }
        Assert.Equal(4, talk.otherGoFather.transform.childCount);
        Assert.Equal("你是认真的吗？", talk.mineGoFather.transform.GetChild(3).GetComponentInChildren<Text>().text);
        Kit.Run(2.3f);
        Assert.False(talk.gameObject.activeSelf);
        Assert.True(Shown(1));
        Assert.Equal(1, level.partIndex);
    }

    [Fact]
    public void N4_BothAppsDownloadedFinishTheDesktopPartOnce()
    {
        ComputerHomeCtrl home = Kit.Make<ComputerHomeCtrl>("desktop", h =>
        {
            // The download controller sits on the desktop object itself.
            h.gameObject.AddComponent<DownloadAppCtrl>();
            for (int i = 0; i < 2; i++)
            {
                h.appBtnList.Add(Kit.Add<Button>(h.transform, "btn" + i));
                AppCtrl app = Kit.Add<AppCtrl>(h.transform, "app" + i);
                Kit.Fill(app);
                // Each app starts empty, and 16 s is enough for its download to fill to 1.
                app.progressImg.fillAmount = 0f;
                h.appGoList.Add(app.gameObject);
            }
        });
        Level((6, home.gameObject));
        for (int i = 0; i < 2; i++)
        {
            Assert.False(home.appGoList[i].activeSelf);
            Kit.Click(home.appBtnList[i]);
            Assert.True(home.appGoList[i].activeSelf);
            AppCtrl app = home.appGoList[i].GetComponent<AppCtrl>();
            Kit.Run(0.1f);
            Kit.Click(app.downloadBtn);
            Kit.Run(16f);
            Assert.Equal(1f, app.progressImg.fillAmount, 2);
            // After the first app the level is still on part 0. Only the second download moves it
            // on, once.
            Assert.Equal(i, level.partIndex);
        }
        Assert.True(Shown(1));
    }
}
