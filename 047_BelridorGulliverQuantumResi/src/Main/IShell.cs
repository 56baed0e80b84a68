/*
 * The main window as the shell composer asks for it (written from its callers; the first commit
 * lacks it): a view, so that the composer sets its view model as its DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public interface IShell : IView
    {
    }
}
