/*
 * Shared enums, small serializable structs and listener interfaces used across the card, work,
 * phone and popup systems. Each listener interface has the same OnEvent shape: a category enum,
 * the sending component and an optional Unity object. ICreateListener also requires Use. Several
 * enums carry explicit numbers that are saved or combined as bits, so their values, not only their
 * names, must stay stable.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Component = UnityEngine.Component;
using UnityEngine;
/// <summary>
/// 制作卡牌
/// </summary>
public enum Create_Value_Type { Process, Quality, Day, Inspire, Write, HandCardNum }

public delegate void AfterCheck();

[System.Serializable]
public struct BuildCardStruct
{
    public GameObject card;
    public int passDay;
}

[System.Flags]
public enum CARD_CATEGORY
{
    Normal = 0x01,
    Time_Card = 0x02,
    Index_Card = 0x03

}

public enum CARD_EVENT_TYPE
{
    UPDATE_STATE_VALUE,
    DESTORY_OTHER_CARD,
    DESTORY_MYSELF,
    DESTORY_SELF_OPERATE,
    BUILD_STATE_CARD,
    INTO_NEXT_STAGE,
    BUILD_OPERATE_CARD,
    CHOOSE_CARD_PANEL,
    DISMISS_VALUE,
}

public enum CARD_LINE
{
    Normal = 0x01,
    College = 0x02,
    Postgraduate = 0x03,
	Part_Time_Work = 0x04,
	Full_Time_Work = 0x05,
	little_M_Girl_Friend = 0x06,

}

[System.Serializable]
public struct ChatAction
{
    /// <summary>
    /// The Header attributes only label these fields in the Unity Inspector and do not change
    /// runtime behaviour.
    /// </summary>
    [Header("女孩对话")]
    public List<int> questionGroup;
    [Header("女孩延迟对话时间")]
    public List<float> responseDelayTime;
    [Header("男孩对话")]
    public int answerGroup;
    [Header("男孩延迟显示回复时间")]
    public float chooseDelayTime;
    [Header("黑屏提示文字")]
    public string maskContent;
    [Header("黑屏延迟显示时间")]
    public float maskDelayTime;
}

public enum ColorCategory
{
    PINK,
    PURPLE,
}

public enum EnumPopupUI
{
    /// <summary>
    /// Explicit numbers group the popups into ranges: 1–2, 110–115, 200–209, 300–309, 800–813 and
    /// 1000–1007. They also keep each value fixed when members are inserted in between.
    /// </summary>
    UI_Start = 1,
    UI_End = 2,
    UI_Hospital = 110,
    UI_OpenPhoneOne = 111,
    UI_OpenPhoneTwo = 112,
    UI_OpenPhoneThree = 113,
    UI_SoulSperate = 114,
    UI_Roadblock = 115,
    UI_FirstMeeting = 200,
    UI_WaveToGirl = 201,
    UI_WaveToGirlAgain = 202,
    UI_WaveToGirlThird = 203,
    UI_FixWifi = 204,
    UI_MilkyTea = 205,
    UI_SelfStudy = 206,
    UI_InviteWatchMovie = 207,
    UI_FilmWithGirl = 208,
    UI_FinallyHandInHand = 209,
    UI_Drink = 300,
    UI_Movie = 301,
    UI_ScrollSwitchPicture = 302,
    UI_CatchDoll = 303,
    UI_HandInHand = 304,
    UI_ChatWithGirl = 305,
    UI_DinnerWithGirl = 306,
    UI_GotoInterview = 307,
    UI_CookWithGirl = 308,
    UI_Breakup = 309,
    UI_ChangeGroup = 800,
    UI_AlarmClock = 801,
    UI_ChangeCloth = 802,
    UI_GirlMakeup = 803,
    UI_JumpMove = 804,
    UI_DragCar = 805,
    UI_Lineup = 806,
    UI_LineupGame = 807,
    UI_LineupCamera = 808,
    UI_PersuadeWriteFiction = 809,
    UI_SendTxtToBoy = 810,
    UI_OpenPhoneFour = 811,
    UI_SperateInStreet = 812,
    UI_AskCoffee = 813,
    UI_FictionChat = 1000,
    UI_PublishFiction = 1001,
    UI_AskPublich = 1002,
    UI_EvaluateFiction = 1003,
    UI_PrintFiction = 1004,
    UI_HeatGrow = 1005,
    UI_SigningSession = 1006,
    UI_FictionAward = 1007,
}

public enum EventCategoryName
{
    AMUSE,
    RANDOM,
    STUDY,
}

[System.Flags]
public enum GAME_STATE
{
    PLAYER_RUN = 0,
    PLAYER_STOP = 1,
    GAME_OVER = 2,
}

public enum GameStage
{
    Deny = 1,
    Fear = 2,
    Angry = 3,
    Peace = 4,
}

public enum GoodsPosition
{
    Shop,
    Trunk,
    Bag,
}

public enum GoodsType
{
    Food,
    Store,
    Gift,
}

public enum HintCategory
{
    TODO,
    Chat,
    Photo,
    Money,
    Self,
}

[System.Serializable]
public enum TagEnum/// 这个不能增加标签, 只能减少, PLAYERPREF的那个值是用INT判断的
{
    /// <summary>
    /// Values fall in blocks of ten per hobby (20001–20003, 20010–20012 and 20020–20022), with None
    /// as 0. Since the saved form is the number, renumbering a member changes what an already saved
    /// value maps to.
    /// </summary>
    None,
    Movie_lover = 20001,
    Movie_fan = 20002,
    Movie_crazy = 20003,

    PaidGame_lover = 20010,
    PaidGame_fan = 20011,
    PaidGame_crazy = 20012,

    Book_lover = 20020,
    Book_fan = 20021,
    Book_carazy = 20022,


};

public enum MarkThing
{
    WatchMovie,
    PlayPaidGame,
    ReadBook,
    None,
}

public enum NodeType
{
    Start,
    End,
    Block,
    SpeedUp,
    ThroughBlock,
}

[System.Flags]
public enum OperateCardCategory
{
    /// <summary>
    /// Each member is a distinct bit, so one card can combine categories; for example,
    /// influenceValue | buildStateCard gives 0x03, which can be tested with HasFlag or a bitwise
    /// AND.
    /// </summary>
    influenceValue = 0x01,
    buildStateCard = 0x02,
    buildOperateCard = 0x04,
    randomBuild = 0x08,
    TriggerNextStage = 0x10,
    TriggerSuccess = 0x20,
    DissmissValue = 0x40,
}

[System.Serializable]
public struct PhotoStruct
{
    public int index;
    public Sprite imgContent;
    public string title;
    public bool hasShow;
}

public enum PictureDistance
{
    Nearest,
    Near,
    Far,
    Farthest,
}

public enum PictureLevel
{
    None,
    N,
    R,
    SR,
    SSR,
}

public enum PicturePattern
{
    Single,
    Double,
}

public enum PictureType
{
    Water,
    History,
    Nature,
    Courage,
    Village,
}

public enum PopupType
{
    Assign,
    Random,
    RandomNoRepeat,
}

public enum ProcessStatus
{
    None,
    DayEffect,
    Time,
    StateCard,
    ProcessCard,
    Finish,
}
public enum PicturePosition
{
    None = 0,
    Award = 1,
    ReadyDragIn = 2,
    AtWall = 3,
    ShowAtWall = 4,
    InAlbum = 5,

}

public enum Proprety_Degree
{
    /// <summary>
    /// Only C through S carry a Description, so reading that attribute on D or D_plus finds none.
    /// The numeric values follow declaration order, so D is 0 and S is 8.
    /// </summary>
    D,
    D_plus,
    [Description("C")]
    C,
    [Description("C+")]
    C_plus,
    [Description("B")]
    B,
    [Description("B+")]
    B_plus,
    [Description("A")]
    A,
    [Description("A+")]
    A_plus,
    [Description("S")]
    S,
}

public enum NOVEL_RANK
{
    /// <summary>
    /// N is 0 and each later rank counts up by one, so SSS is 6 and ranks compare numerically.
    /// </summary>
    N = 0,
    C,
    B,
    A,
	S,
	SS,
	SSS,
}

public enum SLIDER_STATE
{
    START,
    RUN,
    FINISH,
    STOP,
}

public enum ShowInfoCategoty
{
    Normal,
    Add_College,
}

[System.Flags]
public enum StateCardCategory
{
    /// <summary>
    /// These are distinct bits, as in OperateCardCategory, so one state card can hold several
    /// behaviours; for example, 0x02 | 0x08 gives 0x0A.
    /// </summary>
    influenceValue = 0x01,
    checkCardDestory = 0x02,
    SelfDesory = 0x04,
    buildStateCard = 0x08,
}

public enum TALK_STATE
{
    ANSWER,
    WAIT_OTHER_TALK,
}

public enum TalkCharacterStruct
{
    MY,
    OTHER,
}

public interface ICardListener
{
    /// <summary>
    /// Same shape as IListener but keyed by CARD_EVENT_TYPE. Object resolves to UnityEngine.Object
    /// because the System namespace itself is not imported in this file.
    /// </summary>
    void OnEvent(CARD_EVENT_TYPE eventType, Component sender, Object param = null);
}

public interface IComListener
{
    void OnEvent(COM_EVENT_TYPE eventType, Component sender, Object param = null);
}

public interface ICreateListener
{
    void OnEvent(CREATE_EVENT_TYPE eventType, Component sender, Object param = null);
    /// <summary>
    /// A separate argument-free action that implementers must provide alongside OnEvent.
    /// </summary>
    void Use();
}

public interface IWorkListener
{
    void OnEvent(WORK_EVENT_TYPE eventType, Component sender, Object param = null);
}

public enum COM_EVENT_TYPE
{
    NONE,
}

public enum WORK_CARD_CATEGORY
{
    OPERATE,
    PEOPLE,
}

public enum WORK_EVENT_TYPE
{
    NONE,
    MODIFY_VALUE,
    DROP_CEMETERY,
    REMOVE_CARD,
    UPDATE_TALK_TEXT,
    CHANGE_CARD,
    FILL_ALL_CARD,
    UPDATE_TIME_PASS,
    UPDATE_STATE,
    ADD_CARD_TO_STACK,
    AUTO_DRAW,
    CHANGE_OPERATE_CARD_LENGTH,
    DEL_CARD,
    ADD_CARD_FROM_CEMETERY,
    PLAY_SCENARIO_ANIMATION,
    FINALLY_PLOT,
    GAME_OVER,
}

public enum Work_Value_Type
{
    Day,
    Kpi,
    Heart,
    Text,
    HeartMax,
    ResetHeartMax,
    ResetDay,
}


public enum MONEY_INFLUENCE_STAFF
{
    /// <summary>
    /// The values 0, 1 and 2 are laid out as bits, but the enum has no Flags attribute, so ToString
    /// on a combined value such as 3 prints the number rather than member names.
    /// </summary>
    NONE = 0x0,
	HEALTH = 0x1,
	EMOTIONAL = 0x2
}
