/*
 * Pairs the default-graphics notice view model with its view and adds nothing to the base
 * composer; the export title block obtains it from the service locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoopLayoutDefaultGraphicNoticeViewComposer : ViewComposer<LoopLayoutDefaultGraphicNoticeViewModel, LoopLayoutDefaultGraphicNoticeView>
    {
        public LoopLayoutDefaultGraphicNoticeViewComposer(LoopLayoutDefaultGraphicNoticeViewModel loopLayoutDefaultGraphicNoticeViewModel)
            : base(loopLayoutDefaultGraphicNoticeViewModel)
        { 
        }
    }
}
