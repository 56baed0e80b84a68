/*
 * Composes the conversion conflict dialog. The constructor hands the given view model to the
 * ViewComposer base, and CreateView supplies the view that the base assembles, resolved through
 * the service locator rather than constructed directly.
 */
using System;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// This is the creator and assembler of the ConversionConflictMessageViewModel Object
    /// </summary>
    public class ConversionConflictMessageViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConversionConflictMessageViewComposer"/> class.
        /// </summary>
        /// <param name="conversionConflictMessageViewModel">The conversion conflict message view model.</param>
        public ConversionConflictMessageViewComposer(ConversionConflictMessageViewModel conversionConflictMessageViewModel)
            : base(conversionConflictMessageViewModel)
        {
        }

        /// <summary>
        /// When overridden in a derived class, is responsible for creating the view instance of the <see cref="T:Belridor.Gulliver.UIFramework.WpfCore.IView" />.
        /// </summary>
        /// <returns>The view of the <see cref="T:Belridor.Gulliver.UIFramework.WpfCore.IView" /> that the composer will assemble.</returns>
        protected override IView CreateView()
        {
            // Asks the inherited ServiceLocator for the ConversionConflictMessageDialogView
            // registered under this composer's ViewName.
            return this.ServiceLocator.GetView(typeof(ConversionConflictMessageDialogView), this.ViewName);
        }
    }
}
