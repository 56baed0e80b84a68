/*
 * Builds a table of load counts for the area behind the selected floor and shows it in the
 * read-only rich text box when the control loads, and binds the OK button to the close command of
 * the hosting Popup. GetLoadCount gives a map from each load type to a LoadCount holding emergency
 * and non-emergency counts. An empty map gives a single-cell message. Otherwise there is one row
 * per type with a nonzero count. Each Loaded event builds a new document from the current
 * selection.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for LoadDetailsView.xaml
    /// </summary>
    public partial class LoadDetailsView : UserControl
    {
        public LoadDetailsView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Bind the OkButton to the CloseWindowCommand of the hosting Popup
            System.Windows.Data.Binding yesCommand = new System.Windows.Data.Binding("CloseWindowCommand");
            // FindAncestor with AncestorType Popup searches upward from the button. It is set up
            // in Loaded, once the control sits in its host, so the lookup has a tree to search.
            yesCommand.RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor) { AncestorType = typeof(Popup) };
            OkButton.SetBinding(Button.CommandProperty, yesCommand);
            var document = new FlowDocument();
            var table = new System.Windows.Documents.Table();
            // Both branches add their rows to this single row group at RowGroups[0].
            table.RowGroups.Add(new TableRowGroup());
            //grab the load summary from Area
            var loadSummary = ((GraphicalDomainObject<Area, IImageData>)FloorPlanViewCommonData.GetInstance().SelectedFloor).AssociatedDomainObject.GetLoadCount();
            //if we have no loads
            if (loadSummary.Count == 0)
            {
                //just one column to say there are no loads
                var row = new TableRow();
                //Create a column, specify its size
                TableColumn c1 = new TableColumn();
                // 440 equals the 200 + 120 + 120 total of the three-column layout, so the message
                // spans the same width as a load table.
                c1.Width = new GridLength(440);
                table.Columns.Add(c1);
                //Add Cells to Current row.
                var cell = new TableCell();
                // The "no loads" text is read from the localized string resources, not hard-coded.
                Paragraph p = new Paragraph(new Run(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumResi_FloorPlanView_LoadDetailsView_NoLoads)));
                cell.Blocks.Add(p);
                row.Cells.Add(cell);
                //Add Current Row to Table
                table.RowGroups[0].Rows.Add(row);
            }
            else
            {
                //otherwise we have loads
                //set up a table to show the loads. we need one column for the load names, and two for the normal and emergency quantities
                TableColumn c1 = new TableColumn();
                TableColumn c2 = new TableColumn();
                TableColumn c3 = new TableColumn();
                c1.Width = new GridLength(200);
                c2.Width = new GridLength(120);
                c3.Width = new GridLength(120);
                table.Columns.Add(c1);
                table.Columns.Add(c2);
                table.Columns.Add(c3);
                //go over all load types in the summary
                foreach (WiringControlType l in loadSummary.Keys)
                {
                    LoadCount laodCount = loadSummary[l];
                    // Types whose counts are both zero get no row. If every entry is zero, the
                    // table has three columns, no rows and no message.
                    if (laodCount.Emergency > 0 || laodCount.NonEmergency > 0)
                    {
                        //set up a row for the load summary
                        //one column for the load type
                        //and two for the normal and emergency counts
                        var row = new TableRow();
                        var loadCell = new TableCell();
                        // The first cell holds the plain-text display string of the load type enum
                        // value.
                        Paragraph loadParagraph = new Paragraph(new Run(BelridorEnum.GetValueString(l, TextFlavor.PlainTextSpecific)));
                        loadCell.Blocks.Add(loadParagraph);
                        row.Cells.Add(loadCell);
                        var normalCell = new TableCell();
                        // Example: NonEmergency 3 and Emergency 1 give the cells "Normal: 3" and
                        // "EM: 1".
                        Paragraph normalParagraph = new Paragraph(new Run("Normal: " + laodCount.NonEmergency.ToString()));
                        normalCell.Blocks.Add(normalParagraph);
                        row.Cells.Add(normalCell);
                        var emergencyCell = new TableCell();
                        Paragraph emergencyParagraph = new Paragraph(new Run("EM: " + laodCount.Emergency.ToString()));
                        emergencyCell.Blocks.Add(emergencyParagraph);
                        row.Cells.Add(emergencyCell);
                        table.RowGroups[0].Rows.Add(row);
                    }
                }
            }
            document.Blocks.Add(table);
            // Replaces any document the box held before.
            loadsSummary.Document = document;
        }
    }
}
