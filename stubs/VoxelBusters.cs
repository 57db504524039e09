// Stand-in for the native plug-in's rate-my-app prompt: it asks its delegate, then logs the message
// it would show.
using UnityEngine;

namespace VoxelBusters.Utility
{
    public interface IRateMyAppDelegate
    {
        bool CanShowRateMyAppDialog();
        void OnBeforeShowingRateMyAppDialog();
    }
}

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static readonly UtilityBinding Utility = new UtilityBinding();
    }

    public class UtilityBinding
    {
        public readonly RateMyApp RateMyApp = new RateMyApp();
    }

    public class RateMyApp
    {
        public Utility.IRateMyAppDelegate Delegate;

        /// <summary>Shows the prompt if the delegate allows it; true when shown.</summary>
        public bool AskForReview()
        {
            if (Delegate != null && !Delegate.CanShowRateMyAppDialog()) return false;
            if (Delegate != null) Delegate.OnBeforeShowingRateMyAppDialog();
            Debug.Log("RateMyApp: " + NPSettings.Utility.RateMyApp.Message);
            return true;
        }
    }

    public static class NPSettings
    {
        public static readonly UtilitySettings Utility = new UtilitySettings();
    }

    public class UtilitySettings
    {
        public readonly RateMyAppSettings RateMyApp = new RateMyAppSettings();
    }

    public class RateMyAppSettings
    {
        public string Message = string.Empty;
    }
}
