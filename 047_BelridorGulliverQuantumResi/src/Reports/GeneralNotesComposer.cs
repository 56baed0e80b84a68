/*
 * The general notes block of the riser legend (riserlegendview, RiserDxfLegendView), built as its PoE sibling
 * (PoEGeneralNotesComposer) is called, from a DxfNoteArgs. The first commit holds neither the drawing file of the
 * block nor any text for the riser's notes, so the block is the notes' heading, underlined and drawn into a container
 * of its own as 058's riser WiringNotesComposer draws its headings (its heading height).
 */
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class GeneralNotesComposer
    {
        private const string GeneralNotesBlock = "GeneralNotes";
        private const double HeadingTextHeight = 0.15;

        public IDxfPageComponent ComposeComponent(DxfNoteArgs args)
        {
            IDxfDraw dxfDraw = DxfDrawFactory.GetInstance();
            IDxfPageComponent container = dxfDraw.GetContainerDxfPageComponent(GeneralNotesBlock, args.PageModel, true);
            dxfDraw.DrawText("{\\L" + args.Header + "}", container, new Point(), PageProperties.DefaultFont, HeadingTextHeight);
            return container;
        }
    }
}
