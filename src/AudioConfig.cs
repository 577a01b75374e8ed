/*
 * Gives each sound effect an integer ID, each background track an index, and each clip a path
 * relative to a Unity Resources folder. The three static classes only hold values. Nothing here
 * ties an ID to its path: the pairing rests on matching field names, with a bg prefix on the music
 * paths. All fields are public static and not readonly, so any code can reassign them at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public static class AudioConfig
{
    /// <summary>
    /// Effect IDs are grouped by hundreds that follow the folders in AudioPath: 0–5 common, 50–51
    /// minigame, 100–107 level1, 200–201 level2, 300–304 level3, 400–417 level4 and 500 level5. A
    /// new ID has to stay unique, and fits best inside its folder's block.
    /// </summary>
    public static int buttonDefault = 0;
    public static int buttonMobile = 1;
    public static int showEnd = 2;
    public static int showTips = 3;
    public static int showBubble = 4;
    public static int girlChat = 5;
    public static int qteRight = 50;
    public static int qteWrong = 51;
    public static int cardBeginDrag = 100;
    public static int cardEndDrag = 101;
    public static int scenarioCardAppear = 102;
    public static int dayCD = 103;
    public static int cardTakeEffect = 104;
    public static int debufGenerate = 105;
    public static int bufGenerate = 106;
    public static int debufDisappear = 107;
    public static int wifiFixRight = 200;
    public static int handin = 201;
    public static int catchDoll = 300;
    public static int cookFinish = 301;
    public static int interviewFinish = 302;
    public static int takePictures = 303;
    public static int drinkFinish = 304;
    /// <summary>
    /// The level4 block runs from 400 to 417 with no gaps. It includes the eg-prefixed effects,
    /// whose paths sit in the same level4 folder.
    /// </summary>
    public static int cat1 = 400;
    public static int cat2 = 401;
    public static int cat3 = 402;
    public static int cat4 = 403;
    public static int clickMouse = 404;
    public static int openDoor = 405;
    public static int egButton = 406;
    public static int egHatch = 407;
    public static int egHitCandyRight = 408;
    public static int egHitCandyWrong = 409;
    public static int egHitMonster = 410;
    public static int egHitGirl = 411;
    public static int egBattleSuccess = 412;
    public static int egBattleFail = 413;
    public static int egLotteryStart = 414;
    public static int egGetEgg = 415;
    public static int egEggAward = 416;
    public static int startAnim = 417;
    public static int buttonClick = 500;
}

/// <summary>
/// Background indices run from 0 to 8 with no gaps, one per track.
/// </summary>
public static class AudioBackgroundConfig
{
    public static int menu = 0;
    public static int firstAnimation = 1;
    public static int level0 = 2;
    public static int level1 = 3;
    public static int level2 = 4;
    public static int level3 = 5;
    public static int level4 = 6;
    public static int level5 = 7;
    public static int eggGirl = 8;
    /// <summary>
    /// Holds one past the last index, which equals the number of tracks above it, so it needs
    /// raising whenever a track is added.
    /// </summary>
    public static int max = 9;
}

/// <summary>
/// Paths carry no file extension, which is the form Resources.Load expects.
/// </summary>
public static class AudioPath
{
    public static string buttonDefault = "Sound/effect/common/buttonDefault";
    public static string buttonMobile = "Sound/effect/common/buttonMobile";
    public static string showEnd = "Sound/effect/common/showEnd";
    public static string showTips = "Sound/effect/common/showTips";
    public static string showBubble = "Sound/effect/common/showBubble";
    public static string girlChat = "Sound/effect/common/girlChat";
    public static string qteRight = "Sound/effect/minigame/qteRight";
    public static string qteWrong = "Sound/effect/minigame/qteWrong";
    public static string cardBeginDrag = "Sound/effect/level1/cardBeginDrag";
    public static string cardEndDrag = "Sound/effect/level1/cardEndDrag";
    public static string scenarioCardAppear = "Sound/effect/level1/scenarioCardAppear";
    public static string dayCD = "Sound/effect/level1/dayCD";
    public static string cardTakeEffect = "Sound/effect/level1/cardTakeEffect";
    public static string debufGenerate = "Sound/effect/level1/debufGenerate";
    public static string bufGenerate = "Sound/effect/level1/bufGenerate";
    public static string debufDisappear = "Sound/effect/level1/debufDisappear";
    public static string wifiFixRight = "Sound/effect/level2/wifiFixRight";
    public static string handin = "Sound/effect/level2/handin";
    public static string catchDoll = "Sound/effect/level3/catchDoll";
    public static string cookFinish = "Sound/effect/level3/cookFinish";
    public static string interviewFinish = "Sound/effect/level3/interviewFinish";
    public static string takePictures = "Sound/effect/level3/takePictures";
    public static string drinkFinish = "Sound/effect/level3/drinkFinish";
    public static string cat1 = "Sound/effect/level4/cat1";
    public static string cat2 = "Sound/effect/level4/cat2";
    public static string cat3 = "Sound/effect/level4/cat3";
    public static string cat4 = "Sound/effect/level4/cat4";
    public static string clickMouse = "Sound/effect/level4/clickMouse";
    public static string openDoor = "Sound/effect/level4/openDoor";
    public static string egButton = "Sound/effect/level4/egButton";
    public static string egHatch = "Sound/effect/level4/egHatch";
    public static string egHitCandyRight = "Sound/effect/level4/egHitCandyRight";
    public static string egHitCandyWrong = "Sound/effect/level4/egHitCandyWrong";
    public static string egHitMonster = "Sound/effect/level4/egHitMonster";
    public static string egHitGirl = "Sound/effect/level4/egHitGirl";
    public static string egBattleSuccess = "Sound/effect/level4/egBattleSuccess";
    public static string egBattleFail = "Sound/effect/level4/egBattleFail";
    public static string egLotteryStart = "Sound/effect/level4/egLotteryStart";
    public static string egGetEgg = "Sound/effect/level4/egGetEgg";
    public static string egEggAward = "Sound/effect/level4/egEggAward";
    public static string startAnim = "Sound/effect/level4/startAnim";
    /// <summary>
    /// This file name is all lower case, unlike the field name. The path has to match the asset's
    /// name exactly as written.
    /// </summary>
    public static string buttonClick = "Sound/effect/level5/buttonclick";
    /// <summary>
    /// Music paths sit directly under Sound, not under Sound/effect.
    /// </summary>
    public static string bgMenu = "Sound/menu";
    public static string bgFirstAnimation = "Sound/firstanim";
    public static string bgLevel0 = "Sound/level0";
    public static string bgLevel1 = "Sound/level1";
    public static string bgLevel2 = "Sound/level2";
    public static string bgLevel3 = "Sound/level3";
    public static string bgLevel4 = "Sound/level4";
    /// <summary>
    /// Holds the same path as bgLevel1, so both keys load one clip.
    /// </summary>
    public static string bgLevel5 = "Sound/level1";
    public static string bgEggGirl = "Sound/egggirl";
}
