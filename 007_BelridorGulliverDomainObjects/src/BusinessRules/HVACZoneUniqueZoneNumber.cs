/*
 * Rejects a zone number for a zone carrying an HVAC load type when another zone in the same Area
 * already uses that number. Failure is reported by returning false with a duplicate-zone-number
 * error code.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// HVACZoneUniqueZoneNumber ensures that the zone number for the HVAC Zone is unique amongst the other zones in the same Area
    /// </summary>
    internal class HVACZoneUniqueZoneNumber : PreValidationBusinessRuleBase
    {
        #region Constructors

        private HVACZoneUniqueZoneNumber( Type domainObjectType,
                                            String propertyName,
                                            I18NStringKey errorMessageStringKey )
            : base( domainObjectType, propertyName, errorMessageStringKey )
        {
            // A rejection always carries the duplicate-zone-number error code.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DUPLICATE_ZONE_NUMBER;
        }
        #endregion

        #region Public

        /// <summary>
        /// Creates the business rule instance.
        /// </summary>
        /// <param name="domainObjectType">DomainObjectType of command.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>HVACZoneUniqueZoneNumber.</returns>
        public static HVACZoneUniqueZoneNumber Create( Type domainObjectType, String propertyName,
                                 I18NStringKey errorMessageStringKey )
        {
            return new HVACZoneUniqueZoneNumber( domainObjectType, propertyName, errorMessageStringKey );
        }
        #endregion

        #region Protected

        /// <summary>
        /// Validates the HVAC Zone Number
        /// </summary>
        /// <param name="target">The IDomainObject.</param>
        /// <param name="propertyValue">Zone Number Property being validated.</param>
        /// <returns><c>true</c> if validation passes; <c>false</c> otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {            
            Zone currentZone = ( Zone ) target;
            // Because && short-circuits, zones with no HVAC load type never reach the number
            // comparison.
            if( ContainHVACLoadtype( currentZone.LoadTypes ) && DoesDuplicateNameExists( currentZone, propertyValue ) )
            {
                return false;
            }
            return true;
        }

        private Boolean ContainHVACLoadtype( System.Collections.ObjectModel.ReadOnlyCollection<LoadType> loadtypes )
        {
            // True when at least one load type reports IsHvac.
            return loadtypes.Any((loadType) => loadType.IsHvac());
        }

        #endregion
        #region Private
        /// <summary>
        /// Despite its name, this method compares zone numbers. The value is turned into text and
        /// then parsed with Convert.ToUInt32, so "12" becomes 12, non-numeric text throws
        /// FormatException, and "-1" throws OverflowException. Every zone in the nearest Area
        /// ancestor is compared, not only HVAC zones, after the zone itself is removed from the
        /// copied list.
        /// </summary>
        public static Boolean DoesDuplicateNameExists( Zone currentZone, object propertyValue )
        {
            var zoneList = (currentZone.GetAncestorObject( ObjectType.Area ) as Area).GetZones().ToList();
            var newZoneNumber = Convert.ToUInt32( propertyValue.ToString() );
            zoneList.Remove( currentZone );
            return zoneList.Any( z => z.ZoneNumber == newZoneNumber );
        }

        #endregion
    }//class
}//namespace
