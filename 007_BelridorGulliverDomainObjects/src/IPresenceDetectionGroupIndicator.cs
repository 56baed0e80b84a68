using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    #region Interface - IPresenceDetectionGroupIndicator

    /// <summary>
    /// A presence detection group indicator.
    /// </summary>
    public interface IPresenceDetectionGroupIndicator : IDomainObject
    {

        #region Properties

        /// <summary>
        /// Check if the DI should be included by default when creating new PDGroup.
        /// DI may or may not be available for this.
        /// For ex: Ketraslaves, legacy eyes.
        /// </summary>
        bool ShouldContributeToPresenceDetectionByDefault { get; }

        /// <summary>
        /// The rentable space associated with the pd group.
        /// </summary>
        IEnumerable<RentableSpace> AssociatedRentableSpaces { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// This method is used to Get PDGroup PDIndicatorAssociation for the PIR
        /// </summary>
        /// <returns>PDGroupPDIndicatorAssociation</returns>
        IEnumerable<PDGroupPDIndicatorAssociation> GetAssignedPDGroupPDIndicatorAssociations();


        #endregion Methods
    }

    #endregion Interface - IPresenceDetectionGroupIndicator
}
