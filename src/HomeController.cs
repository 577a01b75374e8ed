/*
 * Drives the home menu from the saved "unlockchapter" value in PlayerPrefs. That value decides
 * whether Start or Continue is shown, which chapters are unlocked, and whether Recall appears.
 * Each ChapterItem wraps one chapter button and passes its id to OnClickChapter only when
 * unlocked. Start and Continue share OnClickStart, which loads the chapter after the saved one, or
 * the "anim" scene when nothing is saved. Recall and Return swap the login and chapter panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class HomeController : MonoBehaviour
{
	/// <summary>
	/// The root must have children named "unlock", "lock" and "Title", plus a Button. If any is
	/// missing, the constructor throws on the null lookup.
	/// </summary>
	public class ChapterItem
	{
		public int id;
		public Transform root;
		public System.Action<int> onCallback;

		private bool isUnlock;

		public ChapterItem( int nID, Transform tranRoot, bool unlock, System.Action<int> callback )
		{
			this.id = nID;
			this.root = tranRoot;
			this.isUnlock = unlock;
			
			Transform unLockTran = this.root.Find( "unlock" );
			Transform lockTran = this.root.Find( "lock" );
			Transform titleTran = this.root.Find( "Title" );

			unLockTran.gameObject.SetActive( unlock );
			lockTran.gameObject.SetActive( !unlock );

			titleTran.gameObject.SetActive( unlock );

			this.root.GetComponent<Button>().onClick.AddListener( this.OnClick );
			this.onCallback = callback;
		}

		void OnClick()
		{
			// A locked item still receives clicks but does nothing with them.
			if ( this.onCallback != null && this.isUnlock )
			{
				this.onCallback(this.id);
			}
		}
	}

	public int chapterNumber = 5;

	public Transform tranLogin;

	public Transform tranChapter;

	public Button btnStart;
    public Button btnContinue;
	public Button btnRecall;

	public Button btnReturn;

	private DOTweenAnimation continueAnim;

	private List<ChapterItem> lstChapter;

    private ScrollRect srChapter;

	private void Awake()
	{
		GameInitManager.Init();
	}

	void Start()
	{
		UIPanelBase.ResetTotalShowCount ();

        AudioManager.Instance.PlayBackgroundSound(AudioBackgroundConfig.menu);

		// -1 means no chapter is unlocked. With no saved key, every item is locked and Recall
		// stays hidden.
		int unlockID = -1;
		if (PlayerPrefs.HasKey ("unlockchapter")) 
		{
			unlockID = PlayerPrefs.GetInt ("unlockchapter");
			this.btnStart.gameObject.SetActive (false);
			this.btnContinue.gameObject.SetActive (true);
		} 
		else 
		{
			this.btnStart.gameObject.SetActive (true);
			this.btnContinue.gameObject.SetActive (false);
		}
        srChapter = this.tranChapter.Find("ScrollView").GetComponent<ScrollRect>();
        // A value of 1 scrolls the chapter list to its right end.
        srChapter.horizontalNormalizedPosition = 1;

        lstChapter = new List<ChapterItem> ();
		// The loop is inclusive, so chapterNumber 5 builds six items from children named "0" to
		// "5". Item i is unlocked when i <= unlockID, so a saved value of 2 unlocks items 0, 1 and
		// 2.
		for (int i = 0; i <= chapterNumber; i++) 
		{
			Transform itemTran = this.tranChapter.Find ("ScrollView/Viewport/Content/" + i.ToString ());
			ChapterItem item = new ChapterItem (i, itemTran, i <= unlockID, OnClickChapter);

			lstChapter.Add (item);
		}

		this.continueAnim = this.btnContinue.GetComponent<DOTweenAnimation>();
		// Continue animates and accepts clicks only while the saved chapter is below
		// chapterNumber. Once chapter 5 is saved, the button becomes inert.
		if (unlockID < chapterNumber ) 
		{
			this.continueAnim.DOPlay();
		}
		this.btnContinue.interactable = (unlockID < chapterNumber );

		this.btnStart.onClick.AddListener (OnClickStart);
        this.btnContinue.onClick.AddListener(OnClickStart);
        this.btnRecall.onClick.AddListener (OnClickRecall);
		this.btnReturn.onClick.AddListener (OnClickReturn);
		this.btnRecall.gameObject.SetActive (0 <= unlockID);
	}

	void OnClickStart( )
	{
        AudioManager.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);

		if ( PlayerPrefs.HasKey( "unlockchapter" ) )
		{
			int unlockID = PlayerPrefs.GetInt( "unlockchapter"); 
			// Loads the chapter after the saved one, so a saved value of 2 loads scene 3.
			GameScene.Instance.ChangeScene( unlockID + 1 );
		}
		else
		{
			GameScene.Instance.ChangeNormalScene ("anim");
		}
	}

	void OnClickRecall( )
	{
        AudioManager.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);

		if (null != this.tranLogin) 
		{
			this.tranLogin.gameObject.SetActive (false);
		}
		if (null != this.tranChapter) 
		{
			this.tranChapter.gameObject.SetActive (true);
		}
	}

	void OnClickReturn( )
	{
        AudioManager.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);

		if (null != this.tranLogin) 
		{
			this.tranLogin.gameObject.SetActive (true);
		}
		if (null != this.tranChapter) 
		{
			this.tranChapter.gameObject.SetActive (false);
		}
	}

	void OnClickChapter( int id )
	{
        AudioManager.Instance.PlayUISound(AudioConfig.buttonDefault, 0.5f);

		// Ids 0, 2 and 3 open horizontal scenes by id, and the other listed ids open named scenes.
		// Id 7 and any unlisted id do nothing.
		switch ( id )
		{
			case 1:GameScene.Instance.ChangeNormalScene("cardGame"); break;
			case 0:
			case 2:
			case 3:GameScene.Instance.ChangeHorizontalScene (id); break;
			case 4:GameScene.Instance.ChangeNormalScene ("house"); break;
			case 5:GameScene.Instance.ChangeNormalScene ("level5"); break;
			case 6: GameScene.Instance.ChangeNormalScene ("travel"); break;
			case 8: GameScene.Instance.ChangeNormalScene ("level8"); break;
            default:
                break;
		}
	}

	void Dispose()
	{
		if ( null != this.lstChapter )
		{
			this.lstChapter.Clear();
			this.lstChapter = null;
		}
	}
}
