/*
 * Builds a door lock integration command event record from an IntegrationCommandEvent. The record
 * copies the event name and system event type, takes a fresh id from the shared id fetcher, and
 * keeps the parent id and type and an optional lookup table id.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.ThirdPartyDoorLockIntegration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Diagnostics;

namespace Belridor.Gulliver.DataProviderObjects
{
    [DebuggerDisplay("IntegrationCommandEventData( {EventName}, {SystemEventType}}, {RefEventDataConverter} )")]
    public class IntegrationCommandEventData : IDataObject
    {
        public IntegrationCommandEventData(IntegrationCommandEvent integrationCommandEvent, long parentId, long parentType, long? stringConversionEventDataLookUpTableId)
        {
            // Each construction draws a new id, so building a record twice from the same event
            // gives two different ids.
            this.ObjectID = IdFetcher.GetFetcher().NextId();
            this.EventName = integrationCommandEvent.EventName;
            this.SystemEventType = integrationCommandEvent.SystemEventType;
            // Stays null when the caller passes no lookup table id.
            this.RefEventDataConverter = stringConversionEventDataLookUpTableId;
            this.ParentID = parentId;
            this.ParentType = parentType;
        }

        public long ObjectID { get; private set; }
        /// <summary>
        /// Recomputed on every read: a name-based version 5 UUID from the current project's Guid
        /// and the decimal text of ObjectID, Base64 URL encoded without padding. The same project
        /// and id give the same string.
        /// </summary>
        public string ExtendedObjectID => StringUtilities.ConvertToBase64UrlEncodeNoPadding(V5UUIDGenerator.GenerateGuidInByteArray(Project.Fetch().Guid, ObjectID.ToString()));
        public long ParentID { get; private set; }
        public long ParentType { get; private set; }
        public long Etag { get; set; }
        public long SortOrder { get; set; }

        public string EventName { get; private set; }
        public int SystemEventType { get; private set; }
        public long? RefEventDataConverter { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// There is nothing to release, so this only serves as the virtual hook that Dispose calls.
        /// </summary>
        protected virtual void Dispose(bool a) { }
    }
}
