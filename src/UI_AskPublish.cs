/*
 * Runs a publish dialogue in which each editor is asked in turn until all have accepted, then
 * plays a burst of pop images and closes. Each EditorItem holds one editor node and shows one of
 * its three answer texts, moving to the next text each time that editor refuses. The panel keeps a
 * current index into the live editor list: a yes removes that editor, a no moves to the next one,
 * and both wrap to the first editor at the end. The yes and no buttons reappear three seconds
 * after each editor is shown, and once the list is empty ShowPop starts the timed pop sequence
 * that ends in Close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_AskPublish : UIPanelBase
{
    public class EditorItem
    {
        private static readonly int answerNumber = 3;


        private int id;
        /// <summary>
        /// Index of the answer text to show; it starts at 0 and stops at the last text.
        /// </summary>
        private int nAnswerNo;
        private Transform root;

        private List<GameObject> lstAnswer;


        public EditorItem(int nID, Transform tranRoot)
        {
            this.id = nID;
            this.root = tranRoot;
            this.nAnswerNo = 0;

            lstAnswer = new List<GameObject>();
            for (int i = 1; i <= answerNumber; i++)
            {
                lstAnswer.Add(root.Find("txt" + i).gameObject);
            }
        }

        public void ShowEditorItem()
        {
            for (int i = 0; i < lstAnswer.Count; i++)
            {
                lstAnswer[i].SetActive(i == this.nAnswerNo);
            }

            root.gameObject.SetActive(true);
        }

        public void HideEditorItem(bool isYes)
        {
            // Each refusal moves to the next text but not past the last one, so with three texts
            // it goes 0, 1, 2 and stays at 2.
            if (!isYes && this.nAnswerNo < (answerNumber - 1))
            {
                this.nAnswerNo++;
            }

            root.gameObject.SetActive(false);
        }
    }


    [Header("关卡结束延迟关闭UI的时间")]
    public float finishStayTime;
    [Header("编辑数")]
    public int editorNumber;
    [Header("弹窗数")]
    public int popNumber;


    /// <summary>
    /// Index into lstEditor, which shrinks as editors accept, so it always refers to the live list.
    /// </summary>
    private int curShowEditorIndex;


    // Comp
    private Transform tranRoot;
    private Transform tranAsk;
    private Transform tranPop;
    private Transform tranBoyTxt;

    private Button btnBoyYes;
    private Button btnBoyNo;

    private List<GameObject> lstPop;
    private List<EditorItem> lstEditor;



    void Start()
    {
        uiName = "AskPublishPopup";
        Show();
    }

    public override void Show()
    {
        base.Show();
        Init();
    }

    public override void Close()
    {
        if (isClosed)
            return;

        base.Close();

        if (null != lstEditor)
        {
            lstEditor.Clear();
        }

        if (null != tranRoot)
        {
            Destroy(tranRoot.gameObject, 0.1f);
        }
    }


    private void Init()
    {
        try
        {
            if (null == tranRoot)
            {
                tranRoot = this.transform;
            }
            if (null == tranRoot)
            {
                Debug.LogError("UI_AskPublish init fail, the root is not found!");
                return;
            }

            this.curShowEditorIndex = 0;

            tranAsk = tranRoot.Find("ask");
            tranPop = tranRoot.Find("pop");

            Transform tranEditor = tranAsk.Find("editor");
            lstEditor = new List<EditorItem>();
            // Editor nodes are named editor1 to editorN; with editorNumber 0, ShowEditor throws,
            // the exception is logged and the root is not activated.
            for (int i = 1; i <= editorNumber; i++)
            {
                Transform tranNode = tranEditor.Find("editor" + i);
                EditorItem item = new EditorItem(i, tranNode);
                lstEditor.Add(item);
            }

            Transform tranBoy = tranAsk.Find("boy");
            tranBoyTxt = tranBoy.Find("txt");
            btnBoyYes = tranBoy.Find("btn1").GetComponent<Button>();
            btnBoyNo = tranBoy.Find("btn2").GetComponent<Button>();
            btnBoyYes.onClick.AddListener(this.OnClickBoyYes);
            btnBoyNo.onClick.AddListener(this.OnClickBoyNo);

            lstPop = new List<GameObject>();
            for (int i = 1; i <= popNumber; i++)
            {
                lstPop.Add(tranPop.Find("img" + i).gameObject);
            }

            // Shows the first editor; the buttons appear only after the three-second wait.
            this.ShowEditor();

            tranRoot.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Init exception: " + ex.ToString());
        }
    }

    private void ShowEditor()
    {
        lstEditor[curShowEditorIndex].ShowEditorItem();
        tranBoyTxt.gameObject.SetActive(true);

        StartCoroutine(this.WaitForShowButton());
    }

    private IEnumerator WaitForShowButton()
    {
        yield return new WaitForSeconds(3.0f);
        btnBoyYes.gameObject.SetActive(true);
        btnBoyNo.gameObject.SetActive(true);
    }

    private void OnClickBoyYes()
    {
        // The buttons are hidden at once, so an editor cannot be answered twice before the next
        // one is shown.
        btnBoyYes.gameObject.SetActive(false);
        btnBoyNo.gameObject.SetActive(false);

        lstEditor[curShowEditorIndex].HideEditorItem(true);
        lstEditor.RemoveAt(curShowEditorIndex);

        // Removing shifts later editors down into the current index, so it only wraps when the
        // last editor was removed, e.g. removing index 2 of 3 leaves 2 editors and wraps to 0.
        curShowEditorIndex = (lstEditor.Count <= curShowEditorIndex) ? 0 : curShowEditorIndex;
        if (0 < lstEditor.Count)
        {
            ShowEditor();
        }
        else
        {
            ShowPop();
        }
    }

    private void OnClickBoyNo()
    {
        btnBoyYes.gameObject.SetActive(false);
        btnBoyNo.gameObject.SetActive(false);

        lstEditor[curShowEditorIndex].HideEditorItem(false);
        // Moves to the next editor and wraps, e.g. index 2 of 3 becomes 0.
        curShowEditorIndex++;
        curShowEditorIndex = (lstEditor.Count <= curShowEditorIndex) ? 0 : curShowEditorIndex;
        ShowEditor();
    }

    private void ShowPop()
    {
        tranAsk.gameObject.SetActive(false);
        tranPop.gameObject.SetActive(true);

        StartCoroutine(this.ShowPopEffect());
    }

    private IEnumerator ShowPopEffect()
    {
        // Indexes 0 to 10 are used, so popNumber must be at least 11; the gaps shrink from 3
        // seconds down to 0.1, and the eleventh image appears 11 seconds after ShowPop, followed
        // by finishStayTime and Close.
        yield return new WaitForSeconds(3.0f);
        this.lstPop[0].SetActive(true);

        yield return new WaitForSeconds(2.5f);
        this.lstPop[1].SetActive(true);

        yield return new WaitForSeconds(2.0f);
        this.lstPop[2].SetActive(true);

        yield return new WaitForSeconds(1.5f);
        this.lstPop[3].SetActive(true);

        yield return new WaitForSeconds(1.0f);
        this.lstPop[4].SetActive(true);

        yield return new WaitForSeconds(0.5f);
        this.lstPop[5].SetActive(true);

        yield return new WaitForSeconds(0.1f);
        this.lstPop[6].SetActive(true);

        yield return new WaitForSeconds(0.1f);
        this.lstPop[7].SetActive(true);

        yield return new WaitForSeconds(0.1f);
        this.lstPop[8].SetActive(true);

        yield return new WaitForSeconds(0.1f);
        this.lstPop[9].SetActive(true);

        yield return new WaitForSeconds(0.1f);
        this.lstPop[10].SetActive(true);

        yield return new WaitForSeconds(this.finishStayTime);
        this.Close();
    }
}
