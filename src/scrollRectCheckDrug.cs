/*
 * Marks the UI as in use for the length of a drag. The flag is set on begin and on every move, and
 * cleared when the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class scrollRectCheckDrug : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler {

    public void OnBeginDrag(PointerEventData data) {
        gameManager.instance.isShowUI = true;
    }

    public void OnDrag(PointerEventData data) {
        gameManager.instance.isShowUI = true;
    }

    public void OnEndDrag(PointerEventData data) {
        gameManager.instance.isShowUI = false;
    }

}
