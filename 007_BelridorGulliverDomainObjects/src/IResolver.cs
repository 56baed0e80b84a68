namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides a method for resolving object instances
    /// </summary>
    public interface IResolver
    {
        /// <summary>
        /// method to resolve instance
        /// </summary>
        void Resolve(uint sourceParentID);
    }
}
