/*
 * Moves a dropped pickup through two timed arcs. InitData picks a landing point with GetDropPos
 * and sets isDrop, and LateUpdate carries the object on a parabola there over DROP_TIME before
 * setting isStart. Update then spins it and calls BeginToFly when fDuration runs out or the local
 * player comes within FLY_TO_PLAYER_RADIUS. LateUpdate then flies it on a second arc to the
 * player, grants money for a negative id or an item otherwise, and destroys the object. InitData
 * relies on trans, which Awake sets.
 */
using Protocol;
using UnityEngine;

public class DropState : MonoBehaviour {
    private Vector3 endPos;
    private Vector3 startPos;
    private float startTime;
    /// <summary>
    /// 多少秒后自动飞向人物
    /// </summary>
    private float fDuration = 5f;
    private const float FLY_TO_PLAYER_TIME = 1f;
    private const float DROP_RANGE = 2f;
    private const float DROP_TIME = 0.5f;
    private const float DROP_HEIGHT = 1.5f;
    /// <summary>
    /// 拾取半径
    /// </summary>
    private const float PICK_UP_RADIUS = 1f;
    /// <summary>
    /// 自动飞向人物的半径
    /// </summary>
    private const float FLY_TO_PLAYER_RADIUS = 3f;
    private long lGoodsId;
    private Transform trans;
    /// <summary>
    /// 是否启动 不启动的时候不接受玩家碰撞 不允许人物捡取
    /// </summary>
    private bool isStart;
    private bool isDrop;
    private bool isFlyToPlayer;
    private Quaternion quaternion;
    private float per;
    private Transform localPlayer;
    private int iFrame;
    private GameObject fly;

    #region load
    void Awake() {
        trans = transform;
        quaternion = trans.rotation;
        gameObject.layer = Config.LAYER_DROP;
        // Each existing collider is switched off, so only the pickup trigger below reacts.
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
        if (colliders != null && colliders.Length > 0) {
            foreach (Collider collider in colliders) {
                collider.enabled = false;
            }
        }
        //加入碰撞
        SphereCollider sphereCollider = GetComponent<SphereCollider>();
        if (!sphereCollider) {
            sphereCollider = gameObject.AddComponent<SphereCollider>();
            // The radius is set only on a newly added collider; an existing one keeps its own
            // radius.
            sphereCollider.radius = PICK_UP_RADIUS;
        }
        sphereCollider.enabled = true;
        sphereCollider.isTrigger = true;
    }

    void Update() {
        if (!isStart) return;
        // Spins two degrees per second around the vertical axis.
        trans.Rotate(Vector3.up, Time.deltaTime * 2);
        fDuration -= Time.deltaTime;
        if (fDuration <= 0) {
            BeginToFly();
        }
        iFrame++;
        // iFrame counts only after landing, so proximity checks begin five frames into that phase.
        if (iFrame > 5 && localPlayer != null) {
            float distance = Vector3.Distance(localPlayer.position, trans.position);
            if (distance < FLY_TO_PLAYER_RADIUS && !isFlyToPlayer) {
                BeginToFly();
            }
        }
    }

    void LateUpdate() {
        if (isDrop) {
            per = (Time.time - startTime) / DROP_TIME;
            if (per <= 1) {
                //抛物线
                float h = (-4 * per * per + 4 * per) * DROP_HEIGHT;
                Vector3 direction = startPos + (endPos - startPos) * per;
                direction.y += h;
                // Only positive ids move during the drop; money (negative id) and id 0 stay at the
                // spawn point, though the phase still ends on time.
                if (lGoodsId > 0)
                    trans.position = direction;
            } else {
                isDrop = false;
                // Restores the spawn rotation before the spinning starts.
                trans.rotation = quaternion;
                isStart = true;
            }
        }
        if (isFlyToPlayer) {
            // The flight reuses DROP_TIME and the same arc height, running from the position at
            // BeginToFly to endPos.
            per = (Time.time - startTime) / DROP_TIME;
            if (per <= 1) {
                //抛物线
                float h = (-4 * per * per + 4 * per) * DROP_HEIGHT;
                Vector3 direction = startPos + (endPos - startPos) * per;
                direction.y += h;
                trans.position = direction;
            } else {
                isFlyToPlayer = false;
                if (lGoodsId < 0) {  //money
                    // The money amount is the absolute id, so -50 grants 50.
                    Control.playerManager.ModifyMoney((int)Mathf.Abs(lGoodsId), true, true, "金币:打怪掉落", 1);
                } else {
                    PropsManager.CreateProps((int)(lGoodsId), 1, 0, false);
                }

                Destroy(gameObject);
            }
        }
    }

    private void BeginToFly() {
        // Stops the arc from restarting, since Update can call this on several frames.
        if (isFlyToPlayer) return;
        if (fly != null) {
            // Each descendant except the root is hidden, fly included, and then fly alone is shown
            // again.
            Transform[] allTrans = gameObject.GetComponentsInChildren<Transform>();
            foreach (Transform tf in allTrans) {
                if (tf == trans) {
                    continue;
                }
                tf.gameObject.SetActive(false);
            }
            fly.SetActive(true);
        }
        startTime = Time.time;
        startPos = trans.position;
        //以人物为目标
        endPos = localPlayer.position + Vector3.up;
        isFlyToPlayer = true;
    }

    public void InitData(DropData data, UnityEngine.Object effect) {
        startPos = trans.position;
        lGoodsId = data.lDropId;
        //随机生成一个落点 落在碰撞层上 如果不是 修正
        endPos = GetDropPos();
        startTime = Time.time;
        //add effect
        if (effect) {
            GameObject drop_effect = (GameObject)Instantiate(effect);
            if (effect) {
                drop_effect.transform.parent = transform;
                drop_effect.transform.localPosition = Vector3.zero;
            }
        }

        isDrop = true;
        localPlayer = PlayerManager.CurrControlPlayerTrans;

        fly = Utils.GetChildrenGameObject(gameObject, "xishou");
        if (fly != null) {
            fly.SetActive(false);
        }
    }

    private Vector3 GetDropPos() {
        // Each axis offset lies in [-2, 2]; direction is that offset normalised and is used to
        // step back toward the spawn.
        float x = UnityEngine.Random.Range(-1f, 1f) * DROP_RANGE;
        float z = UnityEngine.Random.Range(-1f, 1f) * DROP_RANGE;
        Vector3 direction = new Vector3(x, 0f, z);
        direction.Normalize();
        Vector3 pos = new Vector3(startPos.x + x, SceneManager.sceneData.fAbsoHeight, startPos.z + z);
        int iTimes = 0;
        bool isSuccess = false;
        while (iTimes < 4) {
            RaycastHit hit;
            // Casts down from the scene's absolute height against layer mask 1, which is layer 0
            // only.
            if (Physics.Raycast(pos, -Vector3.up, out hit, Mathf.Infinity, 1)) {
                // A hit counts only within DROP_HEIGHT of the spawn height; otherwise the point
                // moves 0.5 toward the spawn, for four tries in all. For offset (2, 0, 0) the
                // tries are at offsets 2, 1.5, 1.0 and 0.5.
                if (Mathf.Abs(hit.point.y - startPos.y) < DROP_HEIGHT) {
                    pos.y = hit.point.y;
                    isSuccess = true;
                    break;
                } else {
                    pos = pos - direction * 0.5f;
                    iTimes++;
                }
            } else {
                pos = pos - direction * 0.5f;
                iTimes++;
            }
        }
        // After four failed tries the item lands where it spawned.
        if (!isSuccess) {
            pos = startPos;
        }
        return pos;
    }
    #endregion
}
