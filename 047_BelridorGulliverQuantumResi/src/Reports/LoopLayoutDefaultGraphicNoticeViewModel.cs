/*
 * Empty view model for the default-graphics notice; the view takes no data from it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoopLayoutDefaultGraphicNoticeViewModel : ViewModelBase
    {
        public LoopLayoutDefaultGraphicNoticeViewModel()
        {
        }
    }
}
