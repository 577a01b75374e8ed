/*
 * Builds each horizontal scene and relays player and menu calls, with the first instance held in a
 * static slot. ChangeScene replaces the parallax layers, sky, content-position object and player
 * with prefabs loaded from Resources by scene ID. It then reinitialises the menu with a chapter
 * count read from the content-position object's ItemGroup. NotifyShowUI and NotifyCloseUI set and
 * clear PLAYER_STOP in gameState; when closing leaves the state at PLAYER_RUN, the player walks
 * again and the menu countdown advances one chapter. The heart methods pass straight through to
 * the menu.
 */
using UnityEngine;

public class HorizontalSceneManager : MonoBehaviour {

	/// <summary>
	/// The first instance to run Awake claims this slot; any later instance leaves it unchanged.
	/// </summary>
	public static HorizontalSceneManager instance;

	/// <summary>
	/// 游戏状态
	/// </summary>
	public GAME_STATE gameState = GAME_STATE.PLAYER_RUN;

	/// <summary>
	/// Set by ChangeScene from the loaded player prefab.
	/// </summary>
	public PlayerController ctrlPlayer;
	public GameObject mainCamera;

	public Scroller horizontal;

	/// <summary>
	/// 左上角的菜单
	/// </summary>
	public HorizontalMenu menu;

	/// <summary>
	/// 当前是第几个场景
	/// </summary>
	[HideInInspector] public int curSceneID;

	/// <summary>
	/// 最远景
	/// </summary>
	private GameObject goFarthest;
	/// <summary>
	/// 后景
	/// </summary>
	private GameObject goFar;
	/// <summary>
	/// 中景
	/// </summary>
	private GameObject goMiddle;
	/// <summary>
	/// 前景
	/// </summary>
	private GameObject goNear;
	/// <summary>
	/// 最近景
	/// </summary>
	private GameObject goNearest;
	/// <summary>
	/// 机位
	/// </summary>
	private GameObject goContentPosition;
	/// <summary>
	/// 角色
	/// </summary>
	private GameObject goPlayer;
	/// <summary>
	/// 天空
	/// </summary>
	private GameObject goSky;

	public GameObject sakura;

	void Awake() {
		if ( null == instance ) {
			instance = this;
		}
	}

