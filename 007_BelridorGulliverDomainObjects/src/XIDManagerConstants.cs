/*
 * Written for the build: Processor's reader names its Xid column through this table, which the first commit
 * declares nowhere. The value is the column that the files beside it write and read ("Xid").
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class XIDManagerConstants
    {
        public const string XIDProperty = "Xid";
    }
}
