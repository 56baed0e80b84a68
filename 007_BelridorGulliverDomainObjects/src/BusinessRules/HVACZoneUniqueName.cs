/*
 * Rejects a new name for a zone carrying an HVAC load type when another HVAC zone already uses it,
 * compared case-insensitively. The scope depends on the zone's Area: without a TemplateID it is
 * every HVAC zone in the project, and with one it is the HVAC zones of all leaf areas sharing that
 * TemplateID. Failure is reported by returning false, and the message key is chosen to match the
 * scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// HVACZoneUniqueName business rule is to verify HVACzone name(across project) does not exist while updating name.
    /// </summary>
    internal class HVACZoneUniqueName : PreValidationBusinessRuleBase
    {
        #region Constructors

        private HVACZoneUniqueName( Type domainObjectType,
                                            String propertyName,
                                            I18NStringKey errorMessageStringKey )
            : base( domainObjectType, propertyName, errorMessageStringKey )
        {
            // A rejection always carries the duplicate-name error code.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DuplicateName;
        }
        #endregion

        #region Public

        /// <summary>
        /// Creates the business rule instance.
        /// </summary>
        /// <param name="domainObjectType">DomainObjectType of command.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>HVACZoneUniqueName.</returns>
        public static HVACZoneUniqueName Create( Type domainObjectType, String propertyName,
                                 I18NStringKey errorMessageStringKey )
        {
            return new HVACZoneUniqueName( domainObjectType, propertyName, errorMessageStringKey );
        }
        #endregion

        #region Protected

        /// <summary>
        /// Validates the HVAC zone no overlapping name rule.
        /// </summary>
        /// <param name="target">The IDomainObject.</param>
        /// <param name="propertyValue">Name of HVACZone getting updated.</param>
        /// <returns><c>true</c> if validation passes; <c>false</c> otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The key is reset on every call because the template branch overwrites this field.
            // Without the reset, a later project-wide failure would show the template message.
            errorMessageStringKey = EngravingStringKeys.HVACZONE_ALREADY_EXISTS;
            Zone currentZone = ( Zone ) target;
            Area currentZoneArea = currentZone.GetAncestorObject( ObjectType.Area ) as Area;
            // Zones with no HVAC load type pass without any lookup.
            if( ContainHVACLoadtype( currentZone.LoadTypes ) )
            {
                Project project = Project.Fetch();
                // When the zone's Area has no TemplateID, the name is compared against every HVAC
                // zone in the project.
                if( currentZoneArea.TemplateID == null )
                {
                    List<Zone> existingHVACZoneList = project.GetAllHVACZonesInProject();
                    if (DoesDuplicateNameExists(currentZone, propertyValue, existingHVACZoneList))
                    {
                        return false;
                    }
                }
                else if ( currentZoneArea.TemplateID.HasValue )
                {
                    // Gathers the HVAC zones from every leaf area that shares this area's
                    // TemplateID, including this area itself.
                    List<Zone> zoneListInExampleArea =
                        project.GetRootArea()
                               .GetAllLeafAreas( false )
                               .Where( area => area.TemplateID == currentZoneArea.TemplateID )
                               .SelectMany( t => t.GetZones() )
                               .Where( p => p.LoadTypes.Any( ( loadType ) => loadType.IsHvac() ) )
                               .ToList();
                    if( DoesDuplicateNameExists( currentZone, propertyValue, zoneListInExampleArea ) )
                    {
                        // The field is switched to the template-specific message only when a
                        // duplicate is found among areas with the same template.
                        this.errorMessageStringKey = EngravingStringKeys.SAME_TEMPLATE_AREAS_CONTAIN_HVACZONE_WITH_SAME_NAME;
                        return false;
                    }

                }
                }
            return true;
        }

        private Boolean ContainHVACLoadtype( System.Collections.ObjectModel.ReadOnlyCollection<LoadType> loadtypes )
        {
            // True when at least one load type reports IsHvac.
            return loadtypes.Any( ( loadType ) => loadType.IsHvac() );
        }

        #endregion
        #region Private
        /// <summary>
        /// The zone being renamed is removed from the given list so that it is not matched against
        /// itself; note that this changes the caller's list. The new value is cast to string and
        /// compared with the current culture, ignoring case, so "Lobby" and "LOBBY" count as
        /// duplicates. The loop stops at the first match.
        /// </summary>
        public static Boolean DoesDuplicateNameExists( Zone currentZone, object propertyValue, List<Zone> zones )
        {
            Boolean hvacZoneExists = false;
            Area currentZoneArea = currentZone.GetAncestorObject( ObjectType.Area ) as Area;
            zones.Remove( currentZone );
            if( zones != null )
            {
                foreach( Zone zone in zones )
                {
                    if( zone.Name.Equals( (string)propertyValue, StringComparison.CurrentCultureIgnoreCase ) )
                    {
                        hvacZoneExists = true;
                        break;
                    }
                }
            }
            return hvacZoneExists;
        }

        #endregion
    }//class
}//namespace
