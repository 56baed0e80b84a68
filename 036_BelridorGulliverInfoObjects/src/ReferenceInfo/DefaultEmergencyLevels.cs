/*
 * Supplies the default emergency levels through one shared instance, which the static field
 * creates once. The list holds a Level of 100 and a SwitchedLevel of 100. Both are built with the
 * two-argument constructor, so their control and command are unknown.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class DefaultEmergencyLevels
    {
        private static readonly DefaultEmergencyLevels instance = new DefaultEmergencyLevels();


        private List<ControlCommandParameterValue> defaultEmergencyLevelList;

        public static DefaultEmergencyLevels Instance
        {
            get { return instance; }
        }

        public List<ControlCommandParameterValue> DefaultEmergencyLevelList
        {
            // The live shared list is returned, not a copy, so a change made by any caller is seen
            // by every later caller.
            get { return defaultEmergencyLevelList; }
        }

        private DefaultEmergencyLevels()
        {
            LoadMapping();
        }

        private void LoadMapping()
        {
            defaultEmergencyLevelList = new List<ControlCommandParameterValue>();
            ControlCommandParameterValue parameterValue = new ControlCommandParameterValue(AssignmentCommandParameterType.Level,
                                                                                            100);
            defaultEmergencyLevelList.Add(parameterValue);
            ControlCommandParameterValue switchedParameterValue = new ControlCommandParameterValue(AssignmentCommandParameterType.SwitchedLevel,
                                                                                                    100);
            defaultEmergencyLevelList.Add(switchedParameterValue);
        }
    }
}
