/*
 * Written here from the callers: members that code reaching an object through its
 * BelridorParent (typed DomainObjectBase) uses and the base did not declare.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class DomainObjectBase
    {
        // The column names of the fields every domain object stores (the readers of the hand-written objects name them
        // through these keys; the other objects write the same names as literals).
        internal const string WhereUsedIdKey = "WhereUsedId";
        protected const string WhereUsedIdProperty = WhereUsedIdKey;
        protected const string WhereUsedIdPropertyName = WhereUsedIdKey;
        internal const string NameKey = "Name";
        internal const string ParentIDKey = "ParentID";
        internal const string ParentTypeKey = "ParentType";
        internal const string SortOrderKey = "SortOrder";
        internal const string DatabaseRevisionKey = "DatabaseRevision";
        internal const string TemplateIDKey = "TemplateID";
        internal const string TemplateUsedIDKey = "TemplateUsedID";
        internal const string TemplateReferenceIDKey = "TemplateReferenceID";
        internal const string TemplateInstanceNumberKey = "TemplateInstanceNumber";

        /// <summary>The names the child lists are created under (each equals the list's property name).</summary>
        internal static class ChildListName
        {
            internal const string ChildButtonGroups = "ChildButtonGroups";
            internal const string ChildLeds = "ChildLeds";
            internal const string ChildDynamicKeypadButtons = "ChildDynamicKeypadButtons";
        }

        /// <summary>
        /// The processor that transfers this object; an object outside the project tree has none
        /// (ProjectDomainObjectBase works it out).
        /// </summary>
        public virtual uint? MasterProcessorId
        {
            get { return null; }
        }
    }
}
