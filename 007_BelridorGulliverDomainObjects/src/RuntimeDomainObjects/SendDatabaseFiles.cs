/*
 * Byte-sized choice between sending only error database files (0) or all of them (1).
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Specifies which database files are sent.
    /// </summary>
    public enum SendDatabaseFiles : byte
    {
        ErrorsOnly = 0,
        All = 1,
    }
}
