/*
 * Reports an error for an Area with daylighting always enabled that still has daylighting preset
 * assignments outside scenes. ValidateRule gathers the user-facing paths of all such assignments
 * into one semicolon-separated list. It returns a ValidationError carrying that list and the
 * Area's path, or null when there are none. Create builds the rule for Area targets with ERROR
 * severity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Daylighting PAs are not supported in Areas with daylighting always enabled
    /// </summary>
    internal class AreaWithDaylightingAlwaysEnabledAndPresetAssignmentsOfDaylightingType : PostValidationBusinessRuleBase
    {
        #region Constructor, Factory Methods

        /// <summary>
        /// Constructor
        /// </summary>
        AreaWithDaylightingAlwaysEnabledAndPresetAssignmentsOfDaylightingType()
            : base(typeof(Area), true, I18NStringKey.FAILED_AREA_DAYLIGHTINGALWAYSENABLED_DAYLIGHTED_PAS_VALIDATION, BusinessRuleSeverity.Error)
        {
            //do nothing
        }

        /// <summary>
        /// Return an instance of this class.
        /// </summary>
        /// <returns>New instance</returns>
        public static AreaWithDaylightingAlwaysEnabledAndPresetAssignmentsOfDaylightingType Create()
        {
            return new AreaWithDaylightingAlwaysEnabledAndPresetAssignmentsOfDaylightingType();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Daylighting PAs are not supported in Areas with daylighting always enabled.
        /// </summary>
        /// <param name="target">Target on which this rule is to be validated</param>
        /// <returns><b>ValidationError</b> instance</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // Targets that are not Areas always pass.
            if (target is Area)
            {
                Area area = target as Area;
                
                // Regions are not excluded here, unlike in the daylighting scene rule.
                if (area.DaylightingAlwaysEnabled)
                {
                    StringBuilder paths = new StringBuilder();
                    foreach (PresetAssignment presetAssignment in area.GetAllAssociatedPresetAssignmentsWithoutDBHit())
                    {
                        // An assignment counts only when all three hold: its parent is not a
                        // Scene, it sets a color level, and it belongs to the daylighting group.
                        if (!(presetAssignment.BelridorParent is Scene) &&
                            presetAssignment.AssignmentCommandType == AssignmentCommandType.SetColorLevel &&
                            presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.AreaScene)
                        {
                            // Each path is followed by "; ", so every entry, the last one
                            // included, ends with the separator.
                            paths.Append(presetAssignment.Path.UserUnderstandablePath + "; ");
                        }
                    }
                    if (paths.Length > 0)
                    {
                        // Dropping the final two characters removes the trailing separator; "A/B;
                        // A/C; " becomes "A/B; A/C".
                        paths.Remove(paths.Length - 2, 2);
                        return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.FAILED_AREA_DAYLIGHTINGALWAYSENABLED_DAYLIGHTED_PAS_VALIDATION_DETAILS, area.Path.UserUnderstandablePath, paths.ToString()), errorMessage, severity);
                    }
                }
            }
            // Null signals that the rule holds, including when no assignment matched.
            return null;
        }

        #endregion
    }
}
