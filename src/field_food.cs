/*
 * A food dish alternates between an empty state, where a click refills it, and a filled state that
 * eat counts down. clcikFood loads nowEatCount, restores the full sprite and fires userClick. When
 * hasFood is false, showEmptyFood swaps in the empty sprite, shows countion, starts the empty
 * animation and fires emptyFoodEvent; outside loading it also adds level experience and runs a
 * tutorial check. The animator's startMove bool serves as the "empty and waiting" flag that click
 * handling reads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//　ごはんクラス
public class field_food : MonoBehaviour, IPointerClickHandler {
	//ごはんに対する基本的な行動[カウントメソッドなど]
	[SerializeField]
	protected int foodID;
	[SerializeField]
	protected GameObject countion;
	[SerializeField]
	protected SpriteRenderer render;
	[SerializeField]
	protected Animator anim;

	readonly int anim_startMove = Animator.StringToHash ("startMove");

	//　foodDataからマネーの参照
	public int Money{ get { return dataManager.instance.foodState.param [foodID].money; } }
	//　foodSpriteDataからfoodSpriteの参照
	public Sprite Food{ get { return dataManager.instance.loadSprite (contentsType.food, dataManager.instance.foodState.param [foodID].foodImgName); } }

	//ご飯の残りカウント
	private int nowEatCount = 0;
	//報酬処理中かどうか
	public bool hasFood{ get; private set; }
	public int myposition { get; set; }

	[HideInInspector]
	public UnityEvent userClick;
	[HideInInspector]
	public UnityEvent emptyFoodEvent;

	void OnEnable () {
		setFoodID (foodID);
	}

	//foodIDをセットして自分の見た目を交換
	public void setFoodID(int id){
		foodID = id;

		//自分が非アクティブなら終了
		if (!gameObject.activeInHierarchy) {
			return;
		}

		render.sprite = dataManager.instance.loadSprite (contentsType.food, dataManager.instance.foodState.param [foodID].foodImgName);
		// hasFood starts false, so a newly enabled dish goes straight to the empty state, without
		// experience or tutorial side effects.
		showEmptyFood (true);
	}

	//　報酬が与えられたときに使います
	public bool eat(){
		// eat does not empty the dish itself. With a count of 2, the first call returns true (1
		// left) and the second returns false with hasFood false. Only then does showEmptyFood stop
		// returning early.
		nowEatCount--;
		hasFood = nowEatCount > 0;

		return hasFood;
	}
	//残りのご飯数を返してくれる
	public int getEatCount(){
		return nowEatCount;
	}

	//　ごはんが無くなった時
	public void showEmptyFood(bool isLoad = false){
		//ご飯を食べきっていないなら終了
		if (hasFood) {
			return;
		}

		nowEatCount = 0;
		hasFood = false;
		//からっぽの皿を登録
		emptyFoodEvent.Invoke ();
		//　ロード中に行わない処理
		if (!isLoad) {
			//レベルの経験値加算
			dataManager.instance.checkLevelUp (levelDataGoal.food, 1, true);
			//からっぽのチュートリアルが有効でないか調べる
			gameManager.instance.tutorial (tutorialType.noGohan, 0);
		}
		// からっぽのアニメーション
		anim.SetBool (anim_startMove, true);
		countion.SetActive (true);
		render.sprite = dataManager.instance.loadSprite (contentsType.food, dataManager.instance.foodState.param [foodID].foodEmptyImg);
	}

	public void OnPointerClick (PointerEventData eventData){
        if (anim.GetBool(anim_startMove))
        {
            soundManager.instance.PlaySe("table", soundManger_clipState.SE_PRELOAD);
        }
        clcikFood ();
	}

	public void clcikFood(int foodCount = 2){
		// Refills happen only from the empty state, so a dish that still has food can't be
		// recharged, and a count of zero or less is ignored.
		if (!anim.GetBool (anim_startMove) || foodCount <= 0) {
			return;
		}

		countion.SetActive (false);
		anim.SetBool (anim_startMove, false);
		nowEatCount = foodCount;
		hasFood = true;
		render.sprite = dataManager.instance.loadSprite (contentsType.food, dataManager.instance.foodState.param [foodID].foodImgName);
		userClick.Invoke ();
	}

	//取得した分だけカウントを増やす
	public void setFoodCount(int foodCount){
		// Counts above 2 are capped, so setFoodCount(5) fills the dish with 2.
		if (foodCount > 2) {
			foodCount = 2;
		}
		clcikFood (foodCount);
	}
}
