namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// LocalPackageConstants class.
    /// </summary>
    public class LocalPackageConstants
    {
        /// <summary>
        /// Place Cache File name.
        /// </summary>
        public const string PlaceCacheDBName = "PlaceCache.sqlite";
        /// <summary>
        /// Full Place Template-Folder name.
        /// </summary>
        public const string TemplatesFolderName = "Templates";
        /// <summary>
        /// Place Systems-Folder name.
        /// </summary>
        public const string SystemsFolderName = "Systems";
    }
}
