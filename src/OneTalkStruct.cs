/*
 * One chat line: its text and which side, player or other, said it.
 */
using UnityEngine;

public struct OneTalkStruct 
{
    public TalkCharacterStruct who;
    public string content;

    public OneTalkStruct(TalkCharacterStruct _c, string _content)
    {
        this.who = _c;
        this.content = _content;
    }

}
