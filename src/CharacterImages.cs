using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterImages : MonoBehaviour
{
    // Images
    // 不同的具体形象的注册处
    public List<CharacterTypes> Characters = new List<CharacterTypes>
    {
       new CharacterTypes(),
       new CharacterTypes(),
       new CharacterTypes()
    };

    // 形象动画的注册处
    public List<AnimatorOverrideController> PhaseAnims;

    // 界面最大值
    [SerializeField]
    private int maxPhase;

    // 界面当前序号
    private int currentPhase;

    // GET/SET
    public int MaxPhase { get {return maxPhase;}}
    /// <summary>
    /// The setter silently ignores values outside 0..maxPhase, so anything above maxPhase leaves
    /// the phase unchanged.
    /// </summary>
    public int CurrentPhase
    {
        get {return currentPhase;}
        set
        {
            if (value >= 0 && value <= maxPhase)
            {
                currentPhase = value;
            }
        }
    }

    /// <summary>
    /// This lets the plain CharacterImagesController class run coroutines on this component.
    /// </summary>
    public void DoCoroutine(IEnumerator routine)
    {
        StartCoroutine(routine);
    }

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}

[System.Serializable]
public class CharacterTypes
{
    /// <summary>
    /// Each entry in Characters is one character type. Its anims list is the per-phase controller
    /// sequence that gets copied into PhaseAnims.
    /// </summary>
    public int count;
    public List<AnimatorOverrideController> anims = new List<AnimatorOverrideController>();
}
