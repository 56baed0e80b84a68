/*
 * Paired get and set for one instance of a reference type T.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides an interface for storing instance data for a generic type
    /// </summary>
    public interface IInstanceDataProvider<T> where T: class
    {
        T GetInstanceData();
        void SetInstanceData(T instanceData);
    }
}
