/*
 * Static entry point that holds a single IModelInfoController, created once in a static readonly
 * field. Every GetController call returns that same ModelInfoControllerImplementation instance, so
 * all callers share one controller and its state.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Specifies the controller API ofr the Model Info Objects
    /// </summary>
    public static class ModelInfoController
    {
        #region Fields

        /// <summary>
        /// ModelInfo controller
        /// </summary>
        private static readonly IModelInfoController modelInfoController = new ModelInfoControllerImplementation();

        #endregion Fields

        #region Public Methods and Operators

        /// <summary>
        /// Gets the ModelInfoController
        /// </summary>
        /// <returns>Model Info Controller</returns>
        public static IModelInfoController GetController()
        {
            return ModelInfoController.modelInfoController;
        }

        #endregion Public Methods and Operators
    }
}
