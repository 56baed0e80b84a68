/*
 * Written here from the callers: the design revision that the objects write with their rows. The
 * hand-written objects write 1 as a literal; the others read it here.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class DomainObjectBase
    {
        /// <summary>
        /// The design revision written with every row.
        /// </summary>
        public static readonly ushort? DesignRevision = 1;
    }
}
