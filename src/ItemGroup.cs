/*
 * Holds the list of popup UIs for the scene and two pools of zero-based indexes into it, filled by
 * ItemController.Init. GetPopupUI reads an index directly. GetRandomUI picks from its pool with
 * repeats allowed. GetNoRepeatRandomUI removes each pick, so every pooled entry is returned once.
 * A pool that was never filled or is empty throws, and the caller is expected to catch it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemGroup : MonoBehaviour {
    [Header("当前场景使用的UI")]
    public List<EnumPopupUI> groupUI = null;

    private List<int> lstRandomUI = null;
    private List<int> lstNoRepeatRandomUI = null;

    public EnumPopupUI GetPopupUI(int index) {
        // Rejects negative indexes too, such as -1 from an item whose one-based index was left at
        // 0.
        if (0 <= index && index < groupUI.Count) {
            return groupUI[index];
        } else {
            throw new System.IndexOutOfRangeException("Get Popup UI Fail! index: " + index.ToString());
        }
    }

    public EnumPopupUI GetRandomUI() {
        if (null == lstRandomUI) {
            throw new System.ArgumentNullException("Can not find random type ui.");
        }
        if (0 >= lstRandomUI.Count) {
            throw new System.ArgumentOutOfRangeException("The number of random type ui is zero.");
        }

        System.Random random = new System.Random();
        // Next excludes its upper bound, so every pooled position can be chosen and none past the
        // end.
        int index = random.Next(0, lstRandomUI.Count);
        int uiIndex = lstRandomUI[index];
     
        return groupUI[uiIndex];
    }

    public EnumPopupUI GetNoRepeatRandomUI() {
        if (null == lstNoRepeatRandomUI) {
            throw new System.ArgumentNullException("Can not find no repeat random type ui.");
        }
        if (0 >= lstNoRepeatRandomUI.Count) {
            throw new System.ArgumentOutOfRangeException("The number of no repeat random type ui is zero.");
        }

        System.Random random = new System.Random();
        int index = random.Next(0, lstNoRepeatRandomUI.Count);
        int uiIndex = lstNoRepeatRandomUI[index];
        // The picked entry is removed. After the last one is used, the next call throws
        // ArgumentOutOfRangeException.
        lstNoRepeatRandomUI.RemoveAt(index);
        return groupUI[uiIndex];
    }

    /// <summary>
    /// Adding the same index twice doubles its chance in GetRandomUI, and lets GetNoRepeatRandomUI
    /// return it twice.
    /// </summary>
    public void CalculateRandomUI(int index) {
        if (null == lstRandomUI) {
            lstRandomUI = new List<int>();
        }

        lstRandomUI.Add(index);
    }

    public void CalculateNoRepeatRandomUI(int index) {
        if (null == lstNoRepeatRandomUI) {
            lstNoRepeatRandomUI = new List<int>();
        }

        lstNoRepeatRandomUI.Add(index);
    }
}
