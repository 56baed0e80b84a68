/*
 * Draws an area's load schedule from a LoadScheduleControlIntentDecorator, according to what the
 * decorator built. It draws the zone table when one exists, otherwise a bordered note, and nothing
 * at all for a split-area decorator without zones.
 */
using System.Collections.Generic;
using System.Windows;

using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// This class composes the Load Schedule Report Drawable.
    /// </summary>
    public class ControlIntentLoadScheduleComposer : IControlIntentComposer
    {
        #region Methods
        /// <summary>
        /// Compose LoadSchedule with reference to CIA properties to draw Load schedule network and Devices.
        /// </summary>
        public void Compose(IControlIntentDecorator decorator, IDxfPageModel model)
        {
            LoadScheduleControlIntentDecorator loadScheduleDecorator = (LoadScheduleControlIntentDecorator)decorator;

            // The table is drawn at the decorator's measured width in the zone table style, the
            // same width and style its Bound was measured with, so it fills exactly the space
            // reserved for it.
            if (loadScheduleDecorator.ZoneTable != null)
            {
                DxfDrawFactory.GetInstance().DrawTable(loadScheduleDecorator.ZoneTable, model, loadScheduleDecorator.InsertionPoint, loadScheduleDecorator.Bound.Width, TableStyle.ZoneTable);
            }
            else
            {
                // Split-area decorators reserve no note height, so drawing nothing here keeps the
                // page consistent with their Bound.
                if (!loadScheduleDecorator.IsSplittedZoneDecorator)
                {
                    // Content  to be moved by 2 * marginbetween cell text with each side weight 1 * marginbetweencelltext
                    // from border rectangle
                    DxfDrawFactory.GetInstance().DrawText(loadScheduleDecorator.NoteText, model, loadScheduleDecorator.NoteTextTableInsertionPoint, PageProperties.DefaultFont, PageProperties.TitleTextHeight, PageProperties.LoadScheduleNoteTextWidth);
                    // The solid border covers the full Bound below InsertionPoint, while the note
                    // text above was inset from it by the cell margin.
                    DxfDrawFactory.GetInstance().DrawRectangle(loadScheduleDecorator.NoteTextDrawingRectangle, model, LineType.Solid);
                }
            }
        }

        /// <summary>
        /// Compose
        /// </summary>
        /// <param name="decorators"></param>
        /// <param name="model"></param>
        public void Compose(IEnumerable<IControlIntentDecorator> decorators, IDxfPageModel model)
        {
        }

        #endregion
    }
}
