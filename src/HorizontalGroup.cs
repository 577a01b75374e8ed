/*
 * Holds Inspector references to two PlayerControllers and a Scroller, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;
public class HorizontalGroup : MonoBehaviour
{
    public PlayerController player;
    public PlayerController otherPlayer;
    public Scroller horizontal;
}
