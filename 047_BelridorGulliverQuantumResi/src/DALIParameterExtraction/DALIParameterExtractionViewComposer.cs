/*
 * Written here (not in the first commit), from its callers: the composer that the shell registers and
 * reloads as the "DALIParameterExtractionView" popup. It pairs the DALI parameter extraction view model
 * with its view, resolved through the service locator, as the firmware upgrade composer beside it does.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.DALIParameterExtraction
{
    public class DALIParameterExtractionViewComposer : ViewComposer
    {
        public DALIParameterExtractionViewComposer(DALIParameterExtractionViewModel daliParameterExtractionViewModel)
            : base(daliParameterExtractionViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(DALIParameterExtractionView), ViewName);
        }
    }
}
