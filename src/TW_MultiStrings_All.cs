/*
 * Reveals the text of the attached UI Text one character at a time, in one of three styles: a
 * plain typewriter with an optional pointer, a typewriter whose next character is random, or a
 * scrambled tail that resolves from the left. Update launches one coroutine step whenever start is
 * true. Each step clears start, draws one frame of text, waits 0.01 s, maybe advances charIndex,
 * and sets start again, so only one step is in flight at a time. The loop ends when charIndex
 * reaches the text length plus one, because that step leaves start false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
#region Namespaces
#endregion
public class TW_MultiStrings_All : MonoBehaviour
{

    /// <summary>
    /// pointer indexes PointerSymbols (0–4), and 0 means no pointer.
    /// </summary>
    [HideInInspector]
    public int pointer;
    /// <summary>
    /// style picks the effect: 0 is the pointer typewriter, 1 the random-character typewriter, and
    /// 2 the resolving random text.
    /// </summary>
    [HideInInspector]
    public int style;

    public bool LaunchOnStart = true;
    /// <summary>
    /// This is how many steps each character is held before charIndex advances. A value below 1 is
    /// never matched by CharIndexPlus, so the text never advances.
    /// </summary>
    public int timeOut = 1;
    public string[] MultiStrings = new string[1];
    public string ORIGINAL_TEXT;
    public RandomCharsType Charstype;

    float time;
    /// <summary>
    /// This one generator is static and shared by every instance of the component.
    /// </summary>
    static System.Random random = new System.Random();
    static string lowerCase = "abcdefghijklmnopqrstuvwxyz";
    static string upperCase = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    static string lowerupperCase = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
    static string digits = "0123456789";
    static string symbols = "#@$^*?~&";
    static string all = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789#@$^*?~&";
    int charIndex;
    int index_of_string;
    bool start;
    List <int> n_l_list;
    static string[] PointerSymbols = new string[] { "None", "<", "_", "|", ">" };

    public enum RandomCharsType
    {
        LowerCase,
        UpperCase,
        LowerUpperCase,
        Digits,
        Symbols,
        All

    };

    #region Unity

    void Start()
    {
        // The Text on this same GameObject becomes the first string and the current target, and it
        // is then blanked so the reveal starts from nothing.
        MultiStrings[0] = gameObject.GetComponent<Text>().text;
        ORIGINAL_TEXT = gameObject.GetComponent<Text>().text;
        gameObject.GetComponent<Text>().text = string.Empty;
        if (LaunchOnStart)
        {
            StartTypewriter();
        }
    }
    void Update()
    {
        if (start)
        {
            // With a style outside 0–2 no coroutine starts, so start stays true and this check
            // repeats every frame without changing the text.
            NewLineCheck(ORIGINAL_TEXT);
        }
    }
    #endregion

    #region Methods

    public void StartTypewriter()
    {
        start = true;
        charIndex = 0;
        time = 0;
    }
    public void SkipTypewriter()
    {
        // Jumping to one before the end leaves the last steps to finish the reveal normally.
        charIndex = ORIGINAL_TEXT.Length - 1;
    }
    public void NextString()
    {
        start = true;
        charIndex = 0;
        time = 0;
        // The index wraps around: with three strings, index 2 goes back to 0.
        if (index_of_string + 1 < MultiStrings.Length) { index_of_string++; } else { index_of_string = 0; }
        ORIGINAL_TEXT = MultiStrings[index_of_string];

    }

    #endregion

    #region STYLE

    void NewLineCheck(string S) // стиль проверка на символ новой строки и запуск эффектов.
    {
        if (S.Contains("\n")) // если был символ новой строки
        {
            switch (style)
            {
                case 0: StartCoroutine(MakeTypewriterTextWithNewLine(S, GetPointerSymbol(), MakeList(S))); break;
                case 1: StartCoroutine(MakeRandomTypewriterTextWithNewLine(S, MakeList(S))); break;
                case 2: StartCoroutine(MakeRandomTextWithNewLine(S, MakeList(S))); break;
            }
        } else // запускаем эффект без фильтрации новых строк
        {
            switch (style)
            {
                case 0: StartCoroutine(MakeTypewriterText(S, GetPointerSymbol())); break;
                case 1: StartCoroutine(MakeRandomTypewriterText(S)); break;
                case 2: StartCoroutine(MakeRandomText(S)); break;
            }
        }   
        
    }



    #region LoadLastString() Method

    public void LastString()
    {
        start = true;
        // The last string is drawn almost fully revealed, the same way SkipTypewriter jumps ahead.
        ORIGINAL_TEXT = MultiStrings[MultiStrings.Length-1];
        charIndex = ORIGINAL_TEXT.Length - 1;
    }

    #endregion

    #region MakeTypewriterText() Method

    IEnumerator MakeTypewriterText(string ORIGINAL, string POINTER)
    {
        start = false;
        if (charIndex != ORIGINAL.Length + 1)
        {
            // The padding keeps the drawn text at the full length. Example: for a length of 5 and
            // pointer "_", at charIndex 2 the result is "ab", then "_", then two spaces, which is
            // 5 characters.
            string emptyString = new string(' ', ORIGINAL.Length - POINTER.Length);
            string TEXT = ORIGINAL.Substring(0, charIndex);
            // Once charIndex reaches the length, the whole string is shown with no pointer or
            // padding.
            if (charIndex < ORIGINAL.Length)
            {
                TEXT = TEXT + POINTER + emptyString.Substring(charIndex);
            }
            gameObject.GetComponent<Text>().text = TEXT;
            time++;
            yield return new WaitForSeconds(0.01f);
            CharIndexPlus();
            start = true;
        }
    }

    #endregion

    #region MakeTypewriterTextWithNewLine() Method

    IEnumerator MakeTypewriterTextWithNewLine(string  ORIGINAL, string POINTER,List<int> List)
    {
        start = false;
        if (charIndex != ORIGINAL.Length + 1) // проверка на символ конца ориг строки
        {
            string emptyString = new string(' ', ORIGINAL.Length-POINTER.Length);
            string TEXT = ORIGINAL.Substring(0, charIndex);
            if (charIndex < ORIGINAL.Length)
            {
                TEXT = TEXT + POINTER + emptyString.Substring(charIndex);
            }
            // The line breaks still to be revealed are added to the tail, so the lines wrap as
            // they will in the final text.
            TEXT = InsertNewLine(TEXT, List);
            gameObject.GetComponent<Text>().text = TEXT;
            time++;
            yield return new WaitForSeconds(0.01f);
            CharIndexPlus();
            start = true;
        }
    }

    #endregion

    #region MakeRandomTypewriterText() Method

    IEnumerator MakeRandomTypewriterText(string ORIGINAL)
    {
        start = false;
        if (charIndex != ORIGINAL.Length + 1)
        {
            string emptyString = new string(' ', ORIGINAL.Length - 1);
            // RandomChar returns empty at the end, so the last frame is exactly the original.
            // Before that the string is prefix, one random character, and padding up to the full
            // length.
            string TEXT = ORIGINAL.Substring(0, charIndex)+RandomChar(ORIGINAL, charIndex);
            if (charIndex < ORIGINAL.Length){
                TEXT += emptyString.Substring(charIndex);
            }
            gameObject.GetComponent<Text>().text = TEXT;
            time++;
            yield return new WaitForSeconds(0.01f);
            CharIndexPlus();
            start = true;
        }
    }

    #endregion

    #region MakeRandomTypewriterTextWithNewLine() Method

    IEnumerator MakeRandomTypewriterTextWithNewLine(string ORIGINAL, List<int> List)
    {
        start = false;
        if (charIndex != ORIGINAL.Length + 1) // проверка на символ конца ориг строки
        {
            string emptyString = new string(' ', ORIGINAL.Length-1);
            string TEXT = ORIGINAL.Substring(0, charIndex) + RandomChar(ORIGINAL, charIndex);
            if (charIndex < ORIGINAL.Length)
            {
                TEXT += emptyString.Substring(charIndex);
            }
                TEXT = InsertNewLine(TEXT, List);
            gameObject.GetComponent<Text>().text = TEXT;
            time++;
            yield return new WaitForSeconds(0.01f);
            CharIndexPlus();
            start = true;
        }
    }

    #endregion

    #region MakeRandomText() Method

    IEnumerator MakeRandomText(string ORIGINAL)
    {
        start = false;
        if (charIndex != ORIGINAL.Length + 1) // проверка на символ конца ориг строки
        {
            string chars = GetCharsType(Charstype);

            // A fresh random string of the full length is built on every step, so the unrevealed
            // tail reshuffles each frame.
            var randomString = new string(Enumerable.Repeat(chars, ORIGINAL.Length)
              .Select(s => s[random.Next(s.Length)]).ToArray());
 
            gameObject.GetComponent<Text>().text = ORIGINAL.Substring(0, charIndex) + randomString.Substring(charIndex);
            time++;
            yield return new WaitForSeconds(0.01f);
            CharIndexPlus();
            start = true;
        }
    }

    #endregion

    #region MakeRandomTextWithNewLine() Method

    IEnumerator MakeRandomTextWithNewLine(string ORIGINAL, List<int> List)
    {
        start = false;
        if (charIndex != ORIGINAL.Length + 1) // проверка на символ конца ориг строки
        {
            string chars = GetCharsType(Charstype);

            var randomString = new string(Enumerable.Repeat(chars, ORIGINAL.Length)
              .Select(s => s[random.Next(s.Length)]).ToArray());
    
            string TEXT = ORIGINAL.Substring(0, charIndex) + randomString.Substring(charIndex);
                TEXT = InsertNewLine(TEXT, List);
            gameObject.GetComponent<Text>().text =  TEXT;
            time++;
            yield return new WaitForSeconds(0.01f);
            CharIndexPlus();
            start = true;
        }
    }

    #endregion

    #endregion


    #region Functions
    string RandomChar(string ORIGINAL, int currentCharIndex)
    {
        string randomChar;
        // At the end of the string no placeholder is added.
        if (currentCharIndex != ORIGINAL.Length)
        {
            string chars = GetCharsType(Charstype);
            randomChar = new string(chars[random.Next(0, chars.Length)], 1);
        }
        else { randomChar = string.Empty; }
        return randomChar;
    }

    List<int> MakeList(string S)
    {
        // The newline positions are also kept in n_l_list, and they are measured in the original
        // string.
        n_l_list = new List<int>();
        for (int i = 0; i < S.Length; i++)
        {
            if (S[i] == '\n')
            {
                n_l_list.Add(i);
            }
        }
        return n_l_list;

    }

    string InsertNewLine(string _TEXT, List<int> _List)
    {
        for (int i = 0; i < _List.Count; i++)
        {
            // A break is inserted only at a position beyond the revealed prefix. Example: for
            // "ab\ncd" at charIndex 2, the break at position 2 is inserted, but at charIndex 3 the
            // prefix already holds the real newline.
            if ((charIndex - 1) < _List[i])
            {
                _TEXT = _TEXT.Insert(_List[i], ("\n"));
            }
        }
        return _TEXT;
    }

    string GetCharsType(RandomCharsType T)
    {
        // An unmatched type gives an empty set of characters.
        string TYPE = string.Empty;
        if (T == RandomCharsType.LowerCase) { TYPE = lowerCase; }
        if (T == RandomCharsType.UpperCase) { TYPE = upperCase; }
        if (T == RandomCharsType.LowerUpperCase) { TYPE = lowerupperCase; }
        if (T == RandomCharsType.Digits) { TYPE = digits; }
        if (T == RandomCharsType.Symbols) { TYPE = symbols; }
        if (T == RandomCharsType.All) { TYPE = all; }
        return TYPE;
    }

    string GetPointerSymbol()
    {
        // Index 0 gives an empty pointer, so the "None" entry is never drawn.
        if (pointer == 0) { return string.Empty; }
        else           
        {             
            return PointerSymbols[pointer]; 
        }
        
    }

    void CharIndexPlus()
    {
        if (time == timeOut)
        {
            time = 0;
            charIndex++; // следующий символ
        }
    }
    #endregion
}
