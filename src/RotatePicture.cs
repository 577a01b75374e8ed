/*
 * Runs a tile-rotation puzzle on a row by col grid: InitView wraps each child named "row_col" in a
 * RotateItem with a random starting quarter-turn and wires its button to OnClickItem. A click
 * turns that tile a quarter-turn clockwise and advances its rotation value modulo 4; once every
 * tile reads Up, input stops and success is reported after delayFinishTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RotatePicture : MiniGameBase
{
    public int row;
    public int col;

    /// <summary>
    /// Each value counts clockwise quarter-turns from upright, which lets RefreshRotation advance
    /// it by adding one modulo 4.
    /// </summary>
    public enum EnumRotation
    {
        Up = 0,
        Right = 1,
        Down = 2,
        Left = 3,
    }

    private Transform tranRoot;
    private List<RotateItem> lstItem;

    public override void OnInit()
    {
        base.OnInit();

        InitView();
    }

    public override void OnStart()
    {
        base.OnStart();

        if (null != tranRoot)
        {
            tranRoot.gameObject.SetActive(true);
        }
    }

    public override void OnDispose()
    {
        base.OnDispose();

        if (null != tranRoot)
        {
            tranRoot.gameObject.SetActive(false);
        }
    }

    private void InitView()
    {
        tranRoot = transform;
        Transform tranGroup = tranRoot.Find("picturegroup");
        lstItem = new List<RotateItem>();

        // The loops are 1-based to match child names such as 2_3, and they fill lstItem row by
        // row, which the index formula in OnClickItem depends on.
        for (int i = 1; i <= row; ++i)
        {
            for (int j = 1; j <= col; ++j)
            {
                Transform tranItem = tranGroup.Find(i + "_" + j);
                // Integer Random.Range excludes the upper bound, so starting values run from 0 to
                // 3.
                int nRandom = Random.Range(0, 4);
                RotateItem item = new RotateItem(tranItem, i, j, (EnumRotation)nRandom, OnClickItem);
                lstItem.Add(item);
            }
        }
    }

    /// <summary>
    /// 旋转方块
    /// </summary>
    public class RotateItem
    {
        public EnumRotation rotation { get; private set; }

        private Transform root;
        private int row;
        private int col;
        private System.Action<int, int> onClick;

        public RotateItem(Transform tranRoot, int nRow, int nCol, EnumRotation eRotation, System.Action<int, int> callback)
        {
            if (null == tranRoot)
            {
                return;
            }

            root = tranRoot;
            row = nRow;
            col = nCol;
            rotation = eRotation;
            InitRotate();
            onClick = callback;
            root.GetComponent<Button>().onClick.AddListener(OnClickItem);
        }

        public void RefreshRotation()
        {
            // Turns by -90 degrees on z, a clockwise quarter-turn on screen, which matches the
            // angle InitRotate uses for the next enum value.
            root.Rotate(new Vector3(0, 0, -90));
            rotation += 1;
            // Wraps Left back to Up: 3 + 1 = 4, and 4 % 4 = 0.
            rotation = (EnumRotation)((int)rotation % 4);
        }

        private void OnClickItem()
        {
            if (null != onClick)
            {
                onClick(row, col);
            }
        }

        private void InitRotate()
        {
            switch (rotation)
            {
                case EnumRotation.Up:
                    root.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    break;
                case EnumRotation.Right:
                    // 270 equals one -90 turn from Up, so InitRotate and RefreshRotation agree on
                    // Right.
                    root.rotation = Quaternion.Euler(new Vector3(0, 0, 270));
                    break;
                case EnumRotation.Down:
                    root.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    break;
                case EnumRotation.Left:
                    root.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    break;
                default:
                    break;
            }
        }
    }

    private void OnClickItem(int nRow, int nCol)
    {
        if (isEnd)
        {
            return;
        }

        // Maps a 1-based row and column to the row-major list: in a 3-column grid, tile 2_3 gives
        // (2-1)*3 + 3 - 1 = 5.
        int index = (nRow - 1) * col + nCol - 1;
        lstItem[index].RefreshRotation();
        bool isSuccess = true;

        for (int i = 0; i < lstItem.Count; ++i)
        {
            // Stops at the first tile that is not upright.
            if (EnumRotation.Up != lstItem[i].rotation)
            {
                isSuccess = false;
                break;
            }
        }

        if (isSuccess)
        {
            isEnd = true;
            StartCoroutine(GameFinish());
        }
    }

    private IEnumerator GameFinish()
    {
        yield return new WaitForSeconds(delayFinishTime);

        if (null != onGameover)
        {
            onGameover(true);
        }
    }
}
