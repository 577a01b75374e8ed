using UnityEngine;
using UnityEngine.UI;

public class TodoUIOneThingController : MonoBehaviour {

    public Button deleteBtn;
    public Button upBtn;
    public GameObject emptyGo;

    public GameObject hasContentGo;
    public Text contentText;

    public int index;
    TodoUIController father;

    /// <summary>
    /// Read by the owner to find a free row; in this class only MakeEmpty and MakeContent change
    /// it.
    /// </summary>
    public bool hasContent;
    
    public void Register(int _i , TodoUIController _father){
        index = _i;
        father = _father;
    }

    public void Init(string _c = "")
    {
        // Switches the views only and leaves hasContent as it was.
        if(_c == string.Empty)
        {
            hasContentGo.SetActive(false);
            emptyGo.SetActive(true);
        }
        else
        {
            hasContentGo.SetActive(true);
            emptyGo.SetActive(false);
        }
    }

   
    void Start () {
        deleteBtn.onClick.AddListener(ClickDelete);
        upBtn.onClick.AddListener(ClickTop);
    }
    
    public void ClickDelete(){
        father.ChildDelete(index);
    }
    public void ClickTop(){
        father.ChildMoveTop(index);
    }

    public void MakeEmpty()
    {
        hasContent = false;
         emptyGo.SetActive(true);
         hasContentGo.SetActive(false);
    }
    public void MakeContent()
    {
        hasContent = true;
        emptyGo.SetActive(false);
        hasContentGo.SetActive(true);
    }
}
