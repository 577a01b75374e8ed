/*
 * Runs a to-do checklist inside the plan screen. Each checkbox button toggles its own flag and its
 * matching check image, and the back button returns the parent PlanSomethingCtrl to its home page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TodoPlanCtrl : MonoBehaviour
{
    public List<Button> checkBoxList;
    public List<GameObject> checkImageList;
   /// <summary>
   /// This list gets one flag per checkbox in Start, all false to match the hidden images.
   /// </summary>
   private List<bool> isCheckedList = new List<bool> { } ;

    public PlanSomethingCtrl planCtrl;
    public Button backBtn;

    // Start is called before the first frame update
    void Start()
    {
        checkImageList.ForEach(x => { x.gameObject.SetActive(false); });
        //автоматически добавляем 
        for (int i = 0; i < checkBoxList.Count; i++)
        {
            isCheckedList.Add(false);
            // The copy gives each listener its own index. checkImageList needs at least as many
            // entries as checkBoxList.
            int tmp = i;
            checkBoxList[tmp].onClick.AddListener(() => { ClickChoose(tmp); });
        }

        // Any PlanSomethingCtrl set in the Inspector is replaced by the nearest one found on this
        // object or its parents.
        planCtrl = GetComponentInParent<PlanSomethingCtrl>();
        backBtn.onClick.AddListener(ReturnBtnClicked);
    }

    public void ClickChoose(int index) 
    {
        // Each click flips the flag and shows or hides the check image to match it.
        if (isCheckedList[index] == false) 
        { 
            isCheckedList[index] = true;
            checkImageList[index].SetActive(true);
            }
        else 
        {
            isCheckedList[index] = false;
            checkImageList[index].SetActive(false);
        }
    }
    public void ReturnBtnClicked() 
    { 
        planCtrl.ReturnHomeClicked();
    }
}
