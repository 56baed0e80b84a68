/*
 * Supplies the metadata record written with a transfer: the project's transfer GUID and
 * configuration revision, the running software's GUI version, and several fixed values. The
 * wrapped object is expected to be the Project. TransferGuid and ConfigurationStateRevision read
 * it directly, while the remaining fields do not depend on it at all.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DatabaseMetadata : DataObjectBase
    {
        private Project project;
        
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public DatabaseMetadata(IDomainObject domainObject)
            : base(domainObject)
        {
            project = domainObject as Project;
        }
        
        /// <summary>
        /// The default ID for database metadata is 1.
        /// When a database is created, it isn't possible to set the first ID in the database
        /// At the time this code was written (9/13/2016), it is assumed that this code is 1st called when tranferring a brand new database.
        /// At the time of transfer, the code will populate the database metadata for the first time
        /// Therefore, this default ID of 1 is to create this object at the first time the system is transferred. 
        /// </summary>
        private const long DefaultDatabaseMetadataID = 1;

        /// <summary>
        /// Exported unchanged by DatabaseAnalyzedByProcessor, so this field always reports 0.
        /// </summary>
        private const long DefaultDatabaseAnalyzedByProcessor = 0;

        public long DatabaseMetadataID => DefaultDatabaseMetadataID;

        public long DatabaseAnalyzedByProcessor => DefaultDatabaseAnalyzedByProcessor;

        public string TransferGuid => project.TransferGuid.ToString();

        /// <summary>
        /// Always 1, fixed here rather than read from the project.
        /// </summary>
        public long DatabaseStatus => 1;

        /// <summary>
        /// Taken as stored on the project with no default substitution, so a null revision is
        /// exported as null.
        /// </summary>
        public string ConfigurationStateRevision => project.TransferConfigurationRevState;

        /// <summary>
        /// Hard-coded to 1 always since this is done at transfer
        /// </summary>
        public bool ConfigurationStateRevisionVerifiedAtTransfer => true;

        /// <summary>
        /// Reads the version of the running software rather than anything stored in the project, so
        /// it reflects the software that reads this property.
        /// </summary>
        public string LastTransferGuiVersion => DatabaseVersionManager.CurrentSoftwareVersion.GUIVersionString;

        /// <summary>
        /// dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    project = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
