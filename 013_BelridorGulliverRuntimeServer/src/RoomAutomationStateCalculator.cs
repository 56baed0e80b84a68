/*
 * Computes a room's automation state from a composite monitor identifier. It finds the first child
 * whose object name matches the configured reference name, either exactly or by a pattern built
 * from it. That child's cached value is taken as an object id, and the name of that object becomes
 * the area name. The area name is translated through the configured state table. A value is
 * returned, and written to the monitor cache, only when it differs from the cached one.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.RuntimeServer
{
    class RoomAutomationStateCalculator : IMonitorValueCalculateStrategy
    {
        #region Private Fields

        /// <summary>
        /// Returned directly by CalculateChildCompositeMonitorValues and cleared at the start of
        /// every call, so a caller must use its contents before the next call on this instance.
        /// </summary>
        List<MonitorValue> calculatedValues = new List< MonitorValue>();
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion

        #region IMonitorValueCalculateStrategy Members

        /// <summary>
        /// Returns zero or one value: the list is empty when no child matches or the state is
        /// unchanged.
        /// </summary>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetValue(monitorId);
            return calculatedValues;
        }

        #endregion

        #region Private Functions

        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }

        private void GetValue(MonitorIdentifier monitorId)
        {
            // Generally the reference is only one in an area, but in DGP \ Advanced areas will have more than one.
            // This implementation will use the first valid area DGP as the only reference
            // 1. Get the area name
            string gpdAreaName = null;
            Dictionary<UInt32, string> objectIds = ServiceLocator.Instance.RuntimeObjectManager.ObjectIdToNameMap;
            // The reference and each object name are both lowercased, so the exact comparison and
            // the generated pattern work on lowercase text.
            string roomAutomationStateReference = GulliverConfiguration.Instance.RoomAutomationState.ToLower();
            // The cast requires a CompositeMonitorIdentifier whose children are all
            // LeafMonitorIdentifierWithSubsystemData; anything else throws InvalidCastException.
            foreach (LeafMonitorIdentifierWithSubsystemData refDGPId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                if (objectIds.ContainsKey(refDGPId.ObjectId))
                {
                    string dGPName = objectIds[refDGPId.ObjectId].ToLower();
                    if (dGPName == roomAutomationStateReference || IsValidVariable(dGPName, roomAutomationStateReference))
                    {
                        // The child's cached value holds the object id of the selected area. It is read
                        // only for the matching child.
                        UInt32 DGPIndex = Convert.ToUInt32(Singleton<MonitorCache>.Instance.GetLastUpdatedValue(refDGPId).ParameterValue);
                        // The first matching child wins and later children are not examined.
                        objectIds.TryGetValue(DGPIndex, out gpdAreaName);
                        break;
                    }
                }
            }

            if (gpdAreaName != null)
            {
                // 2. if area name is available - translate it with the configuration file
                RoomAutomationStateEnum state = GetRoomAutomationState(gpdAreaName);
                // 3. update the value to proxies.
                MonitorValue oldValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
                // Unboxing a null parameter value gives a null state, which never equals state, so
                // a missing cached value and a null parameter both cause a new value. Example: if
                // the cached state equals the translated state, nothing is added and the cache is
                // left untouched.
                if (!(oldValue != null && (RoomAutomationStateEnum?)oldValue.ParameterValue == state))
                {
                    MonitorValue monitorValue = new MonitorValue(monitorId, state);
                    calculatedValues.Add(monitorValue);
                    Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(monitorValue);
                }
            }
        }

        private RoomAutomationStateEnum GetRoomAutomationState(string roomAutomationState)
        {
            RoomAutomationStateEnum state;
            // The lookup uses the area name as stored in the object map, not lowercased; a name
            // absent from the table maps to Undefined.
            if (!GulliverConfiguration.Instance.RoomAutomationStates.TryGetValue(roomAutomationState, out state))
            {
                state = RoomAutomationStateEnum.Unknown;
            }
            return (state);
        }

        private bool IsValidVariable(string variableName, string gpdVariableName)
        {
            // Regex.IsMatch succeeds if the configured pattern matches any part of the name,
            // unless the pattern anchors itself.
            string regexVariableName = GulliverConfiguration.Instance.GenerateRegexForGPDVariable(gpdVariableName);
            return Regex.IsMatch(variableName, regexVariableName);
        }
        #endregion

        #region IMonitorValueCalculateStrategy Members


        public object CalculateValue(MonitorIdentifier id)
        {
            // Only the composite path is supported; this method always throws.
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.Exception_MethodNotSupported, "RoomAutomationStateCalculator", "CalculateValue")); 
        }

        #endregion
    }
}
