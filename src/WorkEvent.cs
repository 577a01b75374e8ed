/*
 * Parameter objects passed as the UnityEngine.Object argument of PostNotification and OnEvent,
 * which they fit by deriving from UnityEngine.Object. ModifyValuePara carries a value change or a
 * text line, and the others carry a length, a scenario index, a creation value, a check with its
 * callback, or a GameObject.
 */
using System;
using UnityEngine;


/// <summary>
/// 修改数值的参数
/// </summary>
public class ModifyValuePara : UnityEngine.Object
{
    public Work_Value_Type workValueType;
    public float modifyValue;
    public string str;
    public int changeIndex;

public ModifyValuePara(Work_Value_Type _inType, float _value)
    {
        workValueType = _inType;
        modifyValue = _value;
        str = string.Empty;
    }

    public ModifyValuePara(string instr)
    {
        // The text form tags itself as Text with a zero value; changeIndex is left at 0 by both
        // constructors.
        workValueType = Work_Value_Type.Text;
        modifyValue = 0;
        str = instr;
    }
}


public class ChangeLengthObj : UnityEngine.Object
{
    public int length;          // 创建的长度

    public ChangeLengthObj(int _length)
    {
        length = _length;
    }
}

public class ScenarioObj : UnityEngine.Object
{
    public int index;
    public ScenarioObj(int nIndex)
    {
        index = nIndex;
    }
}
public class CModifyValuePara : UnityEngine.Object
{
    public Create_Value_Type createValueType;
    public float modifyValue;

    // 额外值，有些属性需要额外触发，目前是句子
    public string str;
    public int changeIndex;

    public CModifyValuePara(Create_Value_Type _inType, float _value)
    {
        createValueType = _inType;
        modifyValue = _value;
        str = string.Empty;
    }
}

public class CheckValuePara : UnityEngine.Object
{
    public Create_Value_Type checkType;
    public int checkValue;

    /// <summary>
    /// Callback stored for whoever handles the check.
    /// </summary>
    public AfterCheck afterCheckFunc;

    public CheckValuePara(Create_Value_Type _type, int _check, AfterCheck _afterCheck)
    {
        checkType = _type;
        checkValue = _check;

        afterCheckFunc = _afterCheck;
    }
}

public class OperateCardPara : UnityEngine.Object
{
    public GameObject addGo;

    public OperateCardPara(GameObject _inGo)
    {
        addGo = _inGo;
    }

}
