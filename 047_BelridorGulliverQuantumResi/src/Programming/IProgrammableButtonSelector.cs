/*
 * A button selector (view composer or view model) registered with the left-navigation selector; it says which
 * devices it can program (LeftNavButtonSelectorViewComposer picks the first that does).
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public interface IProgrammableButtonSelector
    {
        bool IsDeviceTypeSupported(DomainObjectModelViewBase deviceModel);
    }
}
