/*
 * Reports an error for an Area that has daylighting always enabled and also owns a daylighting
 * scene. Create builds the rule for Area targets with ERROR severity. ValidateRule returns a
 * ValidationError whose details name the Area's path and the offending scene, or null when the
 * Area passes.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Daylighting scenes are not supported in Areas with daylighting always enabled
    /// </summary>
    internal class AreaWithDaylightingAlwaysEnabledAndDaylightingScenes : PostValidationBusinessRuleBase
    {
        #region Constructor, Factory Methods

        /// <summary>
        /// Constructor
        /// </summary>
        AreaWithDaylightingAlwaysEnabledAndDaylightingScenes()
            : base(typeof(Area), true, I18NStringKey.FAILED_AREA_DAYLIGHTINGALWAYSENABLED_DAYLIGHTED_SCENE_VALIDATION, BusinessRuleSeverity.Error)
        {
            //do nothing
        }

        /// <summary>
        /// Return an instance of this class.
        /// </summary>
        /// <returns>New instance</returns>
        public static AreaWithDaylightingAlwaysEnabledAndDaylightingScenes Create()
        {
            return new AreaWithDaylightingAlwaysEnabledAndDaylightingScenes();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Daylighting scenes are not supported in Areas with daylighting always enabled.
        /// </summary>
        /// <param name="target">Target on which this rule is to be validated</param>
        /// <returns><b>ValidationError</b> instance</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // Targets that are not Areas always pass.
            if (target is Area)
            {
                Area area = target as Area;
                // Regions and Areas without a scene controller are not checked; the null test also
                // guards the scene lookup below.
                if (!area.IsRegion && area.DaylightingAlwaysEnabled && area.SceneController != null)
                {
                    foreach (Scene scene in area.SceneController.GetChildScenes())
                    {
                        // The first daylighting scene found ends the search, so only one scene is
                        // named in the details even when several exist.
                        if (scene.IsDaylightingScene)
                        {
                            return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.FAILED_AREA_DAYLIGHTINGALWAYSENABLED_DAYLIGHTED_SCENE_VALIDATION_DETAILS, area.Path.UserUnderstandablePath, scene.Name), errorMessage, severity);
                        }
                    }
                }
            }
            // Null signals that the rule holds.
            return null;
        }

        #endregion
    }
}
