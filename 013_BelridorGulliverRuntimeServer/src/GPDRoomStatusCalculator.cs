/*
 * Derives a hotel room's guest-presence status from three job variables found among a composite
 * monitor's children: the guest presence detection state, the guest room status and which key was
 * used last. Each child's cached value is an object id, and the runtime object map gives that id's
 * name, which is the state text. The three texts are mapped through configuration dictionaries to
 * enums and combined into a GPDRoomStatusEnum. The result is emitted and written to MonitorCache
 * only when all three variables are known and the status differs from the cached one.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Class GPDRoomStatusCalculator
    /// </summary>
    class GPDRoomStatusCalculator : IMonitorValueCalculateStrategy
    {
        #region Variables

        /// <summary>
        /// Shared across calls and returned by reference, and each
        /// CalculateChildCompositeMonitorValues call empties and refills it.
        /// </summary>
        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion Variables

        #region Implementation of ICompositeMonitorValueCalculator

        /// <summary>
        /// Calculates all the child monitor values
        /// </summary>
        /// <param name="monitorId"></param>
        /// <returns>List<MonitorValue></returns>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetValue(monitorId);
            return calculatedValues;
        }

        /// <summary>
        /// Initializes the parameters that are based on the results of the current calculation
        /// </summary>
        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }

        /// <summary>
        /// This method calculates the value of GPD room status and stores it.
        /// </summary>
        /// <param name="monitorId"></param>
        private void GetValue(MonitorIdentifier monitorId)
        {
            string GPD_State = null;
            string PMS_State = null;
            string LastKeyUsed_State = null;

            // Dictionary of <uint ObjId, string VariableName>.  Object must exist and variable must have a value to exist in the dictionary.
            Dictionary<uint, string> objectIdToNameMap = ServiceLocator.Instance.RuntimeObjectManager.ObjectIdToNameMap;
       
            // To Convert the job variables to lower case for Addtoustomchange as Getcustomest will have lower case by default
            string GPDVariableName = GulliverConfiguration.Instance.GuestPresenceDetectionVariable.ToLower();
            // The names are lowered so they compare with the lowered map entries below regardless
            // of case.
            string GuestRoomStatusVariableName = GulliverConfiguration.Instance.GuestRoomStatusVariable.ToLower();
            string LastKeyUsedVariableName= GulliverConfiguration.Instance.LastKeyUsedVariable.ToLower();

            // Iterate through all the variables in composite identifier.
            foreach (LeafMonitorIdentifierWithSubsystemData childId in (monitorId as CompositeMonitorIdentifier).ChildMonitorIdentifiers)
            {
                MonitorValue monitorValueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(childId);
                if (monitorValueInCache != null && monitorValueInCache.ParameterValue != null)
                {
                    // The child's value is itself an object id, which is used below to look up the
                    // state name.
                    uint value = Convert.ToUInt32(monitorValueInCache.ParameterValue);

                    // Verify that the job variable exists for each job variable we will use in our calculation. If found, also verify that the variable has a value.
                    // If found, get its value from the dictionary. The following if statements will handle each variable separately.
                    
                    if (objectIdToNameMap.ContainsKey(childId.ObjectId))
                    {
                        string outObjectIdToName  =objectIdToNameMap[childId.ObjectId].ToLower();
                        // A child matches a variable either by exact name or by the pattern built
                        // from configuration. Because of the else-if chain, the first matching
                        // variable wins. A later child that matches the same variable overwrites
                        // the earlier state.
                        if (outObjectIdToName == GPDVariableName || IsValidVariable(outObjectIdToName, GPDVariableName))
                        {
                            // The indexer throws KeyNotFoundException if the value is not an
                            // object id present in the map.
                            GPD_State = objectIdToNameMap[value];
                        }
                    
                        else if (outObjectIdToName == GuestRoomStatusVariableName|| IsValidVariable(outObjectIdToName, GuestRoomStatusVariableName))
                        {
                          PMS_State = objectIdToNameMap[value];
                        }
                        
                        else if (outObjectIdToName == LastKeyUsedVariableName || IsValidVariable(outObjectIdToName, LastKeyUsedVariableName))
                        {
                            LastKeyUsed_State= objectIdToNameMap[value];
                        }
                    }
                }
            }

            // If any of the three states is missing, nothing is emitted and the cached status
            // stays unchanged.
            if (GPD_State!=null && PMS_State!=null && LastKeyUsed_State !=null)
            {
                 GPDRoomStatusEnum GPDRoomState = GetRoomStatus(GPD_State, PMS_State, LastKeyUsed_State);

                MonitorValue monitorValueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
                // A cached entry with a null value also counts as different, so the first computed
                // status is always emitted.
                if (monitorValueInCache == null ||(monitorValueInCache != null
                    && (GPDRoomStatusEnum?)monitorValueInCache.ParameterValue != GPDRoomState))
                {
                    MonitorValue calcValue = new MonitorValue(monitorId, GPDRoomState);
                    this.calculatedValues.Add(calcValue);

                    //This is just to ensure that the value goes inside the cache so that the subsequent logic downstream can pick the value from the cache
                    Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(calcValue);
                }
            }
        }

        /// <summary>
        /// This method returns the value for GPD_Room_State
        /// </summary>
        private GPDRoomStatusEnum GetRoomStatus(string GPD_State,string PMS_State,string LastKeyUsed_State)
        {
            // Undefined is the fallback whenever the lookups or the combination of states give no
            // defined status.
            GPDRoomStatusEnum GPDRoomState = GPDRoomStatusEnum.Unknown;
            GuestPresenceDetectionEnum GPSDDetectionState = GuestPresenceDetectionEnum.Unknown;
            GuestRoomStatusEnum GuestRoomState = GuestRoomStatusEnum.Unknown;
            LastKeyUsedByEnum LastKeyUsedState = LastKeyUsedByEnum.Unknown;
           
            // Value for GPD_Room_State variable will change based on value for other 3 variables
            if (GulliverConfiguration.Instance.GuestPresenceDetectionStates.TryGetValue(GPD_State, out GPSDDetectionState)&& GulliverConfiguration.Instance.GuestRoomStatusStates.TryGetValue(PMS_State,out GuestRoomState) && GulliverConfiguration.Instance.LastKeyUsedByStates.TryGetValue(LastKeyUsed_State, out LastKeyUsedState))
            {
                // Any guest room status other than Unoccupied, including Undefined, takes the
                // occupied branch.
                if (GuestRoomState == GuestRoomStatusEnum.CheckedOut)
                {
                    switch (GPSDDetectionState)
                    {
                        //GPD inactive and PMS Unoccupied 
                        case GuestPresenceDetectionEnum.Unoccupied:
                            {
                                // Example: room Unoccupied, presence Inactive and last key
                                // PresenceSensor give UnoccupiedSecure, and any other last key
                                // gives UnoccupiedChecked.
                                if (LastKeyUsedState == LastKeyUsedByEnum.PresenceSensor)
                                {
                                    GPDRoomState = GPDRoomStatusEnum.UnoccupiedSecure;
                                }
                                else
                                {
                                    GPDRoomState = GPDRoomStatusEnum.UnoccupiedChecked;
                                }
                                break;
                            }
                        //GPD active and PMS Unoccupied 
                        case GuestPresenceDetectionEnum.Occupied:
                            {
                                // Presence is detected in a room recorded as unoccupied, whatever
                                // key was used last.
                                GPDRoomState = GPDRoomStatusEnum.UnoccupiedNeedsCheck;
                                break;
                            }
                        // Presence states other than Active and Inactive, such as NonExistent,
                        // give Undefined.
                        default:
                            {
                                GPDRoomState = GPDRoomStatusEnum.Unknown;
                                break;
                            }
                    }
                }
                else
                {
                    switch (GPSDDetectionState)
                    {
                        //GPD inactive and PMS Occupied 
                        case GuestPresenceDetectionEnum.Unoccupied:
                            {
                                // Example: room Occupied, presence Inactive and last key
                                // PresenceSensor give ManualOccupiedSecure, and any other last key
                                // gives OccupiedSecure.
                                if (LastKeyUsedState == LastKeyUsedByEnum.PresenceSensor)
                                {
                                    //GPD: Manually Cleared and PMS: Occupied 
                                    GPDRoomState = GPDRoomStatusEnum.ManualOccupiedSecure;
                                }
                                else
                                {
                                    GPDRoomState = GPDRoomStatusEnum.OccupiedSecure;
                                }
                                break;
                            }
                        //GPD active and PMS Occupied 
                        case GuestPresenceDetectionEnum.Occupied:
                            {
                                // Presence is still active in an occupied room, whatever key was
                                // used last.
                                GPDRoomState = GPDRoomStatusEnum.OccupiedNeedsToSecure;
                                break;
                            }
                        default:
                            {
                                GPDRoomState = GPDRoomStatusEnum.Unknown;
                                break;
                            }
                    }
                }
            }
            else
            {
                GPDRoomState = GPDRoomStatusEnum.Unknown;
            }
            return GPDRoomState;
        }

        /// <summary>
        /// This method will check for the current variable is matching with regex
        /// </summary>
        private bool IsValidVariable(string variableName,string gpdVariableName)
        {
            // The pattern is rebuilt from configuration on every call, once for each child and
            // variable checked.
            string RegexForGPDVariables = GulliverConfiguration.Instance.GenerateRegexForGPDVariable(gpdVariableName);
            return System.Text.RegularExpressions.Regex.IsMatch(variableName, RegexForGPDVariables);
        }

        /// <summary>
        /// CalculateValue
        /// </summary>
        /// <param name="id"></param>
        /// <returns>object</returns>
        public object CalculateValue(MonitorIdentifier id)
        {
            // Only the composite entry point is supported, and single-value calculation always
            // throws.
            throw new Exception(stringManager.GetExceptionString(I18NStringKeys.MethodNotImplementedErrorMsg, new object[] { "GPDRoomStatusCalculator", "CalculateValue" }));
        }

        #endregion Implementation of ICompositeMonitorValueCalculator
    }
}
