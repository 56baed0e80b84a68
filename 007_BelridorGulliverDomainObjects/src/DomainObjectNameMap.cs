/*
 * Builds a dictionary from variable and variable-state ids to names. It covers only the variables
 * whose names match a configured GPD setting name or a configured pattern, compared in lower case.
 * A new map is built on every read, so it always reflects the current project.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects
{
    public static class DomainObjectNameMap
    {
        /// <summary>
        /// Maps the the variable ids and the variable state ids of all the variables in the project database to their names.
        /// <para>
        /// See the onConsole() call in the RoomPage DetailPod of the VRTweak for the usage of this method.
        /// </para>
        /// </summary>
        /// <returns>
        /// A map that maps the ids of all the variables and their states to their string names.
        /// </returns>
        public static Dictionary<uint, string> ObjectIDToNameMap
        {
            get
            {
                Dictionary<uint, string> map = new Dictionary<uint, string>();
                // Only the first domain of the project is searched. A project with no domains
                // makes this indexer throw.
                List<Variable> allVars = Project.Fetch().GetDomains()[0].GetAllChildVariables().ToList();

                // This is to fix the issue where there are multiple GPD Settings variables and share the same name in the same project.
                // We need to make sure only one of the GPD setting variables is added to the map..
                // We can't use map for this since it get populated by the same GPD variables objects.
                // So introduced a List to populate the variable names...
                List<string> variableNames = PopulateVariableNameList().ConvertAll(name => name.ToLower());

                // GPD Variables don't have prefined names, so added an escape,
                // Regex need to be applied to GPD variables in the else part.
                List<string> regexs = GulliverConfiguration.Instance.GenerateRegexForGPDVariables(variableNames);

                foreach (Variable variable in allVars)
                {
                    // Here we check to see if the variable name maps to anyone of the names defined
                    // in the Gulliver.config.json file's CyteMexDefinitions section. 
                    // This mapping info  was generated from calling the REGEN tool, and stored in the Gulliver.config.json file
                    // as an embedded json string.
                    if (variableNames.Contains(variable.Name.ToLower()) || regexs.Any(pattern => Regex.IsMatch(variable.Name.ToLower(), pattern)))
                    {
                        // Dictionary.Add throws on a duplicate key, so a variable id and a state
                        // id that are equal would end the build with an exception.
                        map.Add(variable.Id, variable.Name);
                        // The states are copied into an array before their ids are added to the
                        // map.
                        VariableState[] states = variable.GetChildVariableStates().ToList().ToArray();

                        foreach (VariableState state in states)
                        {
                            map.Add(state.Id, state.Name);
                        }
                    }
                }
                return map;
            }
        }

        /// <summary>
        /// Returns an up-to-date map that maps the the variable ids and the variable state ids 
        /// of all the variables in the project database to their names.
        /// <para>
        /// See the LoadNameMap() call in the RoomPage DetailPod of the VRTweak for the usage of this method.
        /// </para>
        /// </summary>
        /// <returns>
        /// A map that maps the ids of all the variables and their states to their string names.
        /// </returns>
        public static Dictionary<uint, string> LoadObjectIDToNameMap()
        {
            // Returns a freshly built map on every call, because the property does not cache it.
            return ObjectIDToNameMap;
        }

        /// <summary>
        /// Creates a list of strings with the values of the GPD variable names.
        /// </summary>
        private static List<string> PopulateVariableNameList()
        {
            // Copies the configured names into a new list, so the lowercasing done by the caller
            // works on a separate list.
            List<string> variableNames = new List<string>();
            variableNames.AddRange(GulliverConfiguration.Instance.GpdSettingVariables);

            return variableNames;
        }
    }
}
