/*
 * Spawns candy balls under this object at a fixed interval while isShoot is true. Each ball gets a
 * random colour, pink or purple, and its sprite and ColorCategory are set to match. On enable it
 * clears the previously spawned balls and sets the interval from the parent controller's month.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallFather : MonoBehaviour {

    public GameObject ball;
    public float timeInterval = 1.0f;
    public float timer = 0.0f;
    public bool isShoot = false;

    YearOnePetingGameController grandFather;

    public Sprite purpleCandy;
    public Sprite pinkCandy;

	// Use this for initialization
	void Awake () {
        grandFather = GetComponentInParent<YearOnePetingGameController>();
    }
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (!isShoot)
            return;

        timer += Time.deltaTime;

        // The timer resets to zero on each shot. With timeInterval 0.7, a ball appears about every
        // 0.7 s of frames in which isShoot is true.
        if (timer >= timeInterval)
        {
            timer = 0f;

            FireABall();
        }
	}
    void OnEnable()
    {
        // Child 0 is kept and every later child is destroyed. Destroy only takes effect at the end
        // of the frame, so childCount stays fixed while the loop runs.
        if(this.transform.childCount > 1)
        {
            for (int i = 1; i < transform.childCount; i++)
            {
                GameObject.Destroy(transform.GetChild(i).gameObject);
            }
        }

        // Awake sets grandFather before OnEnable runs. Months outside 7–11 keep whatever interval
        // was set before.
        switch (grandFather.month)
        {
            case 7:
                timeInterval = 1.3f;
                break;
            case 8:
                timeInterval = 1f;
                break;
            case 9:
            case 10:
            case 11:
                timeInterval = 0.7f;
                break;
            default:
                break;
        }
    }

    void FireABall()
    {
        int whichColor;
        GameObject candy;
        // The int overload excludes the upper bound, so whichColor is 0 (pink) or 1 (purple).
        whichColor = Random.Range(0, 2);
        candy = Instantiate(ball);
        // Passing false keeps the prefab's local layout under this parent instead of its world
        // position.
        candy.transform.SetParent(this.transform,false);
        if(whichColor == 0)
        {
            candy.GetComponent<BallController>().color = ColorCategory.PINK;
            candy.GetComponent<Image>().sprite = pinkCandy;
        }
        else
        {
            candy.GetComponent<BallController>().color = ColorCategory.PURPLE;
            candy.GetComponent<Image>().sprite = purpleCandy;
        }
        candy.SetActive(true);
        candy.GetComponent<DG.Tweening.DOTweenAnimation>().DOPlay();

    }



}
