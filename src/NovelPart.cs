/*
 * Tracks one novel's writing progress, quality and rank, and pushes each value into its UI widgets
 * whenever its property is set. Quality fills toward the current rank's threshold in qualityList
 * and carries any excess into higher ranks. Process is clamped to 0–100 and drives both a slider
 * and a percent label. SetCurrent and SetNoCurrent switch between showing the progress slider and
 * showing the finished marker.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class NovelPart : MonoBehaviour
{
    public int process = 0;
    public int quality = 0;
    public NOVEL_RANK rank = NOVEL_RANK.N;
    /// <summary>
    /// Entry i is the quality needed to leave rank i, so there are four ranks (0–3) and the last
    /// one never levels up.
    /// </summary>
    public List<int> qualityList = new List<int> {25, 35,45,55};

    [HeaderAttribute("UI")]
    public Text processText;
    public Image rankImg;
    public Text qualityText;
    public Slider processSlider;
    public Image qualityImg;
    public GameObject finishGo;

    
    [SerializeField]
    public List<Sprite> rankImgList;

    /// <summary>
    /// The setter stores the value as the enum and uses it as an index into rankImgList, so that
    /// list needs a sprite for each rank value used.
    /// </summary>
    public int Rank { get => (int)rank;
        set
        {
            rank = (NOVEL_RANK)value;
            rankImg.sprite = rankImgList[value];
        }
    }
    public int Quality
    {
        get => quality;
        set
        {
            quality = value;
            // Overflow carries into the next rank through recursion, up to the last threshold's rank.
            // Example: at rank 0 (threshold 25), setting 30 moves to rank 1 and leaves 5/35.
            if (Rank < qualityList.Count - 1 && quality >= qualityList[Rank])
            {
                var overflow = quality - qualityList[Rank];
                Rank++;
                Quality = overflow;
            }
            else
            {
                // At the last rank quality is not capped, so 70 against 55 gives a fill above 1
                // and the label "70/55".
                qualityImg.fillAmount = (float)quality / qualityList[Rank];
                qualityText.text = quality.ToString() + "/" + qualityList[Rank].ToString();
            }

        }
    }
    public int Process
    {
        get => process;
        set
        {
            // The two steps clamp to the range 0–100: -5 becomes 0 and 130 becomes 100.
            process = value > 0 ? value : 0;
            process = process > 100 ? 100 : process;
            processText.text = process.ToString() + "%";
            processSlider.value = process;
        }
    }

    void Start()
    {
        // These go through the setters so the text, fill and slider show the starting values on
        // the first frame.
        Quality = 0;
        Process = 0;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetCurrent() 
    {
        processSlider.gameObject.SetActive(true);
        finishGo.SetActive(false);
    }
    public void SetNoCurrent() 
    {
        processSlider.gameObject.SetActive(false);
        // The finished marker appears only once progress has reached 100.
        if (Process >= 100) 
        {
            finishGo.SetActive(true);
        }
    }
}
