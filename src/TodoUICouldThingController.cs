/*
 * Shows one candidate entry's name and remaining time in two UI text fields.
 */
using UnityEngine;
using UnityEngine.UI;
public class TodoUICouldThingController : MonoBehaviour
{
    public Text nameText;
    public Text lastTime;

    public void Init(string _name,string last)
    {
        nameText.text = _name.ToString();
        lastTime.text = last.ToString();
    }
}
