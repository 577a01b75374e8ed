/*
 * Marks a pickup in the level. On Start it adds its zero-based index to one of the parent
 * ItemGroup's random pools, chosen by popupType. When the Player enters its 2D trigger, it sends
 * level-stage analytics, asks UIManager to show a popup picked from that group, and then
 * deactivates unless isAlwaysShow is set. The index field is one-based; every group lookup
 * subtracts one.
 */
using UnityEngine;

public class ItemController : MonoBehaviour {
    [Header("索引值")]
    public int index = 0;

    [Header("UI弹出方式")]
    public PopupType popupType;

    [Header("是否一直显示")]
    public bool isAlwaysShow = false;


    private ItemGroup itemGroup = null;

    void Start () {
        itemGroup = GetComponentInParent<ItemGroup>();

        Init();
	}

    void Init() {
        if (null != itemGroup) {
            if (PopupType.Random == popupType) {
                // Assign items register nothing, because they look their popup up directly by
                // index when triggered.
                itemGroup.CalculateRandomUI(index - 1);
            } else if (PopupType.RandomNoRepeat == popupType) {
                itemGroup.CalculateNoRepeatRandomUI(index - 1);
            }
            
        } else {
            Debug.LogError("Can not find component ItemGroup.");
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        // Errors from ItemGroup, such as an empty pool or an index out of range, are logged here
        // instead of escaping the physics callback.
        try {
            if ("Player" == other.gameObject.tag) {
                if (null == itemGroup) {
                    return;
                }

                if (null != SingletonForMono<GameScene>.Instance) {
                    SolvoRioManager.AddLevelStageEvent(index, SingletonForMono<GameScene>.Instance.sceneID);
                    UMengSDKManager.AddLevelStartEvent(index, SingletonForMono<GameScene>.Instance.sceneID);
                }

                switch (popupType) {
                    case PopupType.Assign:
                        UIManager.instance.ShowUI(itemGroup.GetPopupUI(index - 1));
                        break;
                    case PopupType.Random:
                        UIManager.instance.ShowUI(itemGroup.GetRandomUI());
                        break;
                    case PopupType.RandomNoRepeat:
                        UIManager.instance.ShowUI(itemGroup.GetNoRepeatRandomUI());
                        break;
                    default:
                        break;
                }
                // Deactivating the object stops its trigger, so an item without isAlwaysShow fires
                // once.
                gameObject.SetActive(isAlwaysShow);
            }            
        } catch(System.Exception e) {
            Debug.LogError(e.ToString());
        }
    }
}
