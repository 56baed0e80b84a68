/*
 * Abstract base for color catalog entries that carry a background color and a display sort order.
 * Derived types fill both through the protected setters while loading, and must supply the DBFetch
 * that loads a row by id.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public abstract class TemplateColorInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Represents the background color of the ModelInfoTemplateColorInfo Object.
        /// </summary>
        private string backgroundColor;

        /// <summary>
        /// Represents the displaySortOrder of the ModelInfoTemplateColorInfo Object.
        /// </summary>
        private short sortOrder;

        /// <summary>
        /// Initializes a new instance of the ModelInfoTemplateColorInfo class
        /// </summary>
        public TemplateColorInfo(ModelInfoObjectType objectType) : base(objectType)
        {
        }

        /// <summary>
        /// Gets the Background Color value assigned to the object
        /// </summary>
        public string BackgroundColor
        {
            get
            {
                return this.backgroundColor;
            }
            protected set
            {
                this.backgroundColor = value;
            }
        }

        /// <summary>
        /// Gets the  SortOrder value assigned to the object
        /// </summary>
        public short SortOrder
        {
            get
            {
                return this.sortOrder;
            }
            protected set
            {
                this.sortOrder = value;
            }
        }

        /// <summary>
        /// Each subclass loads its own row by id and fills Id, BackgroundColor and SortOrder.
        /// RiserColorInfo does this through InitializeFromDatabase.
        /// </summary>
        protected abstract void DBFetch(uint id);
    }
}
