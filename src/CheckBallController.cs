/*
 * Trigger zone for the year-one training: a catch area records in the parent's colorDic which ball
 * color is inside and remembers that ball, while a checker destroys any ball that enters and
 * reports a hit to the parent.
 */
using UnityEngine;

public enum CheckCategory
{
    CHECKER = 0,
    CATCH_AREA,
}

public class CheckBallController : MonoBehaviour {



    public YearOneTrainController father;
    public CheckCategory checkCategory;
    public GameObject currentBall;

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    void OnTriggerEnter2D(Collider2D collider)
    {

        // Colliders entering a catch area must carry a BallController; any color other than PINK
        // counts as PURPLE.
        if (checkCategory == CheckCategory.CATCH_AREA)
        {
            if (collider.gameObject.GetComponent<BallController>().color == ColorCategory.PINK)
            {
                father.colorDic[ColorCategory.PINK] = true;
            }
            else
            {
                father.colorDic[ColorCategory.PURPLE] = true;
            }

            currentBall = collider.gameObject;
        }

        if (checkCategory == CheckCategory.CHECKER)
        {
            collider.gameObject.SetActive(false);
            Destroy(collider.gameObject);
            father.Hitted();
        }

        
    }

    void OnTriggerExit2D(Collider2D collider)
    {

        // Leaving clears that color's flag and currentBall even if another ball is still inside.
        if (checkCategory == CheckCategory.CATCH_AREA)
        {
            if (collider.gameObject.GetComponent<BallController>().color == ColorCategory.PINK)
            {
                father.colorDic[ColorCategory.PINK] = false;
            }
            else
            {
                father.colorDic[ColorCategory.PURPLE] = false;
            }

            currentBall = null;
        }
        
    }

}
