/*
 * Abstract base for component model-info objects: it passes the object type up to
 * ModelInfoObjectBase, reports Unknown unless a subclass overrides ComponentType, and names 65535
 * as the invalid component number.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public abstract class ModelInfoBareComponentObjectBase : ModelInfoObjectBase
    {
        /// <summary>
        /// Invalid Component Number
        /// </summary>
        public const uint InvalidComponentNumber = 65535;

        protected ModelInfoBareComponentObjectBase(ModelInfoObjectType objectType)
            : base(objectType)
        {
        }

        public virtual ComponentType ComponentType => ComponentType.Unknown;
    }
}
