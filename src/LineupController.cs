/*
 * When a collider tagged "Player" enters this trigger, the component copies its dialogue settings
 * into static fields of UI_Lineup, shows that popup and animates the queue held in spriteGroup.
 * The head figure walks 2 units right and is then hidden and removed. Each remaining figure then
 * moves in turn to the x of the slot ahead of it, read from positions recorded before any move,
 * with a random whole-second pause between moves. When the queue is empty, it shows the popup at
 * index - 1 from the parent ItemGroup and either closes the lineup popup or marks it closable
 * through the shared UI_Lineup.canCloseUI flag. Finally it deactivates its own GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LineupController : MonoBehaviour
{
    [Header("索引值")]
    public int index;
    [Header("排队组")]
    public List<Transform> spriteGroup;
    [Header("前排人物移动时间")]
    public float headMoveTime;
    [Header("中间人物移动时间")]
    public float middleMoveTime;
    [Header("最小等待时间")]
    public int minWaitTime;
    [Header("最大等待时间")]
    public int maxWaitTime;
    [Header("男孩首先说话")]
    public bool boyTalkFirst;
    [Header("男孩说话内容")]
    public List<string> boyTalk;
    [Header("女孩说话内容")]
    public List<string> girlTalk;

    /// <summary>
    /// Index, in the shortened spriteGroup, of the figure now moving. After the head is removed,
    /// figure i moves to lstPostion[i], which held the figure originally one ahead of it.
    /// </summary>
    private int curMoveIndex = 0;

    /// <summary>
    /// Snapshot of every figure's starting position, taken in PlayFirstGo before any figure is
    /// removed.
    /// </summary>
    private List<Vector3> lstPostion;
    private ItemGroup itemGroup;

    void Start()
    {
        itemGroup = GetComponentInParent<ItemGroup>();
        lstPostion = new List<Vector3>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        try
        {
            if (other.gameObject.tag == "Player")
            {
                // Cleared before the popup opens; when the queue ends, the popup closes only if
                // this flag has become true in the meantime, otherwise the queue sets it to true.
                UI_Lineup.canCloseUI = false;
                UI_Lineup.boyFirstTalk = boyTalkFirst;
                UI_Lineup.boyTalk = boyTalk;
                UI_Lineup.girlTalk = girlTalk;
                UIManager.instance.ShowUI(EnumPopupUI.UI_Lineup);
                PlayFirstGo();
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
    }

    private void PlayFirstGo()
    {
        if (spriteGroup.Count <= 0)
        {
            return;
        }

        // Positions are recorded before the head is removed, so lstPostion keeps the original slot
        // order that the later moves index into.
        for (int i = 0; i < spriteGroup.Count; i++)
        {
            lstPostion.Add(spriteGroup[i].position);
        }

        // Example: a head at x = 3 tweens to x = 5 over headMoveTime, and Animator state "1" plays
        // while it moves.
        spriteGroup[0].DOMoveX(spriteGroup[0].position.x + 2f, headMoveTime).SetEase(Ease.InOutSine).OnComplete(OnHeadMoveComplete);
        spriteGroup[0].GetComponent<Animator>().Play("1");
    }

    private void OnHeadMoveComplete()
    {
        spriteGroup[0].gameObject.SetActive(false);
        // Removing index 0 shifts every figure down one place, so the new spriteGroup[0] tweens to
        // lstPostion[0], the slot the head has just left.
        spriteGroup.RemoveAt(0);
        if (spriteGroup.Count > 0)
        {
            curMoveIndex = 0;
            spriteGroup[curMoveIndex].DOMoveX(lstPostion[curMoveIndex].x, middleMoveTime).SetEase(Ease.InOutSine).OnComplete(OnMiddleMoveComplete);
            spriteGroup[curMoveIndex].GetComponent<Animator>().Play("1");
        }
        else
        {
            // 解锁下一个
            if (index > 0)
            {
                // Example: index 3 shows itemGroup.GetPopupUI(2); index 0 shows no popup.
                UIManager.instance.ShowUI(itemGroup.GetPopupUI(index - 1));
            }

            // With no dialogue, or the dialogue already over, the popup closes; otherwise it is only
            // marked closable.
            if (boyTalk.Count == 0 && girlTalk.Count == 0)
            {
                UIManager.instance.CloseUI(EnumPopupUI.UI_Lineup);
            }
            else if (UI_Lineup.canCloseUI)
            {
                UIManager.instance.CloseUI(EnumPopupUI.UI_Lineup);
            }
            else
            {
                UI_Lineup.canCloseUI = true;
            }

            this.gameObject.SetActive(false);
        }

    }

    private void OnMiddleMoveComplete()
    {
        // The figure that arrived returns to "idle" before the next one is scheduled.
        spriteGroup[curMoveIndex].GetComponent<Animator>().Play("idle");
        curMoveIndex++;

        if (curMoveIndex < spriteGroup.Count)
        {
            StartCoroutine(WaitForMove());
        }
        else
        {
            // 解锁下一个
            if (index > 0)
            {
                UIManager.instance.ShowUI(itemGroup.GetPopupUI(index - 1));
            }

            if (boyTalk.Count == 0 && girlTalk.Count == 0)
            {
                UIManager.instance.CloseUI(EnumPopupUI.UI_Lineup);
            }
            else if (UI_Lineup.canCloseUI)
            {
                UIManager.instance.CloseUI(EnumPopupUI.UI_Lineup);
            }
            else
            {
                UI_Lineup.canCloseUI = true;
            }
            this.gameObject.SetActive(false);
        }
    }

    IEnumerator WaitForMove()
    {
        // The int overload of Random.Range excludes its maximum, hence the + 1: with min 1 and max
        // 3 the wait is 1, 2 or 3 seconds, whole numbers only.
        float fWaitTime = Random.Range(minWaitTime, maxWaitTime + 1);
        yield return new WaitForSeconds(fWaitTime);
        // This tween's callback returns to OnMiddleMoveComplete, so the chain of callback,
        // coroutine and tween repeats until curMoveIndex reaches spriteGroup.Count.
        spriteGroup[curMoveIndex].DOMoveX(lstPostion[curMoveIndex].x, middleMoveTime).SetEase(Ease.InOutSine).OnComplete(OnMiddleMoveComplete);
        spriteGroup[curMoveIndex].GetComponent<Animator>().Play("1");
    }
}
