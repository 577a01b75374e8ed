/*
 * Turns an EnumPopupUI id into a panel on screen. ShowUI looks the id up in the fixed path table,
 * loads that prefab from Resources, instantiates it under root and records the panel's UIPanelBase
 * in dicShowUI. CloseUI takes the record out again and calls the panel's Close. The path table is
 * static and is built once from the Config path methods. dicShowUI keeps one record per id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the UI_* panels of a scene from their "popup/..." prefabs under root; each panel shows
/// itself from its own Start. CloseUI closes the last panel opened for that id.
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned by each UIManager's Awake with no check for an earlier one; other code reaches the
    /// manager through this field.
    /// </summary>
    public static UIManager instance;

    /// <summary>
    /// 界面父节点
    /// </summary>
    public Transform root;

    /// <summary>
    /// 界面对应的预制体路径
    /// </summary>
    private static readonly Dictionary<EnumPopupUI, string> dicPopupPath = new Dictionary<EnumPopupUI, string>()
    {
        { EnumPopupUI.UI_Start, Config.StartPopup() },
        { EnumPopupUI.UI_End, Config.EndPopup() },
        { EnumPopupUI.UI_Hospital, Config.HospitalPopup() },
        { EnumPopupUI.UI_OpenPhoneOne, Config.OpenPhoneOnePopup() },
        { EnumPopupUI.UI_OpenPhoneTwo, Config.OpenPhoneTwoPopup() },
        { EnumPopupUI.UI_OpenPhoneThree, Config.OpenPhoneThreePopup() },
        { EnumPopupUI.UI_SoulSperate, Config.SoulSperatePopup() },
        { EnumPopupUI.UI_Roadblock, Config.RoadblockPopup() },
        { EnumPopupUI.UI_FirstMeeting, Config.FirstMeetingPopup() },
        { EnumPopupUI.UI_WaveToGirl, Config.WaveToGirlPopup() },
        { EnumPopupUI.UI_WaveToGirlAgain, Config.WaveToGirlAgainPopup() },
        { EnumPopupUI.UI_WaveToGirlThird, Config.WaveToGirlThirdPopup() },
        { EnumPopupUI.UI_FixWifi, Config.FixWifiPopup() },
        { EnumPopupUI.UI_MilkyTea, Config.MilkyTeaPopup() },
        { EnumPopupUI.UI_SelfStudy, Config.SelfStudyPopup() },
        { EnumPopupUI.UI_InviteWatchMovie, Config.InviteWatchMoviePopup() },
        { EnumPopupUI.UI_FilmWithGirl, Config.FilmWithGirlPopup() },
        { EnumPopupUI.UI_FinallyHandInHand, Config.FinallyHandInHandPopup() },
        { EnumPopupUI.UI_Drink, Config.DrinkPopup() },
        { EnumPopupUI.UI_Movie, Config.MoviePopup() },
        { EnumPopupUI.UI_ScrollSwitchPicture, Config.ScrollSwitchPopup() },
        { EnumPopupUI.UI_CatchDoll, Config.CatchDollPopup() },
        { EnumPopupUI.UI_HandInHand, Config.HandInHandPopup() },
        { EnumPopupUI.UI_ChatWithGirl, Config.ChatWithGirlPopup() },
        { EnumPopupUI.UI_DinnerWithGirl, Config.DinnerPopup() },
        { EnumPopupUI.UI_GotoInterview, Config.GotoInterviewPopup() },
        { EnumPopupUI.UI_CookWithGirl, Config.CookWithGirlPopup() },
        { EnumPopupUI.UI_Breakup, Config.BreakupPopup() },
        { EnumPopupUI.UI_ChangeGroup, Config.ChangeGroupPopup() },
        { EnumPopupUI.UI_AlarmClock, Config.AlarmClockPopup() },
        { EnumPopupUI.UI_ChangeCloth, Config.ChangeClothPopup() },
        { EnumPopupUI.UI_GirlMakeup, Config.GirlMakeupPopup() },
        { EnumPopupUI.UI_JumpMove, Config.JumpMovePopup() },
        { EnumPopupUI.UI_DragCar, Config.DragCarPopup() },
        { EnumPopupUI.UI_Lineup, Config.LineupPopup() },
        { EnumPopupUI.UI_LineupGame, Config.LineupGamePopup() },
        { EnumPopupUI.UI_LineupCamera, Config.LineupCameraPopup() },
        { EnumPopupUI.UI_PersuadeWriteFiction, Config.PersuadeWriteFictionPopup() },
        { EnumPopupUI.UI_SendTxtToBoy, Config.SendTxtToBoyPopup() },
        { EnumPopupUI.UI_OpenPhoneFour, Config.OpenPhoneFourPopup() },
        { EnumPopupUI.UI_SperateInStreet, Config.SperateInStreetPopup() },
        { EnumPopupUI.UI_AskCoffee, Config.AskCoffeePopup() },
        { EnumPopupUI.UI_FictionChat, Config.FictionChatPopup() },
        { EnumPopupUI.UI_PublishFiction, Config.PublishFictionPopup() },
        { EnumPopupUI.UI_AskPublich, Config.AskPublichPopup() },
        { EnumPopupUI.UI_EvaluateFiction, Config.EvaluateFictionPopup() },
        { EnumPopupUI.UI_PrintFiction, Config.PrintFictionPopup() },
        { EnumPopupUI.UI_HeatGrow, Config.HeatGrowPopup() },
        { EnumPopupUI.UI_SigningSession, Config.SigningSessionPopup() },
        { EnumPopupUI.UI_FictionAward, Config.FictionAwardPopup() },
    };

    /// <summary>
    /// 已打开的界面
    /// </summary>
    private Dictionary<EnumPopupUI, UIPanelBase> dicShowUI = new Dictionary<EnumPopupUI, UIPanelBase>();

    void Awake()
    {
        // Each scene holds its own UI root, so the manager of the scene loaded last is the one used.
        instance = this;
        // Without a root set in the Inspector, panels are parented under this manager's own
        // object.
        if (null == root)
        {
            root = transform;
        }
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    public void ShowUI(EnumPopupUI ui)
    {
        string strPath;
        // An id missing from the path table is logged and ignored: nothing is loaded, opened or
        // recorded.
        if (!dicPopupPath.TryGetValue(ui, out strPath))
        {
            Debug.LogError("UIManager has no prefab for " + ui.ToString());
            return;
        }
        // Resources.Load gives null when no asset exists at the path, and the as cast gives null
        // when the asset is not a GameObject; either way the error is logged and no panel opens.
        GameObject goPrefab = Resources.Load(strPath) as GameObject;
        if (null == goPrefab)
        {
            Debug.LogError("UIManager can not load " + strPath);
            return;
        }
        // The copy goes under root as a child and keeps the prefab's local position, rotation and
        // scale rather than its world ones.
        GameObject goUI = GameObject.Instantiate(goPrefab, root);
        // The indexer replaces any earlier record for the same id. GetComponent gives null when
        // the prefab has no UIPanelBase; that null is stored anyway, and CloseUI later just drops
        // it.
        dicShowUI[ui] = goUI.GetComponent<UIPanelBase>();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void CloseUI(EnumPopupUI ui)
    {
        UIPanelBase panel;
        // An id never shown, or already closed, finds no record, and nothing happens. The record
        // is removed before Close runs, so a second CloseUI for the same id does nothing.
        if (dicShowUI.TryGetValue(ui, out panel))
        {
            dicShowUI.Remove(ui);
            // This is Unity's null test, so a panel whose object was already destroyed counts as
            // null and its Close is skipped.
            if (null != panel)
            {
                // Close is virtual. The base version counts the panel as closed and lets the walk
                // go on once none is shown; this call does not destroy the panel's object.
                panel.Close();
            }
        }
    }
}
