/*
 * Turns preset assignments whose processor command type is daylighting time-scheduled preset into
 * DaylightingTspParameterData records. DaliEmergencyTestParameterDataProvider reads the same
 * preset assignments but keeps the DALI emergency test command type, so a single assignment can
 * pass at most one of the two filters.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DaylightingTspParameter Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DaylightingTspParameterDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DaylightingTspParameterDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds)
        {
        }

        #endregion Public methods

        #region Public properties

        /// <summary>
        ///     The source domain object type for this data provider.
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Shared with DaliEmergencyTestParameterDataProvider; only the filter below separates
            // the two.
            get { return ObjectType.PresetAssignment; } // 44
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        ///     Filter the Object List
        /// </summary>
        /// <param name="domainObject">DomainObject to examine</param>
        /// <returns>TRUE to WRITE, FALSE to IGNORE</returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // && short-circuits, so the cast to PresetAssignment runs only once the base check has
            // passed; assignments with any other command type are skipped.
            return base.IsObjectToBeWritten(domainObject) &&
                    ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.DAYLIGHTING_TIME_SCHEDULED_PRESET;
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Exactly one record per assignment that passed the filter.
            return new List<IDataObject> { new DaylightingTspParameterData(domainObject) };
        }

        #endregion Protected methods
    }
}
