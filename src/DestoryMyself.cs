using UnityEngine;

public class DestoryMyself : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    
	}
	
	/// <summary>
	/// Removes the whole GameObject, not just this component, at the end of the frame.
	/// </summary>
	public void DestroyMyself()
    {
        Destroy(this.gameObject);
    }
}
