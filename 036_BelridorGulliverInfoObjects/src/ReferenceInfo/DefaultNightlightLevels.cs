/*
 * Supplies the default nightlight levels through one shared instance, which the static field
 * creates once. The list holds a Level of 25 and a SwitchedLevel of 100, both with unknown control
 * and command.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class DefaultNightlightLevels
    {
        private static readonly DefaultNightlightLevels instance = new DefaultNightlightLevels();

        private List<ControlCommandParameterValue> defaultNightlightLevelsList;

        public static DefaultNightlightLevels Instance
        {
            get { return instance; }
        }

        public List<ControlCommandParameterValue> DefaultNightlightLevelsList
        {
            // The live shared list is returned, so edits made by any caller persist for all
            // callers.
            get { return defaultNightlightLevelsList; }
        }

        private DefaultNightlightLevels()
        {
            LoadMapping();
        }

        private void LoadMapping()
        {
            defaultNightlightLevelsList = new List<ControlCommandParameterValue>();
            ControlCommandParameterValue levelParameterValue = new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 25);
            defaultNightlightLevelsList.Add(levelParameterValue);
            ControlCommandParameterValue switchLevelParameterValue = new ControlCommandParameterValue(AssignmentCommandParameterType.SwitchedLevel, 100);
            defaultNightlightLevelsList.Add(switchLevelParameterValue);
        }
    }
}
