namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Interface to be implemented by domain objects that are synced with my project items
    /// </summary>
    public interface IMyProjectSyncable
    {
        #region Methods

        #region GetMyProjectItemsToDomainObjectMap

        /// <summary>
        /// Gets the MyProjectItemsToDomainObjectMap
        /// </summary>
        /// <returns></returns>
        MyProjectItemsToDomainObjectMap GetMyProjectItemsToDomainObjectMap();

        #endregion GetMyProjectItemsToDomainObjectMap

        /// <summary>
        /// Delete only the  MyProjectItemsToDomainObjectMap and please do not delete others
        /// </summary>
        void DeleteMyProjectItemsToDomainObjectMap();

        #endregion Methods
    }
}
