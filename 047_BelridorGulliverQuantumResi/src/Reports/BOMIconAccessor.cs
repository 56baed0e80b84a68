/*
 * Draws a picture of each listed device in an 80-unit column that uses the LeftCornerCellStyle
 * cell style. The constructor fetches the FamilyCategoryInfoTemplateSelector resource from the
 * application once and marks the accessor as producing UI elements. GetValue asks that selector
 * for a template for the item and builds a single-device list box from the item's model, color,
 * power-panel solution and device. It wraps that list box in a Viewbox capped at 60 units tall.
 * Items whose template is the selector's temporary-images template get null.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.RealisticControls;
using InfoObjectModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This column accessor implements the mechanism to report the icon for the given item.
    /// </summary>
    public class BOMIconAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Shared by every cell of this accessor and set only in the constructor, so
        /// Application.Current must already hold the resource when the accessor is created.
        /// </summary>
        private RealisticDeviceTemplateSelector templateSelector;

        /// <summary>
        /// Constructor
        /// </summary>
        public BOMIconAccessor():base()
        {
            // FindResource throws when the key cannot be found, so a missing resource makes
            // construction fail instead of a later cell.
            templateSelector = (RealisticDeviceTemplateSelector)Application.Current.FindResource("FamilyCategoryInfoTemplateSelector");
            // Marks this column's values as visual elements, which is what GetValue returns for
            // items it can draw.
            this.IsUIElementAccessor = true;
        }

        /// <summary>
        /// Returns if the column header is required for this column
        /// </summary>
        /// <returns>false as column header is not required </returns>
        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

        /// <summary>
        /// Gets the name for this column accessor
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Icon, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Gets the BOM Icon for the given item 
        /// </summary>
        /// <param name="parameter">property item</param>
        /// <returns>returns value associted with this column </returns>
        public override object GetValue(object parameter)
        {
            if (parameter is ProjectReportItem)
            {
                ProjectReportItem reportItem = (ProjectReportItem)parameter;
				if (reportItem.ModelInfo != null)
				{
					// The report item itself is passed as the data item, with no container.
					DataTemplate dataTemplate = this.templateSelector.SelectTemplate(reportItem, null);
					// Reference comparison with the selector's temporary-images template: an item
					// that maps to it gets a null cell instead of a picture.
					if (dataTemplate == templateSelector.TemporaryDeviceImagesTemplate)
						return null;

					InfoObjectModelInfo.ColorInfo colorInfo = reportItem.ColorInfo;

					// A new list box is made for each cell, because a WPF element can have only
					// one parent and each Viewbox adopts its own.
					RealisticControlStationListBox realPanel = new Belridor.Gulliver.RealisticControls.SingleDeviceRealisticControlStationListBox(reportItem.ModelInfo, colorInfo, reportItem.PowerPanelModelSolution, reportItem.Device);
					// The pedestal is turned off and the panel disabled, so the picture cannot be
					// interacted with inside the report.
					realPanel.ShowPICOPedestal = false;
					realPanel.IsEnabled = false;
					// The template chosen above renders the device, so the picture matches the
					// selector's choice for this model.
					realPanel.ItemTemplate = dataTemplate;

                    Viewbox bomIcon = new Viewbox();
                    // A Viewbox stretches uniformly by default, so the panel is scaled to at most
                    // 60 units high with its aspect ratio kept.
                    bomIcon.MaxHeight = 60;
                    bomIcon.Child = realPanel;
                    return bomIcon;
                }
            }

            // Rows that are not report items, and items without ModelInfo, get the base accessor's
            // value instead.
            return base.GetValue(parameter);
        }

        /// <summary>
        /// Is INTERFACE?
        /// </summary>
        /// <param name="modelInfo">modelinfo</param>
        /// <returns>True - interface; False - not an interface</returns>
        private bool IsInterface(InfoObjectModelInfo.ModelInfo modelInfo)
        {
            // Checks three cases in order, and only the first one present applies. An enclosure
            // counts when its type is InterfaceEnclosure or InfraredTransmitter. A control station
            // never counts. Otherwise a load interface with an appearance counts only when that
            // appearance is PowerModule.Interface.
            bool isInterface = false;
            if (modelInfo.EnclosureDeviceInfo != null)
            {
                switch (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                {
                    case InfoObjectModelInfo.EnclosureDeviceType.InterfaceEnclosure:
                    case InfoObjectModelInfo.EnclosureDeviceType.InfraredTransmitter:
                        isInterface = true;
                        break;
                    default:
                        break;
                }
            }
            else if (modelInfo.ControlStationDeviceInfo != null)
            {
            }
            else if (modelInfo.LoadInterfaceInfo != null && modelInfo.ModelAppearance != null)
            {
                // The type test runs before the cast, so an appearance of another kind yields
                // false instead of an invalid cast.
                if (modelInfo.ModelAppearance is InfoObjectModelInfo.ModelAppearanceType.PowerModule
                        &&
                    (InfoObjectModelInfo.ModelAppearanceType.PowerModule)modelInfo.ModelAppearance == InfoObjectModelInfo.ModelAppearanceType.PowerModule.Interface)
                {
                    isInterface = true;
                }
            }

            return isInterface;
        }

        /// <summary>
        /// Returns the column width for this column
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(80);
        }

        /// <summary>
        /// Gets the cell style for this column
        /// </summary>
        public override string Style
        {
            get { return "LeftCornerCellStyle"; }
        }
    }
}
