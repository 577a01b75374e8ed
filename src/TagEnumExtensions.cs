/*
 * Maps each tag to its Chinese display name, with three levels each for movies, paid games and
 * novels; any other value gives an empty string.
 */
using UnityEngine;

public static class TagEnumExtensions
{
    public static string ToFriendlyString(this TagEnum me)
    {
        switch (me)
        {
            case TagEnum.Movie_lover:
                return "电影爱好者";
            case TagEnum.Movie_fan:
                return "电影发烧友";
            case TagEnum.Movie_crazy:
                return "电影狂魔";
            case TagEnum.PaidGame_lover:
                return "游戏爱好者";
            case TagEnum.PaidGame_fan:
                return "游戏发烧友";
            case TagEnum.PaidGame_crazy:
                return "游戏狂魔";
            case TagEnum.Book_lover:
                return "小说爱好者";
            case TagEnum.Book_fan:
                return "小说发烧友";
            case TagEnum.Book_carazy:
                return "小说狂魔";
            default:
                // Caller SelfUIController uses this text as the button label, so an unlisted tag
                // gets a blank button.
                return string.Empty;
        }
    }
}
