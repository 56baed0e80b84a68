/*
 * Builder enums that step by two from 2, so 0 is never a named value. CountDirtyPair carries a
 * count together with a dirty flag.
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects
{
    public enum Units
    {
        Feets = 2,
        Meters = 4
    }

    public enum PageType
    {
        Organizational = 2,
        Graphical = 4,
        Tabular = 6
    }

    public enum AuditStatus
    {
        UnAudited = 2,
        Successful = 4,
        Failed = 6
    }

    public struct CountDirtyPair
    {
        /// <summary>
        /// Lower-case public field, while its sibling Dirty is capitalized.
        /// </summary>
        public int count;
        public bool Dirty;
    }
}
