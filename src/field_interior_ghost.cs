/*
 * Pooled ghosts carry a character from one point to another. Create reuses a cached ghost whose
 * isUseGhost is false, or instantiates the prefab and adds it to cacheObj; setUp then places it
 * and triggers the show animation. catchChara fires OnCatchChara, shows the character sprite and,
 * half a second later, registers either the inward or the outward flight as moveUpdate on
 * gameManager's shared update. The inward flight ends within 0.15 units of endPos by firing
 * OnPutChara and hiding. goToOutSide retargets 30 units left, and that flight ends when a periodic
 * check finds the ghost off screen and frees it. stopTime detaches and reattaches moveUpdate
 * around time stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class field_interior_ghost : MonoBehaviour {
    public event System.Action OnEndMove = () => { };
    public event System.Action OnCatchChara = () => { };
	public event System.Action OnPutChara = () => { };

    [SerializeField]
    private SpriteRenderer render;
    [SerializeField]
    private SpriteRenderer charaRender;
    [SerializeField]
    private Transform tfm;
    [SerializeField]
    private Animator anim;

    /// <summary>
    /// Static pool shared by every ghost. Entries are never removed from it; a ghost becomes free
    /// again when the off-screen exit or destroyMe clears isUseGhost.
    /// </summary>
    public static List<field_interior_ghost> cacheObj = new List<field_interior_ghost>();
	bool isUseGhost = false;
	bool isGoToItemAnimation = false;
	bool isStopTime = false;
	// The flight update catchChara chose; null before a catch and after arrival or exit.
	UnityEngine.Events.UnityAction moveUpdate;

	/// <summary>
	/// The bounce step is applied once per frame and is not scaled by Time.deltaTime.
	/// </summary>
	float ADD_ONCE = 0.03f; //　１の増加量
	readonly int ANIM_SHOW = Animator.StringToHash("showGhost");
    readonly int ANIM_HIDE = Animator.StringToHash("hideGhost");
    readonly int ANIM_IDLE = Animator.StringToHash("idleGorst");

    public static field_interior_ghost Create(int charaID, Vector2 startPos, Vector2 endPos){
		//cacheObjを探索
		if (cacheObj.Count > 0) {
			//捜索
			int index = cacheObj.FindIndex (x => x.isUseGhost == false);
			//見つかっていれば処理
			if (index > -1) {
				//使われていないものを再利用する
				cacheObj [index].setUp (charaID, startPos, endPos);
				return cacheObj [index];
			}
		}
		GameObject res = Resources.Load<GameObject>(string.Format("{0}/prefab/ghost", dataManager.resoucePath [(int)contentsType.ghost]));
		GameObject obj = Instantiate (res);
		field_interior_ghost ghost = obj.GetComponent<field_interior_ghost> ();
		ghost.setUp (charaID, startPos, endPos);
		cacheObj.Add (ghost);
		return ghost;
	}
    Vector2 startPos;
    Vector2 endPos;
    int charaID;

    //　生成される時の処理
	private void setUp(int charaID, Vector2 startPos, Vector2 endPos){
		isUseGhost = true;
		isGoToItemAnimation = true;
		this.charaID = charaID;
		this.startPos = startPos;
		this.endPos = endPos;
		//　ちょっと調整
		this.startPos.y -= 0.1f;
		this.endPos.y -= 0.3f;

        //移動量を設定
        downMax = Vector2.Distance(this.startPos, this.endPos) * 0.3f;
        upperMax = downMax;

        //位置調整
        tfm.position = this.startPos;

		//見えるように
		gameObject.SetActive(true);
		startMove ();
	}

	//　Start時に実施
	void Start() {
		//timeStop
		gameManager.instance.stopTimeEvent.AddListener (stopTime);
	}

	//　アニメーション停止処理
	void stopTime(bool isStop) {
		// Recorded even for an idle ghost, so that catchChara's delayed callback knows not to
		// register while time is stopped.
		isStopTime = isStop;
		//ゴースト無効だから何もしない
		if (!isUseGhost) {
			return;
		}

		//それぞれアニメーションに登録
		if (isStop) {
			gameManager.instance.myUpdate.RemoveListener (myUpdateForGotoItem);
			gameManager.instance.myUpdate.RemoveListener (myUpdateForGotoOutSide);
		} else if (moveUpdate != null) {
			// Removed first so a second resume does not add it twice.
			gameManager.instance.myUpdate.RemoveListener (moveUpdate);
			gameManager.instance.myUpdate.AddListener (moveUpdate);
		}
	}

    //　ここから先////////////////////////////
    //　ベンチのアニメーションはこの位置からです
    ///////////////////////////////////////////

    float upperMax; //　移動量
    float downMax; //　移動量

    //　スタートアニメーション
    void startMove(){
		//　見えるように
		anim.SetTrigger(ANIM_SHOW);
	}

	// お家に帰るアニメーション////////////////////////////
	public void goToOutSide(){
		//　登録
		startPos = endPos;
		// For an endPos of (1,2), the ghost leaves from (1,2) toward (-29,2) with a 20% bounce, so
		// the budget is 6 each way.
		endPos = endPos + new Vector2 (-30, 0);
        //移動量を設定
        downMax = Vector2.Distance(startPos, endPos) * 0.2f;
        upperMax = downMax;
		// Cleared so that the next catchChara chooses the outward update and starts the off-screen
		// check.
		isGoToItemAnimation = false;
        //　見えるように
        spriteActive(true);
		anim.SetTrigger(ANIM_SHOW);
	}

	//　入室アニメーション処理
	void myUpdateForGotoItem(){
		//対象のオブジェクトに向かって動く角度
		float angle = Mathf.Atan2( endPos.y - transform.position.y, endPos.x - transform.position.x ); 

        Vector3 pos = tfm.position;
        //アイテム移動
		pos.x += fieldSean.instance.GostMoveSpeed * Time.deltaTime * Mathf.Cos (angle);
		pos.y += fieldSean.instance.GostMoveSpeed * Time.deltaTime * Mathf.Sin (angle);
		//バウンドの場合ここで変化させる
		if (downMax > 0) {
			// The ghost rises until upperMax is spent and then falls until downMax is spent; after
			// that the flight runs in a straight line.
			if (upperMax > 0) {
				pos.y += ADD_ONCE;
				upperMax -= ADD_ONCE;
			} else if (0 < downMax) {
				pos.y -= ADD_ONCE;
				downMax -= ADD_ONCE;
			}
		}
        tfm.position = pos;
		//目的地までの距離
		float dis = Vector2.Distance (tfm.position, endPos);
		//ある程度それらが接近したら終了
		if (dis < 0.15f) {
			// Unregistering and clearing moveUpdate keeps stopTime from reattaching the flight
			// after arrival.
			gameManager.instance.myUpdate.RemoveListener (myUpdateForGotoItem);
			moveUpdate = null;
            //到着した後に行うイベント
			if (OnPutChara != null) {
				OnPutChara ();
			}
			// Set to null after invoking, so the handlers run once; later subscriptions with +=
			// start again from null.
			OnPutChara = null;
			//　見えなくするためにスプライトを削除
			charaRender.sprite = null;
            // 隠す
            anim.SetTrigger(ANIM_HIDE);
		}
	}

	void myUpdateForGotoOutSide(){
        //対象のオブジェクトに向かって動く角度
        float angle = Mathf.Atan2( endPos.y - transform.position.y, endPos.x - transform.position.x );

        Vector3 pos = tfm.position;
        //　移動
        pos.x += fieldSean.instance.GostMoveSpeed * Time.deltaTime * Mathf.Cos (angle);
		pos.y += fieldSean.instance.GostMoveSpeed * Time.deltaTime * Mathf.Sin (angle);
		//　バウンド
		if (downMax > 0) {
			if (upperMax > 0) {
				pos.y += ADD_ONCE;
				upperMax -= ADD_ONCE;
			} else if (0 < downMax) {
				pos.y -= ADD_ONCE;
				downMax -= ADD_ONCE;
			}
		}
        tfm.position = pos;
    }
    //　帰るときは3秒ごとに判定して画面外にいれば処理を終了する
    IEnumerator _outOfScreenDestroyChara () {
		// 画面外判定用変数
		float margin = 0.25f;
		// A viewport position outside -0.25 to 1.25 on either axis counts as off screen.
		var negativeMargin = 0f - margin;
		var positiveMargin = 1f + margin;
		// 処理がおもそうだから待ち時間を長く
		WaitForSeconds waitTime = new WaitForSeconds (3f);

		while (true) {
			//一定時間経過待ち
			yield return waitTime;

			// 画面内か見る
			Vector3 positionInScreen = Camera.main.WorldToViewportPoint(tfm.position);
			positionInScreen.z = tfm.position.z;

			//画面外だったら終わっとく
			if (positionInScreen.x <= negativeMargin || positionInScreen.x >= positiveMargin
				|| positionInScreen.y <= negativeMargin || positionInScreen.y >= positiveMargin) {
				//終了の処理
				//帰宅終了
				if (OnEndMove != null) {
					OnEndMove ();
				}
				OnEndMove = null;
				//アップデート削除
				gameManager.instance.myUpdate.RemoveListener (myUpdateForGotoOutSide);
				moveUpdate = null;
				//スプライト削除
				charaRender.sprite = null;

				isGoToItemAnimation = false;
				gameObject.SetActive (false);
				// Cleared last, which makes the ghost available to Create again.
				isUseGhost = false;
				yield break;
			}
		}
	}

	//　チャラをキャッチ
	void catchChara(){
	    // キャッチ完了後の行動
		if (OnCatchChara != null) {
			OnCatchChara ();
		}
		OnCatchChara = null;

		//報酬のスプライトをチャラに変える
		string spriteName = dataManager.instance.charaSprite.chara [charaID].walkImgName [0];
		charaRender.sprite = dataManager.instance.loadSprite (contentsType.chara, spriteName);

		//0.5秒後ならアップデータを追加できる
		StartCoroutine (fieldSean.instance.delay (0.5f, () => {
            // The flag is read when the delay ends, not when the catch happens.
            if (isGoToItemAnimation){
            // アイテムゲット時
                moveUpdate = myUpdateForGotoItem;
            }else{
            // ただ逃げていくとき
                moveUpdate = myUpdateForGotoOutSide;
                // Only the outward flight needs the off-screen coroutine; the inward flight ends
                // by distance inside its own update.
                StartCoroutine(_outOfScreenDestroyChara());
            }
            // While time is stopped, stopTime adds it on resume.
            if (!isStopTime) {
                gameManager.instance.myUpdate.AddListener(moveUpdate);
            }
        }));
	}

	/// <summary>
	/// Fires OnEndMove once and hides both renderers; goToOutSide turns them back on.
	/// </summary>
	void endGoItemAnim(){
		//前の終わり処理
		if (OnEndMove != null) {
			OnEndMove ();
		}
		OnEndMove = null;
		// 見えなくする
		spriteActive (false);
	}

	//　もしかしたらこのゴーストはいらないかもしれない、削除するときに状態をもとに戻す処理
    //  もとへ戻すゴーストの場合か、ミニキャラが捕まっていない状態でクリアした場合のみこの処理を行う
    public void destroyMe(){

        // destroyMe resets the ghost so that Create can reuse it.
        isUseGhost = false;
        isGoToItemAnimation = false;

		//前の終わり処理
		charaRender.sprite = null;
		OnEndMove = null;
		OnCatchChara = null;
		OnPutChara = null;

		//update止める
		gameManager.instance.myUpdate.RemoveListener (myUpdateForGotoItem);
		gameManager.instance.myUpdate.RemoveListener (myUpdateForGotoOutSide);
		moveUpdate = null;

		//コルーチンを止めて停止スプライトに変更
		StopAllCoroutines();
		anim.SetTrigger(ANIM_IDLE);
		gameObject.SetActive(false);
    }
    void spriteActive(bool isActive){
        charaRender.gameObject.SetActive(isActive);
        render.gameObject.SetActive(isActive);
    }
}
