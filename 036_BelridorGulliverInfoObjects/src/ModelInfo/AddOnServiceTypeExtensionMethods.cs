/*
 * Business rules keyed on AddOnServiceType. Several predicates say which service types may be
 * offered with each startup or service option. The other methods give, for the types whose
 * quantity is stored as a preference, the preference key, group name and unit text shown next to
 * the quantity. The three quantity methods cover the same seventeen types. IsValidForNoStartupOnly
 * also returns true for exactly that set.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class AddOnServiceTypeExtensionMethods
    {
        /// <summary>
        /// Fifteen types pass. The three programming hour blocks and
        /// OnSiteStartupPhonewiredNoProgramming fall to the default and fail, as does any type not
        /// listed.
        /// </summary>
        public static bool IsValidForPhoneStartup(this AddOnServiceType addOnServiceType)
        {
            switch (addOnServiceType)
            {
                case AddOnServiceType.TrainingVisit:
                case AddOnServiceType.EquipmentInterpretation:
                case AddOnServiceType.SystemOptimization:
                case AddOnServiceType.AimAndFocus:
                case AddOnServiceType.OnsiteWalkThrough:
                case AddOnServiceType.AfterHoursStartup:
                case AddOnServiceType.OnSitePrewireVisit:
                case AddOnServiceType.RemotePrewireSession:
                case AddOnServiceType.PostwireTerminationVisit:
                case AddOnServiceType.DynamicWhiteProgrammingPackage:
                case AddOnServiceType.CustomerSystemOrientationVisit:
                case AddOnServiceType.PreventativeMaintenanceVisit:
                case AddOnServiceType.AdditionalDayOfService:
                case AddOnServiceType.RemoteSupplementalTraining:
                case AddOnServiceType.RemoteProgrammingAssistance: 
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only two types are excluded; every other value, including ones added later, passes.
        /// </summary>
        public static bool IsValidForBelridorServices(this AddOnServiceType addOnServiceType)
        {
            if (addOnServiceType == AddOnServiceType.OnSiteStartupPhonewiredNoProgramming ||
                    addOnServiceType == AddOnServiceType.OnSitePrewireVisit
                )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only OnSiteStartupPhonewiredNoProgramming fails. It is also one of the two types the
        /// check above excludes.
        /// </summary>
        public static bool IsValidForOnsiteStartupWithGoldOrPlatinumServiceOption(this AddOnServiceType addOnServiceType)
        {
            if (addOnServiceType == AddOnServiceType.OnSiteStartupPhonewiredNoProgramming)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Several keys differ from the enum names, for example AimAndFocus maps to
        /// "OnsiteSceneAndLevelTuning" and EquipmentInterpretation to
        /// "SystemAndNetworkIntegerationConsultation". Changing a string changes which stored
        /// preference is read.
        /// </summary>
        public static string GetPreferenceNameForQuantity(this AddOnServiceType addOnServiceType)
        {
            switch (addOnServiceType)
            {
                case AddOnServiceType.OnSitePrewireVisit:
                    return "OnsitePreWireVisit";
                case AddOnServiceType.EquipmentInterpretation:
                    return "SystemAndNetworkIntegerationConsultation";
                case AddOnServiceType.OnSiteProgramming4HourBlock:
                    return "OnsiteProgramming4HourBlock";
                case AddOnServiceType.OnSiteProgramming8HourBlock:
                    return "OnsiteProgramming8HourBlock";
                case AddOnServiceType.RemoteProgramming4HourBlock:
                    return "RemoteProgramming4HourBlock";
                case AddOnServiceType.AimAndFocus:
                    return "OnsiteSceneAndLevelTuning";
                case AddOnServiceType.OnsiteWalkThrough:
                    return "OnsitePerformanceVerificationWalkThrough";
                case AddOnServiceType.TrainingVisit:
                    return "CustomerSiteSolutionTraining";
                case AddOnServiceType.SystemOptimization:
                    return "SystemOptimization";
                case AddOnServiceType.RemotePrewireSession:
                    return "RemotePrewireSession";
                case AddOnServiceType.PostwireTerminationVisit:
                    return "PostwireTerminationVisit";
                case AddOnServiceType.DynamicWhiteProgrammingPackage:
                    return "DynamicWhiteProgrammingPackage";
                case AddOnServiceType.CustomerSystemOrientationVisit:
                    return "CustomerSystemOrientationVisit";
                case AddOnServiceType.PreventativeMaintenanceVisit:
                    return "PreventativeMaintenanceVisit";
                case AddOnServiceType.AdditionalDayOfService:
                    return "AdditionalDayOfService";
                case AddOnServiceType.RemoteSupplementalTraining:
                    return "RemoteSupplementalTraining";
                case AddOnServiceType.RemoteProgrammingAssistance:
                    return "RemoteProgrammingAssistance";
            }

            // Types with no stored quantity, such as AfterHoursStartup or
            // OnSiteStartupPhonewiredNoProgramming, get null.
            return null;
        }

        /// <summary>
        /// Gives a localised unit label: a 4-hour-block label for the three hour-block types, and a
        /// per-visit label for the fourteen visit types. All other types get an empty string rather
        /// than null, unlike the preference-name method.
        /// </summary>
        public static string GetPostFixTextForQuantity(this AddOnServiceType addOnServiceType)
        {
            switch (addOnServiceType)
            {
                case AddOnServiceType.OnSiteProgramming4HourBlock:
                case AddOnServiceType.OnSiteProgramming8HourBlock:
                case AddOnServiceType.RemoteProgramming4HourBlock:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.k_iAddonQuantityUnits4HourBlock, null);
                case AddOnServiceType.TrainingVisit:
                case AddOnServiceType.EquipmentInterpretation:
                case AddOnServiceType.SystemOptimization:
                case AddOnServiceType.AimAndFocus:
                case AddOnServiceType.OnsiteWalkThrough:
                case AddOnServiceType.OnSitePrewireVisit:
                case AddOnServiceType.RemotePrewireSession:
                case AddOnServiceType.PostwireTerminationVisit:
                case AddOnServiceType.DynamicWhiteProgrammingPackage:
                case AddOnServiceType.CustomerSystemOrientationVisit:
                case AddOnServiceType.PreventativeMaintenanceVisit:
                case AddOnServiceType.AdditionalDayOfService:
                case AddOnServiceType.RemoteSupplementalTraining:
                case AddOnServiceType.RemoteProgrammingAssistance:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.k_iAddonQuantityUnitsEachVisit, null);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Every type uses the same group, so the argument has no effect.
        /// </summary>
        public static string GetPreferenceGroupNameForQuantity(this AddOnServiceType addOnServiceType)
        {
            return "Project";
        }

        /// <summary>
        /// Only the three hour-block types are refused. All other values, including
        /// AfterHoursStartup, pass.
        /// </summary>
        public static bool IsValidForOnsiteStartup(this AddOnServiceType addOnServiceType)
        {
            switch (addOnServiceType)
            {
                case AddOnServiceType.OnSiteProgramming4HourBlock:
                case AddOnServiceType.OnSiteProgramming8HourBlock:
                case AddOnServiceType.RemoteProgramming4HourBlock:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// These are the seventeen quantity types. Compared with the phone-startup list, it adds
        /// the three hour blocks and leaves out AfterHoursStartup.
        /// </summary>
        public static bool IsValidForNoStartupOnly(this AddOnServiceType addOnServiceType)
        {
            switch (addOnServiceType)
            {
                case AddOnServiceType.TrainingVisit:
                case AddOnServiceType.EquipmentInterpretation:
                case AddOnServiceType.SystemOptimization:
                case AddOnServiceType.AimAndFocus:
                case AddOnServiceType.OnsiteWalkThrough:
                case AddOnServiceType.OnSitePrewireVisit:
                case AddOnServiceType.OnSiteProgramming4HourBlock:
                case AddOnServiceType.OnSiteProgramming8HourBlock:
                case AddOnServiceType.RemoteProgramming4HourBlock:
                case AddOnServiceType.RemotePrewireSession:
                case AddOnServiceType.PostwireTerminationVisit:
                case AddOnServiceType.DynamicWhiteProgrammingPackage:
                case AddOnServiceType.CustomerSystemOrientationVisit:
                case AddOnServiceType.PreventativeMaintenanceVisit:
                case AddOnServiceType.AdditionalDayOfService:
                case AddOnServiceType.RemoteSupplementalTraining:
                case AddOnServiceType.RemoteProgrammingAssistance:
                    return true;
            }

            return false;
        }
    }
}
