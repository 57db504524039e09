/*
 * A coin pops upward as a dynamic body when enabled, and becomes a kinematic trigger one second
 * after it first touches an object tagged "coin_box". After moveToPos it flies toward a viewport
 * point each update until it is within one world unit, then deactivates. Awake registers myUpdate
 * once on gameManager's shared update event, and that update does nothing until moveToPos sets
 * isMove.
 */
using UnityEngine;
using UnityEngine.UI;

public class field_coin : MonoBehaviour {

	[SerializeField]
	private Rigidbody2D rigid;
	[SerializeField]
	private BoxCollider2D col;

	public bool isMove{ get; private set; }
	/// <summary>
	/// Set on the first "coin_box" contact so that later contacts start no second delayed switch;
	/// OnEnable clears it for each new pop.
	/// </summary>
	private bool isKinematic;

	Vector2 scorePos;

	//　生成時に初期処理を実行
	void Awake () {
		//アップデートの登録
		gameManager.instance.myUpdate.AddListener (myUpdate);
		isMove = false;
	}

	//　コインの飛び出す処理
	void OnEnable () {

		//コインの初期化
		isKinematic = false;
		rigid.bodyType = RigidbodyType2D.Dynamic;
		col.isTrigger = false;
		//上に飛び出させる
		rigid.AddForce (new Vector3 (0.3f, 2, 0));
	}

	//　コインの衝突判定
	void OnCollisionEnter2D (Collision2D coll) {
		//衝突した時の処理
		if (coll.gameObject.tag == "coin_box") {
			//Kinematicに移動する前にこの変数を代入[２回実行防止]
			if (!isKinematic) {
				isKinematic = true;
				//すぐに回収できてしまうので一秒後に回収が出来るようにする
				StartCoroutine (fieldSean.instance.delay (1, () => {
					//Kinematicに変更する[ディフォルトはDynamic]
					rigid.bodyType = RigidbodyType2D.Kinematic;
					col.isTrigger = true;
				}));
			}
		}
	}

	//　ここから先は回収処理です
	//　回収する時に呼んで！
	public void moveToPos(Vector2 _scorePos){
		// scorePos is in viewport units (0 to 1 per axis). myUpdate converts it to world space
		// every frame, so the target follows the camera.
		scorePos = _scorePos;
		rigid.bodyType = RigidbodyType2D.Kinematic;
		col.isTrigger = true;

		//アップデートの許可
		isMove = true;
	}

	//　アップデート
	void myUpdate(){
		if (!isMove) {
			return;
		}

		//ビューポート座標から世界座標に変更
		Vector3 screenPos = objectToRectPosition (new Vector3(scorePos.x, scorePos.y, 0));

		//アイテム同士の距離を求める
		float distance = Vector2.Distance(transform.position, screenPos);

		//ある程度それらが接近していたら終了
		if (distance < 1) {

			//非表示にする
			gameObject.SetActive(false);

			// アニメーションの終了
			isMove = false;
		} 

		//アイテム同士の角度を求める
		float angle = Mathf.Atan2( screenPos.y - transform.position.y, screenPos.x - transform.position.x );

		//対象のオブジェクトに向かって動く
		transform.Translate( ( Time.deltaTime * 35 )* Mathf.Cos( angle ), ( Time.deltaTime * 35 )* Mathf.Sin( angle ), 0 );
	}

	//ビューポート座標から世界座標に変更
	Vector3 objectToRectPosition(Vector3 WorldObject){
		Vector3 screenPos = Camera.main.ViewportToWorldPoint (WorldObject);
		return new Vector3 (screenPos.x, screenPos.y, 0);
	}
}
