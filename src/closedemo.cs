/*
 * Quits the running player when CloseDemo is called; Application.Quit has no effect inside the
 * editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class closedemo : MonoBehaviour
{

    public void CloseDemo() 
    {
        Application.Quit();
    }
}
