namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Delegate for property value.
    /// </summary>
    public delegate T PropertyDelegate<T>();
}
