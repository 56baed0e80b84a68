/*
 * Places a network item on a diagram page and fills the model, header and description placeholders
 * of its cloud symbol. FillInsertionPointOfOneLineItem moves the cell's bottom-left corner by page
 * size and, on D pages, by network type. FillTextReplacementContext picks fixed model codes or
 * localized, upper-cased strings by network type. Each method fetches the network itself, and
 * neither reads anything the other writes.
 */
using System;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    public class GulliverNetworkDecorator : PhysicalPositionAwareDecorator
    {
        /// <summary>
        /// Both are added to the cell corner on pages other than D.
        /// </summary>
        private const double InsertionPointX = 0.45;
        private const double InsertionPointY = 0.7;
        private const double DSizeInsertionPointX = 0.75;

        /// <summary>
        /// Placeholder keys in the network symbol's text; lteModemText is filled only for Athena
        /// networks.
        /// </summary>
        private const string cloudHeader = "{CLH}";
        private const string model = "{model}";
        private const string cloudDescription = "{CLD}";
        private const string lteModemText = "LTE_DESC";


        public GulliverNetworkDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
        }

        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {

            Point gulliverNetworkInsertionPoint = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);

            // Fetched before the X check but read only on D pages.
            IOneLineGulliverNetwork gulliverNetwork = this.ObjToDecorate.GetObjectOfType<IOneLineGulliverNetwork>();
            // A cell at X = 0 keeps its corner unchanged on every page size.
            if (bottmLeftCornerOfCell.X != 0)
            {
                if (PageSizeType == PageSizeType.D)
                {
                    // Athena keeps the cell's X and moves down by AthenaNetworkVerticalFactor;
                    // every other type on a D page gets a fixed absolute point that ignores the
                    // cell.
                    if (gulliverNetwork.NetworkType == Belridor.Gulliver.DomainObjects.OneLine.NetworkType.Athena)
                    {
                        gulliverNetworkInsertionPoint.Y -= OneLineDrawingConstants.AthenaNetworkVerticalFactor;
                    }
                    else
                    {
                        gulliverNetworkInsertionPoint.Y = OneLineDrawingConstants.myRoomVerticalFactor;
                        gulliverNetworkInsertionPoint.X = OneLineDrawingConstants.NetworkHorizontalFactor;
                    }
                }
                else
                {
                    // Adding offset
                    gulliverNetworkInsertionPoint.X += InsertionPointX;
                    // Example: a cell corner at (2, 4) becomes (2.45, 4.7).
                    gulliverNetworkInsertionPoint.Y += InsertionPointY;
                }
            }
            this.InsertionPoint = gulliverNetworkInsertionPoint;
            this.PageNumber = pageNumber;
        }

        public override void FillTextReplacementContext()
        {
            IOneLineGulliverNetwork gulliverNetwork = this.ObjToDecorate.GetObjectOfType<IOneLineGulliverNetwork>();

            // Network types with no case here add no replacements.
            switch (gulliverNetwork.NetworkType)
            {
                // Only this type takes its model text from a localized string; the cases below use
                // fixed model codes.
                case NetworkType.InfiniteLocalCloud:
                    AddTextReplacement(model, VisualIdManager.GetManager().GetString(I18NStringKey.Infinite_Network_Model, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement(cloudHeader, VisualIdManager.GetManager().GetString(I18NStringKey.Infinite_Network_Header_Text, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement(cloudDescription, VisualIdManager.GetManager().GetString(I18NStringKey.Infinite_Network_Description_Text, ReportUtilities.ReportCultureInfo).ToUpper());
                    break;
                case NetworkType.BasicSingleLocal:
                    AddTextReplacement(model, "QS-LO");
                    // The header and description strings here and in the Local case take the
                    // current system name as a format argument; the CLIPS strings below take none.
                    AddTextReplacement(cloudHeader, VisualIdManager.GetManager().GetString(I18NStringKey.Do_Network_Header_Text,
                        ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName).ToUpper());
                    AddTextReplacement(cloudDescription, VisualIdManager.GetManager().GetString(I18NStringKey.Do_Network_Description_Text,
                        ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName).ToUpper());
                    break;
                case NetworkType.Local:
                    AddTextReplacement(model, "QS-EO");
                    AddTextReplacement(cloudHeader, VisualIdManager.GetManager().GetString(I18NStringKey.Eo_Network_Header_Text,
                        ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName).ToUpper());
                    AddTextReplacement(cloudDescription, VisualIdManager.GetManager().GetString(I18NStringKey.Eo_Network_Description_Text,
                        ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName).ToUpper());
                    break;
                case NetworkType.CLIPSLocal:
                    // CLIPSLocal and CLIPSLocalAdvanced share the Local model code and differ only
                    // in their header and description keys.
                    AddTextReplacement(model, "QS-EO");
                    AddTextReplacement(cloudHeader, VisualIdManager.GetManager().GetString(I18NStringKey.Clips_Do_Network_Header_Text,
                        ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement(cloudDescription, VisualIdManager.GetManager().GetString(I18NStringKey.Clips_Do_Network_Description_Text,
                        ReportUtilities.ReportCultureInfo).ToUpper());
                    break;
                case NetworkType.CLIPSLocalAdvanced:
                    AddTextReplacement(model, "QS-EO");
                    AddTextReplacement(cloudHeader, VisualIdManager.GetManager().GetString(I18NStringKey.ClipsAdvance_Do_Network_Header_Text,
                        ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement(cloudDescription, VisualIdManager.GetManager().GetString(I18NStringKey.ClipsAdvance_Do_Network_Description_Text,
                        ReportUtilities.ReportCultureInfo).ToUpper());
                    break;
                case NetworkType.Athena:
                    // Athena fills only the LTE text, from the first computer system's
                    // description; First throws InvalidOperationException on an empty
                    // ComputerSystemList, so the list needs at least one entry.
                    AddTextReplacement(lteModemText, gulliverNetwork.ComputerSystemList.First().Description.ToUpper());
                    break;
            }
        }
    }
}
