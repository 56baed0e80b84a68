/*
 * Abstract base for toolbox filter records that carry a model, a family, a family group and a sort
 * order. Subclasses must supply DBFetch and their own InitializeFromDatabase, because the base
 * initializer throws.
 */
using System;

using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public abstract class FilterInfoBase : ModelInfoObjectBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FilterInfoBase(ModelInfoObjectType type)
            : base(type)
        {
        }

        /// <summary>
        /// Set only by subclasses while loading; callers see these values read-only.
        /// </summary>
        public ModelInfo ModelInfo { get; protected set; }
        public FamilyType Family { get; protected set; }
        public FamilyGroupType FamilyGroup { get; protected set; }
        /// <summary>
        /// Used to determine what order the filters are applied in by ToolBoxFilter.
        /// Lowest value is applied first (should always apply family first)
        /// </summary>
        public UInt32 SortOrder { get; protected set; }

        /// <summary>
        /// Throws NotImplementedException, so any subclass that does not override this fails as
        /// soon as it tries to load from a reader.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            throw new NotImplementedException("Cannot Initialize this abstract class");
        }

        /// <summary>
        /// Each subclass loads its own row by id; the base class has no query of its own.
        /// </summary>
        protected abstract void DBFetch(UInt32 id);
    }
}
