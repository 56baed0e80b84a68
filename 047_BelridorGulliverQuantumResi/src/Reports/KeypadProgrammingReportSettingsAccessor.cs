/*
 * Provides the settings column header and width, plus helpers for showing a setting with an
 * addendum. One helper builds the addendum text from the kind of object a preset assignment
 * targets. Another stacks the setting and the addendum as two wrapped text labels, with the
 * addendum a few points smaller. The labels take the inherited FontSize as their base size.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports;
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System.Data;
using System.Linq;
using System.Windows; // Used for GridLength
using System.Windows.Controls;
using System.Windows.Media;
using Converters = Belridor.Gulliver.QuantumResi.Converters;
using CommonDomainReports = Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports;

namespace Belridor.Gulliver.QuantumResi.Reports 
{
    /// <summary>
    /// Header and cell accessor for Settings column
    /// </summary>
    public class KeypadProgrammingReportSettingsAccessor : ReportColumnAccessor
    {
		/// <summary>
		/// Caller-supplied width returned for every row.
		/// </summary>
		private int colWidth;

        /// <summary>
        /// Size of text Addendum texts, 3 less than the main text for the column
        /// </summary>
        private const int AddendumFontSizeDelta = 3;

		public KeypadProgrammingReportSettingsAccessor(int width)

		{
			// The width is stored as given; no range is enforced.
			colWidth = width;
		}

		/// <summary>
		/// Gets the name of the header for the column as "settings"
		/// </summary>
		public override string Name
		{
			get
			{
				// The header is localized with the report's culture.
				return VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringSettingsHeader, ReportUtilities.ReportCultureInfo);
			}
		}

		public double Width { get; set; }


		/// <summary>
		/// Retrieves the width of the column.
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public override System.Windows.GridLength GetColumnWidth(object parameter)
		{
            // The parameter is ignored; every row gets the constructor's width.
            return new GridLength(colWidth);
		}

        /// <summary>
        /// Gets the addendum for the Presetassignment object from Areascene, group, programmed model or HVAC assignments
        /// </summary>
        /// <param name="presetAssignment"></param>
        /// <returns>The addendum string</returns>
        private static string GetReferringAddendumName(PresetAssignmentModelView presetAssignment)
        {
            // Object types not handled below leave this empty, and an empty addendum is returned
            // unwrapped.
            string addendum = string.Empty;

            // The addendum text depends on the type of the object the preset assignment targets.
            switch (presetAssignment.AssignableObjectType)
            {
                case AssignObjectType.Preset:
                    // Joins the area-scene label, the localized NA text, the area name, "->" and
                    // the object's name. This needs the assigned object's AreaModelView to be set.
                    addendum = string.Format("{0}{1}{2}->{3}",
                       VisualIdManager.GetManager().GetString(I18NStringKey.AreaSceneOrSequenceLabelString, ReportUtilities.ReportCultureInfo),
                       VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringNA, ReportUtilities.ReportCultureInfo),
                       presetAssignment.AssignableObjectModelView.AreaModelView.Name,
                       presetAssignment.AssignableObjectModelView.Name);
                    break;
                case AssignObjectType.GROUP:
                    // Joins the group label, the NA text and the group name, with no area part.
                    addendum = string.Format("{0}{1}{2}",
                       VisualIdManager.GetManager().GetString(I18NStringKey.GroupLabelString, ReportUtilities.ReportCultureInfo),
                       VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringNA, ReportUtilities.ReportCultureInfo),
                       presetAssignment.AssignableObjectModelView.Name);
                    break;
                // Programmed models and their definitions share one format.
                case AssignObjectType.PROGRAMMEDMODEL:
                case AssignObjectType.PROGRAMMEDMODELDEFINITION:
                    // This label comes from BelridorI18NReader without the report culture, unlike
                    // the other labels here.
                    addendum = string.Format("{0}{1}{2}",
                       BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProgrammedLabelString),
                       VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringNA, ReportUtilities.ReportCultureInfo),
                       presetAssignment.AssignableObjectModelView.Name);
                    break;
                case AssignObjectType.HVACKEYPAD:
                    // HVAC keypads show only the localized zone label, with no object name.
                    addendum = VisualIdManager.GetManager().GetString(I18NStringKey.HVACZone, ReportUtilities.ReportCultureInfo);
                    break;
                case AssignObjectType.HVACSENSOR:      
                    // HVAC sensors show just the sensor's name.
                    addendum = presetAssignment.AssignableObjectModelView.Name;
                    break;
            }

            // Only a non-empty addendum is wrapped, so unhandled types still return an empty
            // string.
            if (!string.IsNullOrEmpty(addendum))
            {
                // The addendum is passed to GetString for the soft-switch string, and the result
                // is enclosed in parentheses.
                addendum = string.Format("({0})", VisualIdManager.GetManager().GetString(I18NStringKey.KeypadProgReportSoftSwitchString, ReportUtilities.ReportCultureInfo, addendum));
            }
            return addendum;
        }

        /// <summary>
        /// Creates a UI control for the settings and addendum by combining them in a stack panel
        /// </summary>
        /// <param name="settingText">The settings text to be shown</param>
        /// <param name="addendumText">The addendum text to be shown</param>
        /// <returns>The UI control</returns>
        private object CreateUIForSettingAndAddendum(string settingText, string addendumText)
        {
            //Create control by stack panel
            StackPanel panel = new StackPanel();

            //Add the setting label
            Label label = CreateLabel(settingText, FontSize);
            // Zero padding keeps the setting text flush with the cell edge.
            label.Padding = new System.Windows.Thickness(0, 0, 0, 0);
            // The setting label is added first, so it sits above the addendum.
            panel.Children.Add(label);

            //Add the addendum label
            label = CreateLabel(addendumText, (FontSize - AddendumFontSizeDelta));
            // A one-unit left inset is the only padding on the addendum label.
            label.Padding = new System.Windows.Thickness(1, 0, 0, 0);
            panel.Children.Add(label);

            // The panel is returned as an object so it can be used as cell content.
            return panel;
        }

        /// <summary>
        /// Creates a label with the provided font and text properties for the label
        /// </summary>
        /// <param name="text">text of the label</param>
        /// <param name="fontSize">font size of the label</param>
        /// <returns>Label with the given text and font size</returns>
        static private Label CreateLabel(string text, double fontSize)
        {
            // The text goes into a wrapping TextBlock inside the Label, so long text breaks across
            // lines instead of being clipped.
            Label label = new Label();

            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.TextWrapping = TextWrapping.Wrap;
            textBlock.FontSize = fontSize;
            textBlock.FontFamily = ReportConstants.ReportRegularFont;
            // The foreground brush is looked up from application resources on each call; this
            // needs Application.Current to be available.
            textBlock.Foreground = Application.Current.FindResource("PlainBlackBrush") as SolidColorBrush;

            //Add the text block to the label
            label.Content = textBlock;
            // The same Label type is returned for both the setting and the addendum, differing
            // only in size and padding.
            return label;
        }
	} 
}
