/*
 * Renders one storyboard frame: an image whose height follows the sprite, plus either a narration
 * text or one of the speech balloons. setContents swaps the sprite and the balloon only when they
 * differ from the current ones. The balloon chosen for who == 1 stays in txt and balloonObj until
 * a different balloonType arrives. Awake must run first to capture the default balloon Y and the
 * sprite size that later layout scales from.
 */
using UnityEngine;
using UnityEngine.UI;

public class storyBord_contents : MonoBehaviour
{
	[SerializeField]
	private Image img;
	[SerializeField]
	private RectTransform imgTransform;
	[SerializeField]
	private balloonStatus[] balloons;

	[SerializeField]
	private float speed;

	[SerializeField]
	private storyBord_text narationTxt;

	private RectTransform balloonObj;
	private storyBord_text txt;


	private Sprite currentImage;
	private string currentBalloonType = string.Empty;

    private float defaultBalloonTransfromY;

    private Vector2 defaultSpriteSizeDelta;

    private float defaultSpriteSizeY;

    void Awake()
	{
		txt = balloons[0].txt; //ひとまず描画できるように
        // If the first balloon has no wrap, Awake stops here, and balloonObj and the stored
        // defaults stay unset.
        if(balloons[0].wrap == null)
        {
            return;
        }


        balloonObj = balloons[0].wrap;
        defaultBalloonTransfromY = balloons[0].wrap.localPosition.y;

        if (img.sprite != null)
        {
            defaultSpriteSizeDelta = imgTransform.sizeDelta;
            // Reference bounds height; each later sprite scales the image height by its own bounds
            // height over this one.
            defaultSpriteSizeY = img.sprite.bounds.size.y;
        }

        
	}

	void OnDisable()
	{
        if(img != null)
        {
            img.sprite = null;
        }
		currentImage = null;
	}


	public void setContents(string txt)
	{
		this.txt.showText(txt, true);
	}


	/// <summary>
	/// 画像とテキストの表示。
	/// </summary>
	/// <param name="txt"></param>
	/// <param name="img"></param>
	/// <param name="who">0ならナレーション</param>
	/// <param name="balloonType"></param>
	/// <param name="speed"></param>
	/// <param name="finishShow"></param>
    public void setContents(string txt, Sprite img, int who,  string balloonType, float speed, bool finishShow = false)
    {
        if (string.IsNullOrEmpty(balloonType))
        {
            balloonType = "1_a";
        }

        //仮に違うスプライトなら入れ替え
        if (currentImage != img)
        {

            this.img.sprite = img;
            currentImage = img;
            //使い終わったスプライトをアンロードする
            dataManager.instance.unloadSprite();
            Vector2 newSizeDelta = defaultSpriteSizeDelta;
            // Example: with default sizeDelta (800, 600), default bounds height 6 and a new sprite
            // height of 9, sizeDelta becomes (800, 900); the width is kept.
            newSizeDelta.y *= this.img.sprite.bounds.size.y / defaultSpriteSizeY;

            imgTransform.sizeDelta = newSizeDelta;
            
        }

        this.txt.txtSpeed = speed;

        //吹き出しの種類が変わった場合は変更せねばならぬ
        if (balloonType  != currentBalloonType && who == 1)
        {
            //前の時のをオフにする
            if (currentBalloonType != string.Empty)
            {
                // Skipped on the first switch, so the balloons[0] wrap picked in Awake is not
                // hidden here.
                balloonObj.gameObject.SetActive(false);
            }

            // Stored before the lookup, so even an unknown type is remembered and not looked up
            // again until another type arrives.
            currentBalloonType = balloonType;
            int balloonIdx = 0;

            float revY =1f;
            // The digit sets group and mirroring: 1 and 2 use indices 0-3, 3 and 4 use 4-7, and 2
            // and 4 mirror Y. The letter a-d picks the index within the group, so balloons needs
            // at least eight entries.
            switch (balloonType)
            {
                case "1_a":
                    balloonIdx = 0;
                    break;
                case "2_a":
                    balloonIdx = 0;
                    revY = -1;
                    break;
                case "3_a":
                    balloonIdx = 4;
                    break;
                case "4_a":
                    balloonIdx = 4;
                    revY = -1;
                    break;

                case "1_b":
                    balloonIdx = 1;
                    break;
                case "2_b":
                    balloonIdx = 1;
                    revY = -1;
                    break;
                case "3_b":
                    balloonIdx = 5;
                    break;
                case "4_b":
                    balloonIdx = 5;
                    revY = -1;
                    break;

                case "1_c":
                    balloonIdx = 2;
                    break;
                case "2_c":
                    balloonIdx = 2;
                    revY = -1;
                    break;
                case "3_c":
                    balloonIdx = 6;
                    break;
                case "4_c":
                    balloonIdx = 6;
                    revY = -1;
                    break;

                case "1_d":
                    balloonIdx = 3;
                    break;
                case "2_d":
                    balloonIdx = 3;
                    revY = -1;
                    break;
                case "3_d":
                    balloonIdx = 7;
                    break;
                case "4_d":
                    balloonIdx = 7;
                    revY = -1;
                    break;
                default:
                    // An unknown type falls through with index 0 and no mirroring.
                    Debug.LogError("そんなbaloonTypeないよ");
                    break;
            }
            balloonObj = balloons[balloonIdx].wrap;

            Vector3 localPos = balloonObj.localPosition;


            // Example: for "4_c", index 6 with revY -1 places that balloon at
            // -defaultBalloonTransfromY.
            localPos.y = defaultBalloonTransfromY * revY;
            balloonObj.localPosition = localPos;
            this.txt = balloons[balloonIdx].txt;
        }


		// Empty text or the literal "none" hides both the balloon and the narration, after the
		// sprite and balloon selection above have already been applied.
		if (string.IsNullOrEmpty(txt) || txt == "none")
		{
			balloonObj.gameObject.SetActive(false);
			narationTxt.gameObject.SetActive(false);
			return;
		}

        switch(who)
        {
            case 0: //ナレーション
                balloonObj.gameObject.SetActive(false);
                narationTxt.gameObject.SetActive(true);
                narationTxt.showText(txt, finishShow);
                break;
            case 1: //吹き出しスタンバイ
                balloonObj.gameObject.SetActive(true);
                narationTxt.gameObject.SetActive(false);
                this.txt.showText(txt, finishShow);
                break;
            default:
                // Any other who value leaves the current visibility unchanged and shows no text.
                Debug.LogError("それ以上のwhoがないよ");
                break;
        }
    }

	/// <summary>
	/// Pairs a balloon's container with its text renderer; the switch above picks entries by their
	/// position in balloons.
	/// </summary>
	[System.Serializable]
	public class balloonStatus
	{
		public RectTransform wrap;
		public storyBord_text txt;
	}

}
