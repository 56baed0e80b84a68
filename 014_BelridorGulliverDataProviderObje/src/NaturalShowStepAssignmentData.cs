/*
 * Links one natural show step to an assignable object, given by its id and type number, under an
 * assignment id.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalShowStepAssignmentData : IDataObject
    {
		public long ObjectID { get; set; }
		public long NaturalShowStepID { get; set; }
		public long AssignableObjectID { get; set; }
		public long AssignableObjectType { get; set; }
		public long NaturalShowAssignmentCommandType { get; set; }
        /// <summary>
        /// Recomputed on each read from the project Guid and the decimal text of ObjectID, so it
        /// stays stable while both stay unchanged.
        /// </summary>
        public string Xid => StringUtilities.ConvertToBase64UrlEncodeNoPadding(V5UUIDGenerator.GenerateGuidInByteArray(Project.Fetch().Guid, ObjectID.ToString()));

        public void Dispose()
        {
        }
    }
}
