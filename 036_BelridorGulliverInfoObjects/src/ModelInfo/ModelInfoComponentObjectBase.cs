/*
 * Abstract base for components that belong to a model. A subclass records the owning model's id
 * with SetModelInfo. The ModelInfo property then fetches that model from the shared controller on
 * first read and caches it.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public abstract class ModelInfoComponentObjectBase : ModelInfoBareComponentObjectBase
    {
        /// <summary>
        /// ModelInfo
        /// </summary>
        private ModelInfo modelInfo;

        /// <summary>
        /// ModelInfo
        /// </summary>
        private uint modelInfoId;

        protected ModelInfoComponentObjectBase(ModelInfoObjectType objectType)
            : base(objectType)
        {
        }

        /// <summary>
        /// Gets the ModelInfo
        /// </summary>
        /// <value>The Model Info</value>
        public ModelInfo ModelInfo
        {
            get
            {
                // The cache is never cleared, so calling SetModelInfo after the first read leaves
                // the earlier model in place. A null result is fetched again on the next read. A
                // read before SetModelInfo uses the default id 0.
                if (this.modelInfo == null)
                {
                    this.modelInfo = ModelInfoController.GetController().GetModelInfo(this.modelInfoId);
                }

                return this.modelInfo;
            }
        }

        /// <summary>
        /// Sets the Model Info
        /// </summary>
        /// <param name="modelInfoId">Model Info Id</param>
        protected void SetModelInfo(uint modelInfoId)
        {
            this.modelInfoId = modelInfoId;
        }
    }
}
