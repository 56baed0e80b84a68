/*
 * Written here from its one caller: ActionBase writes its DesignRevision column as
 * BelridorMainVersionFileDBVersion.ACTION_TABLE ("the fixed ACTION_TABLE version"), which the first commit declares
 * nowhere. The number is inferred: 1, the design revision the other table writers store.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum BelridorMainVersionFileDBVersion : ushort
    {
        ACTION_TABLE = 1
    }
}
