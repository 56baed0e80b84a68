/*
 * Decides whether an action type may be used to simulate a button interaction. For product types
 * matching the configuration check, hold, double-tap and release actions are refused, and every
 * other action or product is allowed.
 */

namespace Belridor.Gulliver.ModelViews.Utilities
{
    public static class TerminalWindowExtensionMethods
    {
        public static bool IsSimulateAButtonInteractionSupported(this ActionType actionType)
        {
            bool returnValue = true;
            if(TorlanorConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                if(actionType == ActionType.ButtonHold ||
                    actionType == ActionType.ButtonDoubleTap ||
                    actionType == ActionType.ButtonRelease
                    )
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }
    }
}
