/*
 * Exposes the processor that controls the implementing object.
 */
namespace Belridor.Gulliver.ModelViews {
    /// <summary>
    /// Provides access to the controlling processor
    /// </summary>
    public interface IControllable {
        ProcessorModelView ControllingProcessor { get; }
    }
}
