/*
 * Names a string conversion lookup table for event data and records its parent id and type. The
 * record's own id comes from the shared id fetcher. ExtendedObjectID turns that id into a Base64
 * URL string scoped to the project, derived from the project Guid.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Diagnostics;

namespace Belridor.Gulliver.DataProviderObjects
{
    [DebuggerDisplay("StringConversionEventDataLookUpTableData( {Name} )")]
    public class StringConversionEventDataLookUpTableData : IDataObject
    {
        public StringConversionEventDataLookUpTableData(string name, long parentId, long parentType)
        {
            // Each construction draws the next id from the fetcher, so the id is fixed when the
            // record is built.
            this.ObjectID = IdFetcher.GetFetcher().NextId();
            this.Name = name;
            this.ParentID = parentId;
            this.ParentType = parentType;
        }

        public long ObjectID { get; private set; }
        public string ExtendedObjectID => StringUtilities.ConvertToBase64UrlEncodeNoPadding(V5UUIDGenerator.GenerateGuidInByteArray(Project.Fetch().Guid, ObjectID.ToString()));
        /// <summary>
        /// Unlike ObjectID and Name, the parent id and type can still be changed after
        /// construction.
        /// </summary>
        public long ParentID { get; set; }
        public long ParentType { get; set; }
        public long Etag { get; set; }
        public long SortOrder { get; set; }

        public string Name { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool a) { }
    }
}
