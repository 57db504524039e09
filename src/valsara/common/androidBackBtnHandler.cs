/*
 * Raises the static OnClickBackBtn on the frame Escape goes down, the key Android's back button
 * sends, only when a listener is subscribed.
 */
using System;
using UnityEngine;

namespace valsara.common
{
    /// <summary>
    /// Androidの戻るボタンを押した時に知らせる
    /// </summary>
    public class androidBackBtnHandler : MonoBehaviour
    {
        public static event Action OnClickBackBtn;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && OnClickBackBtn != null)
            {
                OnClickBackBtn();
            }
        }
    }
}
