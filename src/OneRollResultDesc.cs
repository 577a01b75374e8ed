/*
 * Shows one possible dice outcome: Init reads the answer name as die faces separated by @, turns
 * on each face's image and describes the answer's effects. When a face equals the popup's
 * preselected roll, this answer's effects become the ones the popup applies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OneRollResultDesc : MonoBehaviour {

    public Text desc;

    [Header("掷骰子结果")]
    public List<Image> existRollerList;

    public List<int> rollValueList;

    void Start()
    {
    }

    void Update()
    {

    }

    public void Init(CardAnswerStruct inCardAnswer,RollPopupController fatherController)
    {
        string[] tmpRollerValue= inCardAnswer.answerName.Split('@');
        rollValueList = new List<int>();

        existRollerList.ForEach(x=>x.gameObject.SetActive(false));
        for (int i=0;i< tmpRollerValue.Length;i++)
        {
            int tmpValue = int.Parse(tmpRollerValue[i]);
            rollValueList.Add(tmpValue);
            // Faces are 1-based while images and resultTarget are 0-based: face 3 is image 2 and
            // matches a resultTarget of 2.
            existRollerList[tmpValue-1].gameObject.SetActive(true);

            if(tmpValue - 1==fatherController.resultTarget)
            {
                fatherController.rollerEffectList = inCardAnswer.effect;
            }
        }

        var effectList = inCardAnswer.effect;
        string tmpStr=string.Empty;
        // Only day, health and emotional effects are described; a positive health or emotional
        // value gets the decrease wording, otherwise the increase wording. With no effects the
        // text is left unchanged.
        foreach(var item in effectList)
        {
            switch(item.proprety)
            {
                case "day":
                    tmpStr += "消耗";
                    tmpStr += item.value;
                    tmpStr += "天; ";
                    break;
                case "health":
                    if(int.Parse(item.value)>0)
                    {
                        tmpStr += " 降低健康; ";
                    }
                    else
                    {
                        tmpStr += "增加健康;";
                    }
                    break;
                case "emotional":
                    if (int.Parse(item.value) > 0)
                    {
                        tmpStr += " 降低情绪; ";
                    }
                    else
                    {
                        tmpStr += "增加情绪;";
                    }
                    break;
                default:
                    break;
            }

            desc.text = tmpStr;
        }
    }

}
