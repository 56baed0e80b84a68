/*
 * Pairs the support-file view with its view model: the constructor hands the injected
 * SupportFileViewModel to the ViewComposer base, and CreateView asks ServiceLocator for a
 * SupportFileView.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
namespace Belridor.Gulliver.QuantumResi.Main
{
    public class SupportFileViewComposer : ViewComposer
    {
        public SupportFileViewComposer(SupportFileViewModel supportFileViewModel)
            : base(supportFileViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(SupportFileView));
        }
    }
}
