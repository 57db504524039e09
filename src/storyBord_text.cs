/*
 * Displays story text in the reader. A tap completes any pending reveal at once by writing the
 * full string, and showText cancels any running reveal before setting new text.
 */
using valsara.common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class storyBord_text : MonoBehaviour, IPointerDownHandler {

    [SerializeField]
    private Text storyTxt;
    public float txtSpeed;

    private Coroutine showTxtCoroutine;

    private string showTxtString = string.Empty;


    void OnEnable() {
        storyTxt.text = string.Empty;
    }

    public void OnPointerDown(PointerEventData eventData) {

        // An empty pending string means there is nothing left to complete, so the tap is ignored.
        if (showTxtString == string.Empty) { return; }

        if (showTxtCoroutine != null) {
            StopCoroutine(showTxtCoroutine);
        }
        storyTxt.text = showTxtString;

        // Clearing the pending text makes later taps no-ops until a new reveal is set up.
        showTxtString = string.Empty;
    }

    public void showText(string text , bool noMove = false) {

        if (showTxtCoroutine != null) {
            StopCoroutine(showTxtCoroutine);
        }

        if (noMove) {
            storyTxt.text = text;
            return;
        }

        storyTxt.text = text;
    }
}
