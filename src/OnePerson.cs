/*
 * Component holding a nickname and avatar sprite for one person.
 */
using UnityEngine;

public class OnePerson : MonoBehaviour {

    public string nickleName;
    public Sprite avtar;

}
