/*
 * Holds shared constants as static members: string keys, one int, prefab paths under popup/ for
 * Resources.Load, and display symbols. Board builds its popups from the ChoosePopup, RollPopup,
 * SliderPopup and NumberPopup paths. AddOrReduce turns the sign of a value into a rise or fall
 * label. No instance state is used, so members are read as Config.Name.
 */
using UnityEngine;

public class Config : MonoBehaviour
{
	/// <summary>
	/// String keys compared or looked up as text. Changing a value changes the key everywhere it is
	/// matched, so the strings must stay in step with whatever data uses them.
	/// </summary>
	public const string qwe = "qwe";
	public const string MONEY = "money";
	public const string STACK = "stack";
	public const string NEXT = "XXXXXXXXXfgaenfuesgi";
	public const string DAY = "day";
	public const string HEALTH = "health";
	public const string EMOTIONAL = "emotional";
	public const string ADDCARD = "addCard";
	public const string NEXTSHOWINDEX = "next";
	public const string ADDMULTITHING = "things";
	public const string ADDTHING = "thing";
	public const string ADDMARKTHING = "mark";
	public const string ADDTAG = "tag";
	public const string CHECKIMME = "checkImme";
	public const string ADDTALKER = "addTalker";
	public const string SETTARGET = "setTarget";
	public const string ADDPHOTO = "addPhoto";
	public const string CHECKTAGCOMMENT = "checkTagThenImme";

	public const string PRE_LOCATION = "preLoc";
	public const string PRE_THING = "preThing";

	public const int continue_collgue = 10001;

	/// <summary>
	/// Returns an empty string and reads nothing.
	/// </summary>
	public static string example()
	{
		return string.Empty;
	}

	/// <summary>
	/// Each method returns a path relative to a Resources folder, without extension. If no prefab
	/// matches the path, Resources.Load returns null.
	/// </summary>
	public static string CardPopup()
	{
		return "popup/Card";
	}

	public static string ShootInfoPopup()
	{
		return "popup/ShootInfoPopup";
	}

	public static string MoneyInfoPopup()
	{
		return "popup/MoneyInfoPopup";
	}

	public static string DayInfoPopup()
	{
		return "popup/DayInfoPopup";
	}

	public static string StateInfoPopup()
	{
		return "popup/StateInfoPopup";
	}

	public static string FailPopup()
	{
		return "popup/FailPopup";
	}

	/// <summary>
	/// The method name and the prefab name differ; the returned path is the one that has to match
	/// the asset.
	/// </summary>
	public static string ChooseCardPopup()
	{
		return "popup/ChoosePopup";
	}

	public static string RollCardPopup()
	{
		return "popup/RollPopup";
	}

	public static string SliderPopup()
	{
		return "popup/SliderPopup";
	}

	public static string NumberPopup()
	{
		return "popup/NumberPopup";
	}

	public static string LeftTalk()
	{
		return "popup/LeftTalk";
	}

	public static string RightTalk()
	{
		return "popup/RightTalk";
	}

	/// <summary>
	/// This returns a prefab name different from the method name, like ChooseCardPopup does.
	/// </summary>
	public static string ToBlackPopup()
	{
		return "popup/ToBlackAndFade";
	}

	public static string StartPopup()
	{
		return "popup/StartPopup";
	}

	public static string EndPopup()
	{
		return "popup/EndPopup";
	}

	public static string HospitalPopup()
	{
		return "popup/HospitalPopup";
	}

	public static string OpenPhoneOnePopup()
	{
		return "popup/OpenPhoneOnePopup";
	}

	public static string OpenPhoneTwoPopup()
	{
		return "popup/OpenPhoneTwoPopup";
	}

	public static string OpenPhoneThreePopup()
	{
		return "popup/OpenPhoneThreePopup";
	}

	public static string SoulSperatePopup()
	{
		return "popup/SoulSperatePopup";
	}

	public static string RoadblockPopup()
	{
		return "popup/RoadblockPopup";
	}

	public static string FirstMeetingPopup()
	{
		return "popup/FirstMeetingPopup";
	}

	public static string WaveToGirlPopup()
	{
		return "popup/WaveToGirlPopup";
	}

	public static string WaveToGirlAgainPopup()
	{
		return "popup/WaveToGirlAgainPopup";
	}

	public static string WaveToGirlThirdPopup()
	{
		return "popup/WaveToGirlThirdPopup";
	}

	public static string FixWifiPopup()
	{
		return "popup/FixWifiPopup";
	}

