/*
 * Supplies the wide question-text column of the RFI report, 670 wide, with no heading. With the
 * RFIToolImprovement flag off, it returns the row's raw RFIDescription. With the flag on, it
 * returns a StackPanel holding the wrapped text and, for question rows when the project keeps
 * responses inline, a bold response label that reserves blank writing space.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class RFIDescriptionColumnAccessor : ReportColumnAccessor
    {
        #region Properties :: PUBLIC
        /// <summary>
        /// Height in device-independent units given to the response label, leaving that much space
        /// under each question for a written answer.
        /// </summary>
        private const double spaceForInlineResponse = 125;

        public override string Name
        {
            get
            {
                return string.Empty;
            }
        }

        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            return false;
        }
        #endregion

        #region Methods :: PUBLIC

        public override string Style
        {
            get
            {
                return "DataCellBaseStyle";
            }
        }

        /// <summary>
        /// Reads RFITypeValue, RFIDescription and the project preference on each call, so a new set
        /// of controls is built for every row.
        /// </summary>
        public override object GetValue(object parameter)
        {
            object value = null;
            DataRow row = parameter as DataRow;
            if (row != null)
            {
                if (FeatureFlagType.RFIToolImprovement.IsFeatureFlagEnabled())
                {
                    RFIType type = (RFIType)row["RFITypeValue"];
                    StackPanel stackPanel = new StackPanel();
                    TextBlock rfiTbox = new TextBlock() { Text = row["RFIDescription"].ToString(), TextWrapping = TextWrapping.Wrap, Foreground = new SolidColorBrush(Colors.Black) };
                    stackPanel.Children.Add(rfiTbox);

                    object preferenceValue = PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.RFIAllowInlineResponse, PreferenceTypes.Project);
                    // Only question rows get the response space; other RFI types show the text
                    // alone.
                    if (type == RFIType.Questions)
                    {
                        // The preference is checked for null before unboxing. A value of 0 puts
                        // the space under each question, while a value of 1 makes
                        // RFIReportFixedDocument add a separate reply sheet instead.
                        if (preferenceValue != null && (int)(preferenceValue) == 0)
                        {
                            TextBlock responseTbox = new TextBlock() { Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LBL_RESPONSE), Height = spaceForInlineResponse, Foreground = new SolidColorBrush(Colors.Black) };
                            responseTbox.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
                            stackPanel.Children.Add(responseTbox);
                        }
                    }
                    value = stackPanel;
                }
                else value = row["RFIDescription"];
            }

            return value;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(670);
        }

        public override Thickness Margin(object parameter)
        {
            return new Thickness(5, 3, 0, 0);
        }
        #endregion
    }
}
