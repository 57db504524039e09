/*
 * Shows bought furniture in the room and lends its spots to cats. Start brings back every interior
 * whose saved situation is anything but SALE. setAction turns on the object at that ID and sets up
 * its left, right and bottom spots with the ID cast to interiorType. setChara finds the first spot
 * in a visible interior that accepts the cat. It hands the cat to a ghost that carries it there
 * and plays the spot's animation; when the animation ends the spot is reset and the ghost leaves.
 */
using System.Linq;
using UnityEngine;
using valsara.itemState;

/// <summary>
/// 部屋に置いたインテリアと、その中でねこが遊ぶ場所
/// </summary>
public class interiorManager : MonoBehaviour
{
    [System.Serializable]
    public class interiorSpots
    {
        public GameObject interior;     // 置くまでは非表示
        public field_interior_position[] left;
        public field_interior_position[] right;
        public field_interior_position[] bottom;
    }

    // インテリアのIDの順
    [SerializeField]
    private interiorSpots[] interiors;

    void Start()
    {
        // 買って置いてあるインテリアを戻す
        foreach (var interior in dataManager.instance.saveObj.interiorSituation)
        {
            if (interior.Value != itemSituation.SALE)
            {
                setAction(interior.Key);
            }
        }
    }

    /// <summary>
    /// インテリアを置いて、その場所を使えるようにする
    /// </summary>
    public void setAction(int interiorID)
    {
        // interiorID indexes the inspector array directly, so the array order has to match
        // interiorType's values.
        var spots = interiors[interiorID];
        spots.interior.SetActive(true);

        foreach (var spot in spots.left) spot.setUp((interiorType)interiorID, interiorPositionType.left);
        foreach (var spot in spots.right) spot.setUp((interiorType)interiorID, interiorPositionType.right);
        foreach (var spot in spots.bottom) spot.setUp((interiorType)interiorID, interiorPositionType.bottom);
    }

    /// <summary>
    /// このねこが遊べる空いた場所があれば、おばけが連れて行って遊ばせ、終わったら連れて帰る
    /// </summary>
    public bool setChara(chara chara)
    {
        // activeInHierarchy skips furniture not placed yet, and spots are tried left first, then
        // right, then bottom.
        var spot = interiors.Where(x => x.interior.activeInHierarchy)
            .SelectMany(x => x.left.Concat(x.right).Concat(x.bottom))
            .FirstOrDefault(x => x.canDoSetChara(chara.CharaID));

        if (spot == null)
        {
            return false;
        }

        spot.setCharaID(chara.CharaID);
        var ghost = field_interior_ghost.Create(chara.CharaID, chara.transform.position, spot.transform.position);

        GameObject charaObj = chara.gameObject;
        // The cat's own object is destroyed as soon as the ghost catches it.
        ghost.OnCatchChara += () => Destroy(charaObj);
        ghost.OnPutChara += () =>
        {
            spot.OnEndAnime += (position) =>
            {
                position.resetChara();
                ghost.goToOutSide();
            };
            spot.startAnimation();
        };

        return true;
    }
}
