/*
 * Registers itself as the native plugin's rate-my-app delegate, always allowing the dialog and
 * replacing its message just before it is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
public class RateMyAppAdvanced : MonoBehaviour, IRateMyAppDelegate
{
    #region Unity methods

    private void Awake()
    {
        NPBinding.Utility.RateMyApp.Delegate    = this;
    }
    #endregion
    #region IRateMyAppDelegate implementation

    public bool CanShowRateMyAppDialog()
    {
        // Never vetoes, so every request to show the dialog passes.
        return true;
    }

    public void OnBeforeShowingRateMyAppDialog()
    {
        NPSettings.Utility.RateMyApp.Message = "My own localised message";
    }
    #endregion
}