	public static string MilkyTeaPopup()
	{
		return "popup/MilkyTeaPopup";
	}

	public static string FilmWithGirlPopup()
	{
		return "popup/FilmWithGirlPopup";
	}

	public static string SelfStudyPopup()
	{
		return "popup/SelfStudyPopup";
	}

	public static string InviteWatchMoviePopup()
	{
		return "popup/InviteWatchMoviePopup";
	}

	public static string FinallyHandInHandPopup()
	{
		return "popup/FinallyHandInHandPopup";
	}

	public static string DrinkPopup()
	{
		return "popup/DrinkPopup";
	}

	public static string MoviePopup()
	{
		return "popup/MoviePopup";
	}

	public static string HandInHandPopup()
	{
		return "popup/HandInHandPopup";
	}

	public static string ScrollSwitchPopup()
	{
		return "popup/ScrollSwitchPopup";
	}

	public static string CatchDollPopup()
	{
		return "popup/CatchDollPopup";
	}

	public static string DinnerPopup()
	{
		return "popup/DinnerPopup";
	}

	public static string CookWithGirlPopup()
	{
		return "popup/CookWithGirlPopup";
	}

	public static string GotoInterviewPopup()
	{
		return "popup/GotoInterviewPopup";
	}

	public static string ChatWithGirlPopup()
	{
		return "popup/ChatWithGirlPopup";
	}

	public static string BreakupPopup()
	{
		return "popup/BreakupPopup";
	}

	public static string ChangeGroupPopup()
	{
		return "popup/ChangeGroupPopup";
	}

	public static string AlarmClockPopup()
	{
		return "popup/AlarmClockPopup";
	}

	public static string ChangeClothPopup()
	{
		return "popup/ChangeClothPopup";
	}

	public static string GirlMakeupPopup()
	{
		return "popup/GirlMakeupPopup";
	}

	public static string JumpMovePopup()
	{
		return "popup/JumpMovePopup";
	}

	public static string DragCarPopup()
	{
		return "popup/DragCarPopup";
	}

	public static string LineupPopup()
	{
		return "popup/LineupPopup";
	}

	public static string LineupGamePopup()
	{
		return "popup/LineupGamePopup";
	}

	public static string LineupCameraPopup()
	{
		return "popup/LineupCameraPopup";
	}

	public static string PersuadeWriteFictionPopup()
	{
		return "popup/PersuadeWriteFictionPopup";
	}

	public static string SendTxtToBoyPopup()
	{
		return "popup/SendTxtToBoyPopup";
	}

	public static string OpenPhoneFourPopup()
	{
		return "popup/OpenPhoneFourPopup";
	}

	public static string SperateInStreetPopup()
	{
		return "popup/SperateInStreetPopup";
	}

	public static string AskCoffeePopup()
	{
		return "popup/AskCoffeePopup";
	}

	public static string FictionChatPopup()
	{
		return "popup/FictionChatPopup";
	}

	public static string PublishFictionPopup()
	{
		return "popup/PublishFictionPopup";
	}

	/// <summary>
	/// The spelling in this path has to match the asset name exactly as written.
	/// </summary>
	public static string AskPublichPopup()
	{
		return "popup/AskPublichPopup";
	}

	public static string EvaluateFictionPopup()
	{
		return "popup/EvaluateFictionPopup";
	}

	public static string PrintFictionPopup()
	{
		return "popup/PrintFictionPopup";
	}

	public static string HeatGrowPopup()
	{
		return "popup/HeatGrowPopup";
	}

	public static string SigningSessionPopup()
	{
		return "popup/SigningSessionPopup";
	}

	public static string FictionAwardPopup()
	{
		return "popup/FictionAwardPopup";
	}

	/// <summary>
	/// Hollow and filled dots for markers, with strange holding both in sequence.
	/// </summary>
	public const string empty = "○";
	public const string fill = "●";
	public const string strange = "○●";
	/// <summary>
	/// The arrow and dash strings carry a space on each side, so they can be joined to text without
	/// extra padding.
	/// </summary>
	public const string up = " ↑ ";
	public const string down = " ↓ ";
	public const string hor = " - ";

	/// <summary>
	/// Positive values return the rise text, and everything else returns the fall text, so zero
	/// counts as a fall. Example: 3 gives "上升", while 0 and -2 give "下降".
	/// </summary>
	public static string AddOrReduce(int inValue)
	{
		if (inValue > 0)
		{
			return "上升";
		}
		return "下降";
	}
}
