/*
 * Answers which dimming phase a load type or device model may use, and picks a default, from two
 * sources: a load-type table read once from the model-info database, and four fixed lists of model
 * ids grouped by phase behavior. Every load-type query goes through LoadTypeToPhaseControlMaps,
 * which fills a shared static list on first access under a lock and reuses it afterwards. Each
 * query then takes the first row whose LoadType matches. A row counts as auto-detect capable
 * exactly when it allows both forward and reverse. GetDefaultPhaseControlForDeviceAndLoadType
 * layers the device lists and the caller's current choice over that table, and falls back to
 * GetDefaultPhaseControl when no rule applies.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Entities from which to query phase control info, such as
    /// which load type (LOADTYPE) the phase control is supported by (e.g. Phase Forward supports GEN_INAN, CCO, LED, etc.)
    /// and any particular device's phase control detail info (in ModelInfo).
    /// </summary>
    public static class PhaseControlHelper
    {
        /// <summary>
        /// Model ids treated as phase adaptive; membership here makes
        /// IsDeviceNotSupportAutoDetectLoadTypeAndPhaseControl return false before any other list
        /// is consulted.
        /// </summary>
        private static readonly List<uint> phaseAdaptiveDevices = new List<uint>(new uint[]
        {
            465u, 1293u, 1372u, 2426u, 2472u, 2504u, 2965u, 2966u, 3861u, 3863u,
            3864u, 3865u, 4711u, 4754u, 4755u, 4888u, 4889u, 5054u, 5055u
        });

        /// <summary>
        /// Model ids that run forward phase only; GetDefaultPhaseControlForDeviceAndLoadType
        /// returns Forward for these whenever the load type allows forward, and they count as not
        /// supporting auto-detect.
        /// </summary>
        private static readonly List<uint> forwardOnlyDevices = new List<uint>(new uint[]
        {
            461u, 464u, 466u, 467u, 474u, 475u, 476u, 576u, 698u, 699u,
            700u, 701u, 704u, 705u, 706u, 710u, 711u, 712u, 713u, 716u,
            717u, 718u, 726u, 727u, 728u, 730u, 734u, 1166u, 1235u, 1300u,
            1314u, 1315u, 1373u, 1562u, 1564u, 1758u, 1759u, 1760u, 1761u, 1891u,
            2019u, 2132u, 2133u, 2134u, 2138u, 2230u, 2231u, 2232u, 2254u, 2256u,
            2258u, 2260u, 2262u, 2462u, 2503u, 2552u, 2572u, 2573u, 2574u, 2618u,
            2619u, 2679u, 2680u, 2681u, 2682u, 2691u, 2692u, 2693u, 2694u, 2695u,
            2696u, 2697u, 2698u, 2856u, 2857u, 2858u, 2859u, 2860u, 2861u, 2862u,
            2863u, 2864u, 2865u, 2866u, 2867u, 2957u, 2958u, 2959u, 3061u, 3062u,
            3063u, 3064u, 3366u, 3374u, 3380u, 3391u, 3465u, 3466u, 3467u, 3502u,
            3504u, 3505u, 3506u, 3549u, 3550u, 3551u, 3552u, 3573u, 3574u, 3704u,
            3705u, 3880u, 3881u, 4160u, 4221u, 4222u, 4223u, 4224u, 4225u, 4226u,
            4227u, 4228u, 4308u, 4309u, 4310u, 4311u, 4312u, 4313u, 4314u, 4315u,
            4316u, 4317u, 4318u, 4319u, 4320u, 4321u, 4328u, 4337u, 4338u, 4339u,
            4340u, 4341u, 4342u, 4343u, 4406u, 4453u, 4455u, 4456u, 4746u, 4747u,
            4748u, 4749u, 4750u, 4751u, 4752u, 4753u
        });

        /// <summary>
        /// Model ids that run reverse phase only; GetDefaultPhaseControlForDeviceAndLoadType
        /// returns Reverse for these whenever the load type allows reverse, and they count as not
        /// supporting auto-detect.
        /// </summary>
        private static readonly List<uint> reverseOnlyDevices = new List<uint>(new uint[]
        {
            1575u, 1576u, 1882u, 2683u, 2700u, 2964u, 3066u, 4732u, 4733u, 4734u,
            4954u, 4955u, 5029u, 5458u, 5459u, 5541u
        });

        /// <summary>
        /// Model ids that count as not supporting auto-detect but get no fixed phase in
        /// GetDefaultPhaseControlForDeviceAndLoadType, so their default follows the load type and
        /// the caller's current phase.
        /// </summary>
        private static readonly List<uint> phaseSelectableDevices = new List<uint>(new uint[]
        {
            4174u, 4862u, 4864u, 4875u, 5115u, 5128u, 5129u
        });

        /// <summary>
        /// Guards the one-time load of loadTypeToPhaseControlMaps so concurrent first readers do
        /// not each query the database.
        /// </summary>
        static readonly object syncLock = new object();

        /// <summary>
        /// Stays null until first read through LoadTypeToPhaseControlMaps, then holds one entry per
        /// row of the load-type table for the rest of the process.
        /// </summary>
        private static List<PhaseControlToLoadTypeCompatibility> loadTypeToPhaseControlMaps;

        #region Properties
        /// <summary>
        /// 	<para> Phase adaptive(Both devices)</para>
        /// </summary>
        public static IReadOnlyList<uint> PhaseAdaptiveDevices
        {
            // Hands out the backing list itself typed as read-only, so no copy is made per call.
            get
            {
                return phaseAdaptiveDevices;
            }
        }

        /// <summary>
        /// 	<para> Forward only Devices</para>
        /// </summary>
        public static IReadOnlyList<uint> ForwardOnlyDevices
        {
            get
            {
                return forwardOnlyDevices;
            }
        }

        /// <summary>
        /// 	<para> Reverse only Devices</para>
        /// </summary>
        public static IReadOnlyList<uint> ReverseOnlyDevices
        {
            get
            {
                return reverseOnlyDevices;
            }
        }

        public static IReadOnlyList<uint> PhaseSelectableDevices
        {
            get
            {
                return phaseSelectableDevices;
            }
        }

        internal static List<PhaseControlToLoadTypeCompatibility> LoadTypeToPhaseControlMaps
        {
            get
            {
                // Checked once without the lock so later reads skip locking, and again inside it
                // so two threads arriving together load the table only once.
                if (loadTypeToPhaseControlMaps == null)
                {
                    lock (syncLock)
                    {
                        if (loadTypeToPhaseControlMaps == null)
                        {
                            // Filled as a local list and assigned to the field only when complete,
                            // so a reader passing the outer null check never sees a half-built
                            // table.
                            List<PhaseControlToLoadTypeCompatibility> map = new List<PhaseControlToLoadTypeCompatibility>();
                           
                            using (var dBProvider = DataAccessManager.NewModelInfoProvider("SEL_LOADTYPETYPETOPHASECONTROLMAP", true))
                            {
                                var reader = dBProvider.ExecuteReader();

                                while (reader.Read())
                                {
                                    // Numeric columns are cast straight to LoadType and
                                    // PhaseControl, so the table's ids must match those enums'
                                    // values.
                                    LoadType loadType = (LoadType)reader.GetNotNullUInt32("LOADTYPEID");
                                    PhaseControl defaultPhaseControl = (PhaseControl)reader.GetNotNullUInt32("DEFAULTPHASECONTROL");
                                    bool isForwardPhaseControl = reader.GetBool("ISFORWARDPHASECONTROLSUPPORTED");
                                    bool isReversedPhaseControl = reader.GetBool("ISREVERSEPHASECONTROLSUPPORTED");
                                    map.Add(new PhaseControlToLoadTypeCompatibility(loadType,defaultPhaseControl,isForwardPhaseControl,isReversedPhaseControl));
                                }
                            }
                            loadTypeToPhaseControlMaps = map;
                        }
                    }
                }
                return loadTypeToPhaseControlMaps;
            }
        }
        #endregion

        /// <summary>
        /// 	<para>Returns default phasecontrol for a given load type.</para>
        /// </summary>
        /// <param name="loadType">LoadType</param>
        /// <returns>Default phasecontrol for given loadtype</returns>
        public static PhaseControl GetDefaultPhaseControl(LoadType loadType)
        {
            // A missing row and a row that allows neither phase both end in Forward; for example,
            // forward true and reverse false skips both checks and returns Forward, while both
            // true returns AutoDetect.
            PhaseControlToLoadTypeCompatibility loadTypeToPhaseControlMap = LoadTypeToPhaseControlMaps
                .FirstOrDefault(item => { return item.LoadType == loadType; });

            if (loadTypeToPhaseControlMap != null && loadTypeToPhaseControlMap.IsAutoDetectPhaseControl)
            {
                return PhaseControl.AutoDetect;
            }
            // Reached only when the row does not allow both phases, so Reverse here means the load
            // type is reverse-only.
            if (loadTypeToPhaseControlMap != null && loadTypeToPhaseControlMap.IsReversePhaseControlSupported)
            {
                return PhaseControl.Reverse;
            }
            else
            {
                return PhaseControl.Forward;
            }
        }

        /// <summary>
        /// 	<para>Returns the boolean stating whether a phase control is supported by a load type or not</para>
        /// </summary>
        /// <param name="loadType">LoadType</param>
        /// <returns>Boolean stating whether a phase control is supported</returns>
        public static bool IsLoadTypeSupportedPhaseControl(LoadType loadType)
        {
            // True exactly when the table has a row for the load type; the support flags in that
            // row are not consulted.
            bool isSupportedPhaseControl = true;
            PhaseControlToLoadTypeCompatibility loadTypeToPhaseControlMap = LoadTypeToPhaseControlMaps
                .FirstOrDefault(item => { return item.LoadType == loadType; });

            if (loadTypeToPhaseControlMap == null)
            {
                isSupportedPhaseControl = false;
            }
            return isSupportedPhaseControl;
        }


        /// <summary>
        ///    <para>Returns the sorted list of Phase controls with translated strings.
        ///    Note: While sending this list to the UI, exclude the "None" option from it.</para>
        /// </summary>
        /// <returns>Sorted list of all possible Phase Controls with translated strings.</returns>
        public static SortedList<string, PhaseControl> GetPhaseControlsWithDisplayString()
        {
            // Keyed by the translated display string, so entries come out in display-string order,
            // and two enum values that translate to the same string would make Add throw.
            SortedList<string, PhaseControl> phaseControls = new SortedList<string, PhaseControl>();
            foreach (PhaseControl element in Enum.GetValues(typeof(PhaseControl)))
            {
                if (element != PhaseControl.None)
                {
                    phaseControls.Add(element.GetValueString(), element);
                }

            }
            return phaseControls;
        }

        /// <summary>
        /// 	<para>Returns the PhaseControl supported by a given load type as KeyValuePairs</para>
        /// </summary>
        /// <returns>Phase controls(key value pairs) supported by a given load type.</returns>
        public static IList<KeyValuePair<string, PhaseControl>> GetPhaseControlsWithDisplayStringForLoadType(LoadType loadType)
        {
            // Copies the sorted display list into a mutable list so options can be removed while
            // display order is kept; with no row for the load type, every option except None is
            // returned.
            var phaseControls = new List<KeyValuePair<string,PhaseControl>>(GetPhaseControlsWithDisplayString());
            PhaseControlToLoadTypeCompatibility loadTypeToPhaseControlMap = LoadTypeToPhaseControlMaps
                .FirstOrDefault(item => { return item.LoadType == loadType; });

            if (loadTypeToPhaseControlMap != null)
            {
                if (!loadTypeToPhaseControlMap.IsForwardPhaseControlSupported)
                {
                    phaseControls.Remove(phaseControls.First(item => item.Value.Equals(PhaseControl.Forward)));
                }
                if (!loadTypeToPhaseControlMap.IsReversePhaseControlSupported)
                {
                    phaseControls.Remove(phaseControls.FirstOrDefault(item => item.Value.Equals(PhaseControl.Reverse)));
                }
                // AutoDetect stays only when the row allows both phases, so a load type limited to
                // one phase never offers it.
                if (!loadTypeToPhaseControlMap.IsAutoDetectPhaseControl)
                {
                    phaseControls.Remove(phaseControls.FirstOrDefault(item => item.Value.Equals(PhaseControl.AutoDetect)));
                }
            }
            return phaseControls;
        }

        public static bool IsAutoDetectSupportedDimmer(this DeviceClass deviceClass)
        {
            // Only the two device-class values held in nMMWS and nMMWSNTag count as auto-detect
            // capable; every other class returns false.
            uint nMMWS = 69992705;
            uint nMMWSNTag = 69861633;
            if (deviceClass == (DeviceClass)nMMWS || deviceClass == (DeviceClass)nMMWSNTag)
            {
                return true;
            }
            return false;
        }

        public static bool IsDeviceNotSupportAutoDetectLoadTypeAndPhaseControl(this ModelInfo modelInfo)
        {
            // The order of checks matters: adaptive membership returns false first, so a model id
            // also listed in a later list would still report auto-detect support.
            if (PhaseAdaptiveDevices.Contains(modelInfo.Id))
            {
                return false;
            }
            if (PhaseSelectableDevices.Contains(modelInfo.Id) ||
                PhaseControlHelper.ForwardOnlyDevices.Contains(modelInfo.Id) ||
                PhaseControlHelper.ReverseOnlyDevices.Contains(modelInfo.Id))
            {
                return true;
            }

            // For models outside all four lists, a control-station device type in the set below
            // marks the device as not supporting auto-detect.
            if (modelInfo.ControlStationDeviceInfo != null)
            {
                ControlStationDeviceType csdt = ((ControlStationDeviceInfo)modelInfo.ControlStationDeviceInfo).ControlStationDeviceType;
                switch (csdt)
                {
                    case (ControlStationDeviceType)22:
                    case (ControlStationDeviceType)25:
                    case (ControlStationDeviceType)36:
                    case (ControlStationDeviceType)38:
                    case (ControlStationDeviceType)45:
                    case (ControlStationDeviceType)46:
                    case (ControlStationDeviceType)58:
                    case (ControlStationDeviceType)81:
                    case (ControlStationDeviceType)104:
                    case (ControlStationDeviceType)106:
                    case (ControlStationDeviceType)107:
                    case (ControlStationDeviceType)108:
                    case (ControlStationDeviceType)112:
                    case (ControlStationDeviceType)114:
                    case (ControlStationDeviceType)116:
                    case (ControlStationDeviceType)119:
                    case (ControlStationDeviceType)121:
                    case (ControlStationDeviceType)122:
                    case (ControlStationDeviceType)126:
                    case (ControlStationDeviceType)129:
                        return true;
                }
            }

             // For the remaining models, this is true only for a dimmer whose device class is not
             // one of the two auto-detect classes; any non-dimmer returns false.
             return ((ModelInfo)modelInfo).IsDimmer() && !((DeviceClass)((ModelInfo)modelInfo).GetDeviceClass()).IsAutoDetectSupportedDimmer();
        }

        /// <summary>
        /// 	<para>Return default phase control for given device and given load type</para>
        /// </summary>
        /// <param name="modelInfo"></param>
        /// <param name="loadType"></param>
        /// <param name="phaseControl"></param>
        /// <param name="returnForwardInCaseOfPhaseSelectable"></param>
        /// <returns>Default phasecontrol for given device and given load type.</returns>
        public static PhaseControl? GetDefaultPhaseControlForDeviceAndLoadType(ModelInfo modelInfo
            , LoadType loadType, PhaseControl phaseControl, bool returnForwardInCaseOfPhaseSelectable)
        {
            // Checks run in a fixed order and the first match wins: device lists, then the
            // caller's current phase, then auto-detect, then reverse, then forward; for example,
            // model 461 with a load type that allows forward returns Forward even when
            // phaseControl is Reverse.
            PhaseControlToLoadTypeCompatibility loadTypeToPhaseControlMaps = LoadTypeToPhaseControlMaps
               .FirstOrDefault(item => { return item.LoadType == loadType; });
            if (loadTypeToPhaseControlMaps != null)
            {
                if (modelInfo != null && PhaseControlHelper.ForwardOnlyDevices.Contains(modelInfo.Id) && loadTypeToPhaseControlMaps.IsForwardPhaseControlSupported)
                {
                    return PhaseControl.Forward;
                }
                if (modelInfo != null && PhaseControlHelper.ReverseOnlyDevices.Contains(modelInfo.Id) && loadTypeToPhaseControlMaps.IsReversePhaseControlSupported)
                {
                    return PhaseControl.Reverse;
                }
                // default(PhaseControl) is the enum's zero value; a caller passing it keeps it as
                // long as the load type allows forward.
                if (phaseControl == default(PhaseControl) && loadTypeToPhaseControlMaps.IsForwardPhaseControlSupported)
                {
                    return phaseControl;
                }
                if (phaseControl == PhaseControl.Reverse && loadTypeToPhaseControlMaps.IsReversePhaseControlSupported)
                {
                    return phaseControl;
                }

                // Reached only when the caller's phase was not kept; AutoDetect needs a non-null
                // model that IsDeviceNotSupportAutoDetectLoadTypeAndPhaseControl does not exclude
                // and a load type allowing both phases.
                if (modelInfo != null && !modelInfo.IsDeviceNotSupportAutoDetectLoadTypeAndPhaseControl() && loadTypeToPhaseControlMaps.IsAutoDetectPhaseControl)
                {
                    return PhaseControl.AutoDetect;
                }
                // A load type allowing both phases with a null or excluded model gives Forward
                // when returnForwardInCaseOfPhaseSelectable is set and null otherwise, the only
                // null result of this method.
                if (loadTypeToPhaseControlMaps.IsAutoDetectPhaseControl)
                {
                    if (returnForwardInCaseOfPhaseSelectable)
                    {
                        return PhaseControl.Forward;
                    }
                    return null;
                }
                // The row allows at most one phase here, so the single allowed phase is returned.
                if (loadTypeToPhaseControlMaps.IsReversePhaseControlSupported)
                {
                    return PhaseControl.Reverse;
                }
                if (loadTypeToPhaseControlMaps.IsForwardPhaseControlSupported)
                {
                    return PhaseControl.Forward;
                }
            }

            // Reached when no row exists or the row allows neither phase; in both cases
            // GetDefaultPhaseControl returns Forward.
            return GetDefaultPhaseControl(loadType);
        }

        /// <summary>
        /// Helper method to check if load type is supporting specific phase control or not
        /// </summary>
        /// <param name="phaseControl"></param>
        /// <param name="loadType"></param>
        /// <returns> returns true if loadType supports a specific phase control else returns false</returns>
        public static bool CheckCompatiblityOfPhaseControlToLoadType(PhaseControl phaseControl, LoadType loadType)
        {
            // Only a matching row can refuse: a load type without a row, or a phaseControl other
            // than AutoDetect, Forward or Reverse, yields true.
            PhaseControlToLoadTypeCompatibility loadTypeToPhaseControlMaps = LoadTypeToPhaseControlMaps
               .FirstOrDefault(item => { return item.LoadType == loadType; });

            if (loadTypeToPhaseControlMaps != null)
            {
                switch (phaseControl)
                {
                    case PhaseControl.AutoDetect:
                        if (!loadTypeToPhaseControlMaps.IsAutoDetectPhaseControl)
                        {
                            return false;
                        }
                        break;
                    case PhaseControl.Forward:
                        if (!loadTypeToPhaseControlMaps.IsForwardPhaseControlSupported)
                        {
                            return false;
                        }
                        break;
                    case PhaseControl.Reverse:
                        if (!loadTypeToPhaseControlMaps.IsReversePhaseControlSupported)
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Holds one row of the load-type table, set only by the constructor; LoadType is the key every
    /// PhaseControlHelper query matches on.
    /// </summary>
    internal class PhaseControlToLoadTypeCompatibility
    {
        internal LoadType LoadType { get; private set; }

        internal PhaseControl DefaultPhaseControl { get; private set; }

        internal bool IsForwardPhaseControlSupported { get; private set; }

        internal bool IsReversePhaseControlSupported { get; private set; }

        /// <summary>
        /// Derived rather than stored: true exactly when forward and reverse are both allowed, so a
        /// row with only one flag set never offers auto-detect.
        /// </summary>
        internal bool IsAutoDetectPhaseControl
        {
            get
            {
                return IsForwardPhaseControlSupported && IsReversePhaseControlSupported;
            }
        }

        internal PhaseControlToLoadTypeCompatibility(LoadType loadType, PhaseControl defaultPhaseControl, bool isForwardPhaseControlSupported, bool isReversePhaseControl)
        {
            LoadType = loadType;
            DefaultPhaseControl = defaultPhaseControl;
            IsForwardPhaseControlSupported = isForwardPhaseControlSupported;
            IsReversePhaseControlSupported = isReversePhaseControl;
        }

    }
}
