/*
 * Extension methods that sort one-line item and reference types into families, such as PowPak
 * devices, panels, shade power supplies and Dart accessories, and decide which networks a type may
 * join. The network checks build on one another: Quantum validity is the negation of the MyRoom
 * list, and Enterprise Vue validity combines Quantum and Vive Vue. Any type not listed in a method
 * returns false from that method.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public static class ReferenceTypeExtensionMethods
    {
        /// <summary>
        /// Returns true only for the three hidden load reference types, which this method reports
        /// as needing composition.
        /// </summary>
        public static bool IsNeedToCompose(this ReferenceType refType)
        {
            switch (refType)
            {
                case ReferenceType.HiddenBallastLoads:
                case ReferenceType.HiddenTSeriesLoads:
                case ReferenceType.HiddenDaliLoads:
                    return true;
            }
            return false;
        }
    }

    public static class OneLineItemTypeExtensionMethods
    {
        public static bool IsPowPakOneLineItem(this OneLineItemType oneLineItemType)
        {
            // Besides the PowPak types, ViveInlineDimmer and IntegratedController also count as
            // PowPak items here.
            return oneLineItemType == OneLineItemType.PowPakCCO || oneLineItemType == OneLineItemType.PowPakEco || oneLineItemType == OneLineItemType.PowPakDali
                || oneLineItemType == OneLineItemType.PowPakRelay || oneLineItemType == OneLineItemType.PowPakZeroToTen || oneLineItemType == OneLineItemType.PowPakFC
                || oneLineItemType == OneLineItemType.PowPakFCEco || oneLineItemType == OneLineItemType.ViveInlineDimmer || oneLineItemType == OneLineItemType.IntegratedController;
        }

        public static bool IsReferenceForLoadsToPanelSchedule(this OneLineItemType oneLineItemType)
        {
            return oneLineItemType == OneLineItemType.ReferenceForDimmedLoadsToPanelSchedule || oneLineItemType == OneLineItemType.ReferenceForSwitchedLoadsToPanelSchedule
                || oneLineItemType == OneLineItemType.ReferenceForSwitchedAndDimmedLoadsToPanelSchedule;
        }

        public static bool IsPanel(this OneLineItemType oneLineItemType)
        {
            return oneLineItemType == OneLineItemType.XPPanel || oneLineItemType == OneLineItemType.GPPanel
                || oneLineItemType == OneLineItemType.LPPanel || oneLineItemType == OneLineItemType.GenericPanel;

        }
        public static bool IsValidForQuantumNetwork(this OneLineItemType oneLineItemType)
        {
            // Every type not on the MyRoom list counts as valid for Quantum, including types
            // unrelated to any network.
            return !IsValidForMyRoomNetwork(oneLineItemType);
        }

        public static bool IsValidForViveVueNetwork(this OneLineItemType oneLineItemType)
        {
            switch (oneLineItemType)
            {
                // Mobile control user license is the only type accepted on a Vive Vue network.
                case OneLineItemType.MobileControlUserLicense:
                    {
                        return true;
                    }
                default:
                    return false;
            }
        }

        public static bool IsValidForMyRoomNetwork(this OneLineItemType oneLineItemType)
        {
            bool retVal = false;
            switch (oneLineItemType)
            {
                case OneLineItemType.MyRoomLocalRemote:
                case OneLineItemType.MyRoomWallStation:
                case OneLineItemType.MyRoomInterfaceModule:
                case OneLineItemType.MyRoomCEDGE:
                case OneLineItemType.MyRoomEndTerminal:
                case OneLineItemType.MyRoomPendant:
                    {
                        retVal = true;
                        break;
                    }
                default:
                    retVal = false;
                    break;
            }
            return retVal;
        }

        public static bool IsValidForEnterpriseVueNetwork(this OneLineItemType oneLineItemType)
        {
            // With the lists as they stand, MobileControlUserLicense is not a MyRoom type. It
            // therefore already passes the Quantum check, and the result equals
            // IsValidForQuantumNetwork.
            return IsValidForQuantumNetwork(oneLineItemType) || IsValidForViveVueNetwork(oneLineItemType);
        }
        public static bool IsShadePowerSupply(this OneLineItemType oneLineItemType)
        {
            switch (oneLineItemType)
            {
                case OneLineItemType.ShadePowerPanel:
                case OneLineItemType.QSPowerSupply:
                case OneLineItemType.JBoxPowerSupply:
                case OneLineItemType.CellularPlugInPowerSupply:
                    return true;

                default:
                    return false;
            }
        }
        public static bool IsDartAccessoryDevice(this OneLineItemType oneLineItemType)
        {
            switch (oneLineItemType)
            {
                case OneLineItemType.DartAccessoryDimmer:
                case OneLineItemType.DartAccessorySwitch:
                    return true;

                default:
                    return false;
            }
        }
    }
}
