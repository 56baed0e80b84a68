

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Interface to be implemented by domain objects that are synced with the cloud
    /// </summary>
    public interface IBelridorCloudSyncable
    {
        #region Methods

        /// <summary>
        /// Deletes the CloudSyncableObjectDetails object
        /// </summary>
        void DeleteCloudSyncableObjectDetails();

        /// <summary>
        /// Get the CloudSyncableObjectDetails
        /// </summary>
        /// <returns></returns>
        CloudSyncableObjectDetails GetCloudSyncableObjectDetails();

        #endregion Methods
    }
}
