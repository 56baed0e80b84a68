/*
 * Reads preset assignments, the same kind as the HVAC update provider, but writes only those whose
 * processor assignment command type counts as an unoccupied level command, turning each into one
 * UnoccupiedLevelParameterData record.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class UnoccupiedLevelParameterDataProvider : DataProviderBase
    {
        public UnoccupiedLevelParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.PresetAssignment; }
        }

        /// <summary>
        /// An object is written only when the base check passes and its command type satisfies
        /// IsUnoccupiedLevelCommand; because &amp;&amp; stops early, the PresetAssignment cast and
        /// command lookup run only for objects the base check already accepts.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) &&
                   ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType().IsUnoccupiedLevelCommand();
        }

        /// <summary>
        /// Reached only for objects that passed IsObjectToBeWritten, and always yields one record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new UnoccupiedLevelParameterData(domainObject) };
        }
    }

}
