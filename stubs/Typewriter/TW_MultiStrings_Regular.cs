// Stand-in for the typewriter asset's one-string component (its sibling TW_MultiStrings_All is in
// src): each time start is set it types the next character of ORIGINAL_TEXT into the Text on its
// object (the callers set it on each tap, then every thresholdTime seconds), and sets isFinished at
// the end. A new ORIGINAL_TEXT starts the typing over.
using UnityEngine;
using UnityEngine.UI;

public class TW_MultiStrings_Regular : MonoBehaviour
{
    public bool start;
    public bool isFinished;
    private string original = "";
    private int charIndex;

    public string ORIGINAL_TEXT
    {
        get { return original; }
        set
        {
            original = value ?? "";
            charIndex = 0;
            isFinished = false;
            GetComponent<Text>().text = string.Empty;
        }
    }

    void Update()
    {
        if (!start || isFinished)
        {
            return;
        }
        start = false;
        charIndex++;
        GetComponent<Text>().text = original.Substring(0, System.Math.Min(charIndex, original.Length));
        if (charIndex >= original.Length)
        {
            isFinished = true;
        }
    }
}
