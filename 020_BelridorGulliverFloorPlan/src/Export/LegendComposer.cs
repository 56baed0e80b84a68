/*
 * Draws the legend table of a LegendTableDecorator into a DXF page model at the decorator's
 * insertion point and width. It returns the drawn size so the caller can widen the exported
 * drawing.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Export
{
    public class LegendComposer
    {
        /// <summary>
        /// This method draws the legend table of the decorator into the page model
        /// and returns the size of the drawn table.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="legendTableDecorator"></param>
        public Size Compose(IDxfPageModel model, LegendTableDecorator legendTableDecorator)
        {
            // If there is no table, a zero size is returned and nothing is drawn.
            Size sizeOfLegendTable = new Size();
            if (legendTableDecorator.LegendsTable != null)
            {
                // In millimetre drawings the table uses the multiple-line style, and otherwise the
                // default style. The table goes on the Legends layer, and DrawTable writes the
                // size back through the out parameter.
                DxfDrawFactory.GetInstance().DrawTable(legendTableDecorator.LegendsTable, model,
                                                                                                            legendTableDecorator.InsertionPoint,
                                                                                                          
                                                                                                            legendTableDecorator.Bound.Width,
                                                                                                            model.DXFDrawingUnit == Infrastructure.Utilities.MeasurementUnit.mm ? OneLineDrawLibrary.TableStyle.MillimeterLegendTable : OneLineDrawLibrary.TableStyle.LegendTable,
                                                                                                            Infrastructure.I18N.BelridorEnum.GetValueString(DxfCanvasLayerType.Legends), out sizeOfLegendTable);
            }

            return sizeOfLegendTable;
        }
    }
}
