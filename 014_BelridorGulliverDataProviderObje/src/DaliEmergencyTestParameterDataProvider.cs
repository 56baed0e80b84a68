/*
 * Turns preset assignments whose processor command type is DALI emergency test into
 * DaliEmergencyTestParameterData records. DaylightingTspParameterDataProvider reads the same
 * preset assignments but keeps a different command type, so any one assignment passes at most one
 * of the two filters.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Holds no state of its own; it supplies a source type, a filter and a record builder to the
    /// base.
    /// </summary>
    public class DaliEmergencyTestParameterDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DaliEmergencyTestParameterDataProvider(IEnumerable<uint> systemIds)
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
            // && short-circuits, so the cast to PresetAssignment runs only after the base check
            // passes; every other command type is skipped.
            return base.IsObjectToBeWritten(domainObject) &&
                    ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.DALIEmergencyTest;
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>() { new DaliEmergencyTestParameterData(domainObject) };
        }

        #endregion Protected methods
    }
}