	/// <summary>
	/// 切换场景
	/// </summary>
	public void ChangeScene( int sceneID ) {
		curSceneID = sceneID;


		if ( null != horizontal ) {
			// Each layer is rebuilt from prefabs named by layer and scene ID; a missing prefab
			// leaves that layer empty, and the old object stays referenced after Destroy (all but
			// the camera point, which the menu reads below).
			horizontal.ResetPosition();
			if ( null != goFarthest ) {
				Destroy( goFarthest );
			}
			if ( null != goFar ) {
				Destroy( goFar );
			}
			if ( null != goMiddle ) {
				Destroy( goMiddle );
			}
			if ( null != goNear ) {
				Destroy( goNear );
			}
			if ( null != goNearest ) {
				Destroy( goNearest );
			}
			if ( null != goContentPosition ) {
				Destroy( goContentPosition );
				goContentPosition = null;
			}
			if ( null != goSky ) {
				Destroy( goSky );
			}

			// Each path is the layer name plus the scene ID; for example, scene 2 loads
			// Background/bgFarthest2.
			GameObject goBgFarthest = Resources.Load( "Background/bgFarthest" + curSceneID.ToString() ) as GameObject;
			if ( null != goBgFarthest ) {
				goFarthest = GameObject.Instantiate( goBgFarthest );
				goFarthest.transform.SetParent( horizontal.farthest );
			}

			GameObject goBgFar = Resources.Load( "Background/bgFar" + curSceneID.ToString() ) as GameObject;
			if ( null != goBgFar ) {
				goFar = GameObject.Instantiate ( goBgFar );
				goFar.transform.SetParent( horizontal.far );
			}

			GameObject goBgMiddle = Resources.Load( "Background/bgMiddle" + curSceneID.ToString() ) as GameObject;
			if ( null != goBgMiddle ) {
				goMiddle = GameObject.Instantiate ( goBgMiddle );
				goMiddle.transform.SetParent( horizontal.middle );
			}

			GameObject goBgNear = Resources.Load( "Background/bgNear" + curSceneID.ToString() ) as GameObject;
			if ( null != goBgNear ) {
				goNear = GameObject.Instantiate ( goBgNear );
				goNear.transform.SetParent( horizontal.near );
			}

			GameObject goBgNearest = Resources.Load( "Background/bgNearest" + curSceneID.ToString() ) as GameObject;
			if ( null != goBgNearest ) {
				goNearest = GameObject.Instantiate ( goBgNearest );
				goNearest.transform.SetParent( horizontal.nearest );
			}

			GameObject goBgSky = Resources.Load( "Background/sky" + curSceneID.ToString() ) as GameObject;
			if ( null != goBgSky ) {
				goSky = GameObject.Instantiate ( goBgSky );
				// The sky is parented to the camera rather than to a scroller layer, so it moves
				// with the camera instead of scrolling.
				goSky.transform.SetParent( mainCamera.transform );
			}
			
			GameObject goCP = Resources.Load("ContentPosition/contentPostion" + curSceneID.ToString()) as GameObject;
			if ( null != goCP ) {
				goContentPosition = GameObject.Instantiate ( goCP );
				// Keeps the prefab's world placement while parenting it under the middle layer.
				goContentPosition.transform.SetParent( horizontal.middle, true );
			}
		}

		// 加载角色
		if ( null != goPlayer ) {
			Destroy( goPlayer );
		}
		// The player is reloaded even when horizontal is null.
		GameObject goP = Resources.Load("Player/player" + curSceneID.ToString()) as GameObject;
		if ( null != goP ) {
			goPlayer = GameObject.Instantiate ( goP );
			ctrlPlayer = goPlayer.GetComponent<PlayerController>();
		}

		// 刷新菜单
		if ( null != menu ) {
			// The chapter count is the ItemGroup's groupUI count minus one, so the
			// content-position prefab must have loaded above; five entries give 4 chapters, or 144
			// days at 36 per chapter.
			menu.OnInit( curSceneID, goContentPosition.GetComponent<ItemGroup>().groupUI.Count - 1, 0 < curSceneID ? true : false );
		}

		sakura.SetActive(0 < curSceneID ? true : false);
	}

	public void NotifyShowUI(bool isWalk = false, bool isMoving = false) {
        // Sets PLAYER_STOP unless movement is still under way, and applies isWalk to the player.
        if (!isMoving) {
            gameState |= GAME_STATE.PLAYER_STOP;
        }
        if (null != ctrlPlayer) {
            ctrlPlayer.EnableWalk(isWalk);
        }
	}

	public void NotifyCloseUI(bool isMoving = false) {
		// 检查界面状态
		// 如果全部界面都关闭了，并且移动完成了
		// 那么就触发其他状态
		if ( !isMoving ) {
			gameState &= ~GAME_STATE.PLAYER_STOP;
		}
		// Only an exact PLAYER_RUN resumes walking and moves the countdown target down one
		// chapter.
		if ( GAME_STATE.PLAYER_RUN == gameState ) {
			// 角色可以进行移动
			if (null != ctrlPlayer) {
	            ctrlPlayer.EnableWalk(true);
	        }

			// 可以开始计数了
			if ( null != menu ) {
				menu.NotifyCalculate(true);
			}
		}
	}


	/// <summary>
	/// 设置一号角色单独状态
	/// </summary>
	public void SetPlayerSingleState(bool isSingle) {
		if ( null != ctrlPlayer ) {
			ctrlPlayer.SetSingleStatus(isSingle);
		}
	}

	/// <summary>
	/// 刷新菜单红心状态
	/// </summary>
	public void RefreshMenuHeart(bool isAddShow) {
		// true adds a heart and false removes one; nothing happens when no menu is set.
		if ( null != menu ) {
			if ( isAddShow ) {
				menu.ShowRedHeart();
			} else {
				menu.HideRedHeart();
			}
		}
	}

	/// <summary>
	/// 检查菜单红心数量
	/// </summary>
	public bool CheckRedHeartNumber() {
		if (null != menu) {
			return menu.CheckRedHeartNumber();
		}
		// No menu counts as having no hearts left.
		return false;
	}
}
