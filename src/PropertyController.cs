/*
 * Keeps four float values, exposed as int properties, and adds each one's acceleration entry on
 * every ONE_DAY_PASS event. Each value maps to a Proprety_Degree by walking the cumulative
 * thresholds built from gapValueList.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropertyController : MonoBehaviour, IListener {
	[Header("四项数值")]
	public List<float> valueList = new List<float>(){0,0,0,0};
	/// <summary>
	/// Matched by index to valueList, so it needs at least as many entries as valueList has.
	/// </summary>
	public List<float> acceValueList = new List<float> (){ 0.01f, 0.01f, 0.01f, 0.01f };
	public Proprety_Degree imagination;
	public Proprety_Degree conscience;
	public Proprety_Degree independentWill;
	public List<int> gapValueList = new List<int>(){4,6,8,10,12,14,16,30};

	public int SelfAwarenessValue
	{
		// The cast truncates, so 3.99 reads as 3; the setters store whole numbers back into the
		// float list.
		get{ return (int)valueList [0]; }
		set { valueList[0] = value; }
	}
	public int ImaginationValue
	{
		get{ return (int)valueList [1]; }
		set { valueList[1] = value; }
	}
	public int ConscienceValue
	{
		get{ return (int)valueList [2]; }
		set { valueList[2] = value; }
	}
	public int IndependentWillValue
	{
		get{ return (int)valueList [3]; }
		set { valueList[3] = value; }
	}

	public Proprety_Degree SelfAwareness{
		get{ return CalcDegreee (SelfAwarenessValue); }
	}
	public Proprety_Degree Imagination{
		get{ return CalcDegreee (ImaginationValue); }
	}
	public Proprety_Degree Conscience{
		get{ return CalcDegreee (ConscienceValue); }
	}
	public Proprety_Degree IndependentWill{
		get{ return CalcDegreee (IndependentWillValue); }
	}

	Proprety_Degree CalcDegreee(int inValue)
	{
		int tempCount = 0;
		int degree = 0;

		// The thresholds add up to 4, 10, 18, 28, 42, 58, 74, 104. Example: 12 passes 4 and 10 and
		// stops at 18, giving degree 2; 104 or more passes all eight; negative values give 0.
		for (int i = 0; i < gapValueList.Count; i++) {
			tempCount += gapValueList [i];
			if (tempCount > inValue) {
				break;
			}
			degree++;
		}

		return (Proprety_Degree)degree;
	}

	void Start () {
		EventManager.Instance.AddListener(EVENT_TYPE.ONE_DAY_PASS, this);
	}
	
	void Update () {
	}
		
	public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null)
	{
		if (eventType == EVENT_TYPE.ONE_DAY_PASS)
		{
			ProcessOnedayPass ();
		}
	}
		
	void ProcessOnedayPass()
	{
		// Example: with the default step of 0.01, a value needs 100 days to gain one whole point
		// in the int properties.
		for (int i = 0; i < valueList.Count; i++) {
			valueList [i] += acceValueList [i];
		}
	}
}
