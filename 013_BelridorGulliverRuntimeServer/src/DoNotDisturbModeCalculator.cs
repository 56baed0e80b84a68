/*
 * Computes a room's do-not-disturb mode as a composite monitor value. It finds the child variable
 * whose object name matches the configured do-not-disturb name, exactly or through a generated
 * regex. That variable's cached value is read as an object id, and the object's name is mapped to
 * a mode through configuration. A value is emitted, and written back to the monitor cache, only
 * when it differs from the cached one. Results go into one list that is cleared on each call and
 * returned by reference.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.RuntimeServer
{
    class DoNotDisturbModeCalculator : IMonitorValueCalculateStrategy
    {
        /// <summary>
        /// Returned to callers as is, so the next calculation clears what an earlier caller
        /// received.
        /// </summary>
        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();

            GetValue(monitorId);

            return calculatedValues;
        }

        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }

        void GetValue(MonitorIdentifier monitorId)
        {
            string dndVariableName = null;
            Dictionary<uint, string> objectIDToNameMap = ServiceLocator.Instance.RuntimeObjectManager.ObjectIdToNameMap;
            string gpdVariableName = GulliverConfiguration.Instance.DoNotDisturb.ToLower();

            // Throws InvalidCastException unless the identifier is composite and every child
            // carries subsystem data.
            foreach (LeafMonitorIdentifierWithSubsystemData monitorIdentifier in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                // The value is converted for every child visited, before the name check; the loop
                // stops at the first child whose name matches.
                uint variableValue = System.Convert.ToUInt32(Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorIdentifier).ParameterValue);
              
                // We compare with the gpdTable variables names to detrmine the DND states with the help of wildcard
                if (objectIDToNameMap.ContainsKey(monitorIdentifier.ObjectId))
                {
                     string variableName = objectIDToNameMap[monitorIdentifier.ObjectId].ToLower();
                     // Both names are lowercased, so matching ignores case; the regex allows
                     // wildcard variable names.
                     if (variableName == gpdVariableName || IsValidVariable(variableName, gpdVariableName))
                     {
                         // The matched variable's value is itself an object id: if it holds 57,
                         // the state name is the map entry for id 57; an id missing from the map
                         // throws KeyNotFoundException.
                         dndVariableName = objectIDToNameMap[variableValue];
                        break;
                     }
                }
            }

            // If fails to find the variable that tell us the current DND state, don't change the existing DND state.
            if (dndVariableName != null)
            {
                DoNotDisturbModeEnum doNotDisturbModeValue = GetDoNotDisturbMode(dndVariableName);
                MonitorValue existingValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);

                // Comparing as nullable enums means an unchanged mode emits nothing and leaves the
                // cache as it is.
                if (existingValue == null || (DoNotDisturbModeEnum?)existingValue.ParameterValue != doNotDisturbModeValue)
                {
                    MonitorValue monitorValue = new MonitorValue(monitorId, doNotDisturbModeValue);

                    calculatedValues.Add(monitorValue);
                    Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(monitorValue);
                }
            }
        }

        private DoNotDisturbModeEnum GetDoNotDisturbMode(string dndState)
        {
             DoNotDisturbModeEnum mode;
            // The name keeps its original case, so matching here follows the configured
            // dictionary's comparer; unknown names fall back to Off.
            if (!GulliverConfiguration.Instance.DoNotDisturbModeStates.TryGetValue(dndState, out mode)) 
                mode = DoNotDisturbModeEnum.Disable;

            return mode;
        }

        private bool IsValidVariable(string variableName ,string gpdVariableName)
        {
            string regexPattern = GulliverConfiguration.Instance.GenerateRegexForGPDVariable(gpdVariableName);
            return Regex.IsMatch(variableName, regexPattern); 
        }

        public object CalculateValue(MonitorIdentifier id)
        {
            // Always throws: this strategy only produces child composite values.
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.InternalError002002, new object[]{"DoNotDisturbModeCalculator","CalculateValue"}));
        }
    }
}
