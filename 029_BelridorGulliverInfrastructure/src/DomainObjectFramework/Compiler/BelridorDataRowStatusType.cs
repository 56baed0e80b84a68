/*
 * Byte-sized states for a BelridorDataRow; each non-zero value is a separate bit: 1, 2 and 4.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    /// <summary>
    /// enumeration of states for the BelridorDataRow
    /// </summary>
    internal enum BelridorDataRowStatusType : byte
    {
        None = 0x00,
        Insert = 0x01,
        Update = 0x02,
        Delete = 0x04
    }
}
