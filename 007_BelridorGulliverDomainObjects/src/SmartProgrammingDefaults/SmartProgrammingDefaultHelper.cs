/*
 * Looks up smart programming default templates and decides whether a zone's preset assignment
 * still follows one. Templates come from the provider singleton; each has versions identified by
 * GUID, and each version holds templated preset assignments keyed by control type and command
 * type. A preset counts as templated only if its assignment is found, none of the zone's load
 * types is excluded, and every templated parameter, converted to its integer form, equals the
 * preset's stored value.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults
{
    public static class SmartProgrammingDefaultHelper
    {
        /// <summary>
        /// This matches any version, not just the newest, so presets saved against an older version
        /// still find their template.
        /// </summary>
        public static SmartProgrammingDefaultTemplate? GetTemplateWithGUID(Guid TemplateGUID)
        {
            return Singleton<SmartProgrammingDefaultTemplateProvider>.Instance.SmartProgrammingDefaultTemplates.FirstOrDefault(t => t.Versions.Exists(v => v.VersionGUID.Equals(TemplateGUID)));
        }

        public static TemplatedPresetAssignment? GetTemplatedPresetAssignment(Guid TemplateGUID, ControlType controlType, AssignmentCommandType assignmentCommandType)
        {
            // Flattens all versions of all templates and takes the first with this GUID, or null
            // if none matches.
            var template = Singleton<SmartProgrammingDefaultTemplateProvider>.Instance.SmartProgrammingDefaultTemplates.SelectMany(t => t.Versions.Where(v => v.VersionGUID.Equals(TemplateGUID))).FirstOrDefault();
            if (template == null) return null;

            return template.PresetAssignments.FirstOrDefault(p => p.AssignableControlType == controlType && p.AssignmentCommandType == assignmentCommandType);
        }

        public static bool CanUseSmartProgrammingDefault(Guid TemplateGUID, ControlType controlType, IReadOnlyCollection<LoadType> loadTypes, AssignmentCommandType assignmentCommandType)
        {
            var templatedPresetAssignment = GetTemplatedPresetAssignment(TemplateGUID, controlType, assignmentCommandType);
            // A null exclusion list allows every load type. Otherwise one shared type is enough to
            // refuse: excluded {A} with zone load types {A, B} gives false.
            return templatedPresetAssignment != null && (templatedPresetAssignment.ExcludedLoadTypes == null || !templatedPresetAssignment.ExcludedLoadTypes.Any(p => loadTypes.Contains(p)));
        }

        public static bool IsUsingSmartProgrammingDefault(PresetAssignment presetAssignment)
        {
            // The order matters here. Short-circuiting runs the null and ZONE checks before the
            // cast to Zone and the member reads.
            if (presetAssignment == null || presetAssignment.SmartProgrammingDefaultGUID.Equals(Guid.Empty) || presetAssignment.AssignableObject == null || presetAssignment.AssignableObjectType != AssignObjectType.Zone || !CanUseSmartProgrammingDefault(presetAssignment.SmartProgrammingDefaultGUID, presetAssignment.AssignableObject.ControlType, ((Zone)presetAssignment.AssignableObject).LoadTypes, presetAssignment.AssignmentCommandType))
            {
                return false;
            }

            // This cannot be null, since CanUseSmartProgrammingDefault just found the same
            // assignment.
            var actualTemplatedPresetAssignment = GetTemplatedPresetAssignment(presetAssignment.SmartProgrammingDefaultGUID, presetAssignment.AssignableObject.ControlType, presetAssignment.AssignmentCommandType);
            foreach (var entry in actualTemplatedPresetAssignment!.AssignmentCommandParameters)
            {
                // Only the template's parameters are compared. Extra parameters on the preset do
                // not affect the result, but a missing or differing one returns false.
                if (presetAssignment.ChildAssignmentCommandParameterList.GetAssignmentCommandParameter(entry.Key) == null || presetAssignment.ChildAssignmentCommandParameterList.GetAssignmentCommandParameter(entry.Key).ParameterValue != GetGUIFriendlyValueFromTemplatedPresetAssignment(entry.Key, entry.Value)) return false;
            }

            return true;
        }

        /// <summary>
        /// Turns a template string into the integer the preset stores, and returns -1 for types
        /// with no mapping.
        /// </summary>
        public static int GetGUIFriendlyValueFromTemplatedPresetAssignment(AssignmentCommandParameterType parameterType, string parameterValue)
        {
            var returnValue = -1;

            switch (parameterType)
            {
                case AssignmentCommandParameterType.Level:
                case AssignmentCommandParameterType.Fade:
                case AssignmentCommandParameterType.Delay:
                case AssignmentCommandParameterType.DelayFadeTime:
                case AssignmentCommandParameterType.ThrottleFadeTime:
                    // Convert.ToInt32 throws FormatException on non-numeric text; for example,
                    // "40" gives 40.
                    returnValue = Convert.ToInt32(parameterValue);

                    break;

                case AssignmentCommandParameterType.RightLightTargetRed:
                case AssignmentCommandParameterType.RightLightTargetBlue:
                    returnValue = Utilities.GetCIE1931DatabaseFriendlyValue(Convert.ToDouble(parameterValue));
                    break;

                case AssignmentCommandParameterType.Tune:
                    // bool.Parse accepts "true" or "false" in any case and throws on anything
                    // else.
                    returnValue = bool.Parse(parameterValue) ? 1 : 0;
                    break;

                case AssignmentCommandParameterType.ScaledLevel:
                    // "On" in any case gives 100, and every other text gives 0.
                    returnValue = parameterValue.Equals("On", StringComparison.OrdinalIgnoreCase) ? 100 : 0;
                    break;

                default:
                    returnValue = -1;
                    break;
            }

            return returnValue;
        }

        public static Guid GetTemplateGUID(SmartProgrammingDefaultTemplate template)
        {
            // The newest version is taken to be the last in the list. Last throws
            // InvalidOperationException when Versions is empty.
            return template.Versions.Last().VersionGUID;
        }
    }

    public class SmartProgrammingDefaultTemplateInformation
    {
        public string? SchemaVersion { get; set; }

        public Dictionary<ProjectType, List<SmartProgrammingDefaultTemplate>> Templates { get; set; }
    }

    public class SmartProgrammingDefaultTemplate
    {
        public Dictionary<string, SmartProgrammingDefaultStrings> Languages { get; set; }
        public string DisplayName { get; set; }

        public string DisplayDescription { get; set; }

        public List<SmartProgrammingDefaultTemplateVersion> Versions { get; set; }
    }

    public class SmartProgrammingDefaultStrings
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class SmartProgrammingDefaultTemplateVersion
    {
        public int TemplateVersion { get; set; }

        /// <summary>
        /// A malformed GUID string reads as Guid.Empty instead of failing the file.
        /// </summary>
        [JsonConverter(typeof(GuidConverter))]
        public Guid VersionGUID { get; set; }

        public List<TemplatedPresetAssignment> PresetAssignments { get; set; }
    }
}
