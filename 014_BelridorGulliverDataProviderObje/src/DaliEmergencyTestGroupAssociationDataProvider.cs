/*
 * Produces association records that link emergency driver controllers and emitter controllers to
 * the DALI emergency test group assigned to them. It derives from the list base so it can name two
 * source types, and both kinds of controller go through the same filter and builder.
 * IsObjectToBeWritten drops any controller whose group reference is null. GetDataObjects wraps
 * each remaining controller in exactly one record, so a controller yields zero or one association
 * row.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// This data provider derives the DaliEmergencyTestGroup of EC which in turn tells the us about the assocaition between the EC and the group it belongs to.
    /// </summary>
    public class DaliEmergencyTestGroupAssociationDataProvider : DataProviderListBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DaliEmergencyTestGroupAssociationDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds)
        {
        }

        #endregion Public methods

        #region Public properties

        /// <summary>
        ///     The domain types that this provider considers for extraction
        /// </summary>
        public override List<ObjectType> SourceDomainObjectTypes
        {
            // A new list is built on every read, so a caller that changes the returned list cannot
            // change the types seen by later reads.
            get
            {
                // EC (gets child when a ED is iterated) and ED are taken for iteration as both are members of the EC and can have a DALI group set on them to contribute to test group results.
                return new List<ObjectType> { ObjectType.EMERGENCY_DRIVER_CONTROLLER, ObjectType.EmitterController };
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        ///     Filter the Object List.  Any ECs that are not assigned to the DALI test group(s) will not be added to the data.
        /// </summary>
        /// <param name="domainObject">DomainObject to examine</param>
        /// <returns>TRUE to WRITE, FALSE to IGNORE</returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // The base check runs first and && short-circuits, so the cast is reached only for
            // objects the base accepts. Both listed types must be ZonableControllerBase objects,
            // or the cast throws.
            return base.IsObjectToBeWritten(domainObject)
                && ((ZonableControllerBase)domainObject).DaliEmergencyTestGroupAssignedTo != null;
        }

        /// <summary>
        /// Association of each EC with at most one group. This is how EC gets a test result. Relationship mapping.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // The group is not checked again here; this relies on the filter above having rejected
            // controllers without one.
            return new List<IDataObject>() { new DaliEmergencyTestGroupAssociationData(domainObject) };
        }

        #endregion Protected methods
    }
}
