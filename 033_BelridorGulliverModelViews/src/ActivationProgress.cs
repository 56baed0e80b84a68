/*
 * Gap named by DeviceModelViewBase: the activation progress step handed to
 * LinkModelView.UpdateActivatedDeviceDictionaryOnActivationProgress as the assigned-count delta.
 */
namespace Belridor.Gulliver.ModelViews
{
    internal enum ActivationProgress
    {
        NotStarted = 0,
    }
}
