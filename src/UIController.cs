using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup parent of the Board: keeps the card popups now open, stopping the player while any is up,
/// and shows the short info popups (money, day, state, and queued texts one after another).
/// </summary>
public class UIController : MonoBehaviour
{
    /// <summary>
    /// 当前打开的弹窗
    /// </summary>
    public List<GameObject> popupGoList = new List<GameObject>();

    [Header("飘字间隔")]
    public float shootInterval = 0.5f;

    private List<string> infoShootList = new List<string>();
    private float shootTimer;
    private Board myBoard;

    void Update()
    {
        // Queued texts fly out one at a time, shootInterval apart; the first one goes at once.
        if (0 == infoShootList.Count)
        {
            shootTimer = shootInterval;
            return;
        }
        shootTimer += Time.deltaTime;
        if (shootInterval <= shootTimer)
        {
            shootTimer = 0f;
            ShowInfo(Config.ShootInfoPopup(), infoShootList[0]);
            infoShootList.RemoveAt(0);
        }
    }

    /// <summary>
    /// 弹窗打开，角色停止
    /// </summary>
    public void RegisteredPopup(GameObject go)
    {
        popupGoList.Add(go);
        Board board = GetBoard();
        if (null != board)
        {
            board.NotifyUIPopup();
        }
    }

    /// <summary>
    /// 弹窗关闭，全部关闭后角色继续
    /// </summary>
    public void UnregisterPopup(GameObject go)
    {
        popupGoList.Remove(go);
        Board board = GetBoard();
        if (0 == popupGoList.Count && null != board)
        {
            board.NotifyNoUIPopup();
        }
    }

    public void FailPopup()
    {
        GameObject go = Instantiate(Resources.Load(Config.FailPopup())) as GameObject;
        go.transform.SetParent(transform, false);
    }

    public void MoneyInfoPopup(string content)
    {
        ShowInfo(Config.MoneyInfoPopup(), content);
    }

    public void DayInfoPopup(string content)
    {
        ShowInfo(Config.DayInfoPopup(), content);
    }

    public void StateInfoPopup(string content)
    {
        ShowInfo(Config.StateInfoPopup(), content);
    }

    /// <summary>
    /// 加入飘字队列
    /// </summary>
    public void AddInfoShootList(string content)
    {
        infoShootList.Add(content);
    }

    private void ShowInfo(string path, string content)
    {
        GameObject go = Instantiate(Resources.Load(path)) as GameObject;
        go.transform.SetParent(transform, false);
        go.GetComponent<InfoPopupControl>().Init(content);
    }

    private Board GetBoard()
    {
        if (null == myBoard)
        {
            GameObject goBoard = GameObject.FindWithTag("Board");
            if (null != goBoard)
            {
                myBoard = goBoard.GetComponent<Board>();
            }
        }
        return myBoard;
    }
}
