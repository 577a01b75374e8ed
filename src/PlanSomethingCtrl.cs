/*
 * Switches a planning screen between a home page and two sub-pages: travel plans and created
 * plans. Each count property reads and writes its number through the matching label's text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlanSomethingCtrl : MonoBehaviour
{
    public GameObject homePageGo;
    public GameObject travelPlanGo;
    public GameObject createPlanGo;


    public Button travelBtn;
    public Button createBtn;

    public Text travelNumText;
    public Text createNumText;

    public int TravelNum
    {
        // The value is parsed from the label each time, so the label must hold a plain integer or
        // int.Parse throws a FormatException.
        get { return int.Parse(travelNumText.text.ToString()); }
        set
        {
            travelNumText.text = value.ToString();
        }
    }
    public int CreateNum
    {
        get { return int.Parse(createNumText.text.ToString()); }
        set
        {
            createNumText.text = value.ToString();
        }
    }
    void Start()
    {
        // Resetting to the home page before the listeners are added means only the home page is
        // active when the scene opens.
        ReturnHomeClicked();
        travelBtn.onClick.AddListener(TravelBtnClicked);
        createBtn.onClick.AddListener(CreateBtnClicked);
    }
    public void TravelBtnClicked()
    {
        homePageGo.SetActive(false);
        travelPlanGo.SetActive(true);
    }

    public void CreateBtnClicked()
    {
        homePageGo.SetActive(false);
        createPlanGo.SetActive(true);
    }
    /// <summary>
    /// Both sub-pages are hidden, so returning from either one leaves the home page alone on
    /// screen.
    /// </summary>
    public void ReturnHomeClicked()
    {
        homePageGo.SetActive(true);
        travelPlanGo.SetActive(false);
        createPlanGo.SetActive(false);
    }
    
}
