/*
 * Builds two kinds of engraving report output. ReportColumnAccessor subclasses turn each row
 * object into a cell: a model number or an EngravingBOMReportContent for bill-of-materials rows,
 * and location strings or an EngravingReportContent image for the consolidated report.
 * ConsolidatedEngravingReportFlowDocument runs the first report template in its constructor and
 * attaches each control station's device model views on the UI dispatcher. CreateDocument then
 * emits, per station row, a localized header row, one row per identical device path and one image
 * row. GetHeaderVisual draws the page title and column labels from the width dictionary that
 * SetupReportDocument fills. EngravingReportContent chooses its display template when its
 * DataContext is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Supplies the model column of the engraving bill of materials, read straight from the row's
    /// "ModelNumber" field.
    /// </summary>
    public class EngravingBOMReportModelNumberAccessor : ReportColumnAccessor
    {
        public override string Name
        {
          get
          {
            // The header is looked up in the report culture rather than the UI culture, so it
            // matches the rest of the printed report.
            return VisualIdManager.GetManager().GetString(I18NStringKey.EngravingColumnHeader_Model, ReportUtilities.ReportCultureInfo, Array.Empty<object>());
          }
        }

        public override string GetTextColor(object parameter)
        {
          return Colors.Black.ToString();
        }

        public double Width { get; set; }

        /// <summary>
        /// Any parameter that is not a DataRow, including null, yields null; a DataRow without a
        /// "ModelNumber" column makes the indexer throw.
        /// </summary>
        public override object GetValue(object parameter)
        {
          DataRow dataRow = parameter as DataRow;
          if (dataRow != null)
            return dataRow["ModelNumber"];
          return (object) null;
        }

        /// <summary>
        /// Auto width sizes the column to its widest model number, leaving the rest to the
        /// star-sized content column.
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {
          return GridLength.Auto;
        }
    }

    /// <summary>
    /// Supplies the engraving content cell of a bill-of-materials row, a new
    /// EngravingBOMReportContent bound to an EngravingBOMReportData wrapper of that row.
    /// </summary>
    public class EngravingBOMReportDataAccessor : ReportColumnAccessor
    {
        public override string Style
        {
          get
          {
            return (string) null;
          }
        }

        public override object GetValue(object parameter)
        {
          DataRow dataRow = parameter as DataRow;
          if (dataRow != null)
          {
            EngravingBOMReportData engravingBomReportData = new EngravingBOMReportData(dataRow);
            EngravingBOMReportContent engravingBomReportContent;
            // Only the control's construction is serialized, through a lock shared by every
            // instance of this accessor; the DataContext is assigned outside the lock.
            lock (EngravingBOMReportDataAccessor.lockObject)
              engravingBomReportContent = new EngravingBOMReportContent();
            ((FrameworkElement) engravingBomReportContent).DataContext = (object) engravingBomReportData;
            return (object) engravingBomReportContent;
          }
          return (object) null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
          // One star takes whatever width the auto-sized model column leaves.
          return new GridLength(1.0, GridUnitType.Star);
        }

        public override double GetMinimumCellHeight()
        {
          // Rows that use this column are never shorter than 200 units, whatever the content
          // measures.
          return 200.0;
        }

        private static object lockObject = new object();
    }

    /// <summary>
    /// Turns a list of device model views into the items to show for a button kit, either the
    /// devices themselves or the first device's button groups in reverse button order.
    /// </summary>
    public class ButtonKitItemsSourceConverter : IValueConverter
    {
        public object Convert(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
          // Null, a non-list value or an empty list all produce this empty list, never null.
          IList<DomainObjectModelViewBase> objectModelViewBaseList = (IList<DomainObjectModelViewBase>) new List<DomainObjectModelViewBase>();
          // The pattern matches only a value whose runtime type is exactly
          // List<DeviceModelViewBase>; other collection types fall through to the empty result.
          if (value is List<DeviceModelViewBase> deviceModelViewBaseList && deviceModelViewBaseList.Count > 0)
          {
            ControlStationDeviceModelView deviceModelView = deviceModelViewBaseList[0] as ControlStationDeviceModelView;
            // All four conditions must hold: the first device is a ControlStationDeviceModelView,
            // its order style is FromTop2To1, it has at least two button groups, and the
            // configured product type passes IsQuantumResiOrRadioRa3.
            if (deviceModelView != null && deviceModelView.EngravingOrderStyle == EngravingOrderStyle.FromTop2To1 && ((Collection<ButtonGroupModelView>) deviceModelView.ChildButtonGroupModelViewCollection).Count > 1 && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
              // Groups with button numbers 1, 2, 3 come out as 3, 2, 1; in this branch only the
              // first device's groups are returned and any further devices in the list are
              // dropped.
              foreach (DomainObjectModelViewBase objectModelViewBase in deviceModelView.ChildButtonGroupModelViewCollection.OrderByDescending<ButtonGroupModelView, uint>((Func<ButtonGroupModelView, uint>) (buttonGroup => buttonGroup.ButtonNumber())))
                objectModelViewBaseList.Add(objectModelViewBase);
            }
            else
              objectModelViewBaseList = (IList<DomainObjectModelViewBase>) deviceModelViewBaseList.Cast<DomainObjectModelViewBase>().ToList<DomainObjectModelViewBase>();
          }
          return (object) objectModelViewBaseList;
        }

        public object ConvertBack(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
          // The binding is one-way; writing back is not supported.
          throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Flow document for the consolidated engraving report: one block per control station row of
    /// the template result, with its identical device paths followed by its device image.
    /// </summary>
    [BelridorLogging]
    public class ConsolidatedEngravingReportFlowDocument : FlowReportDocumentBase
    {
        /// <summary>
        /// Set in SetPageProperties from the "ReportColumnFontStyle" size and used for the column
        /// labels in the page header.
        /// </summary>
        private double tableHeaderFontSize;
        /// <summary>
        /// Height of the column label band, the table font size plus padding above and below.
        /// </summary>
        private double headerTableColumnHt;
        /// <summary>
        /// Result of the first template, extended with a "DeviceModelViewCollection" column; filled
        /// in the constructor and read by CreateDocument.
        /// </summary>
        private DataTable _reportData;

        public ConsolidatedEngravingReportFlowDocument(
          bool printCoverPage,
          bool isPartOfReportPackage,
          params ReportTemplateModelView[] reportTemplates)
          : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
          this.CoverPageHeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.CoverPageDocName_Engraving, ReportUtilities.ReportCultureInfo), ReportUtilities.ReportCultureInfo, this.CurrentCultureFlowDirection, this.coverPageHeaderHeadingTypeface, this.coverPageHeaderFontSize, (Brush) Brushes.Black, 1.0);
          // Only the first template is executed, so at least one must be passed or the index
          // throws.
          this.UpdateDeviceModelViewCollectionToReportData(reportTemplates[0]);
        }

        private void UpdateDeviceModelViewCollectionToReportData(
          ReportTemplateModelView reportTemplate)
        {
          this._reportData = reportTemplate.Execute();
          // The column is added only when the template result lacks it, so an existing column of
          // that name is reused.
          if (!this._reportData.Columns.Contains("DeviceModelViewCollection"))
            this._reportData.Columns.Add("DeviceModelViewCollection", typeof (List<DeviceModelViewBase>));
          foreach (DataRow row in (InternalDataCollectionBase) this._reportData.Rows)
          {
            // Unboxing requires the "ControlStationID" cell to hold a uint; any other stored type
            // throws before the dispatcher call.
            uint Id = (uint) row["ControlStationID"];
            // The station fetch and model view cache lookup run through the application
            // dispatcher, one call per row.
            UtilityFunctions.RunOnUIThread(((DispatcherObject) Application.Current).Dispatcher, (Action) (() =>
            {
              // A failure for one station is logged and the loop goes on; that row's cell keeps
              // its previous value, DBNull for a newly added column.
              try
              {
                // ToList copies the device collection into a new List, matching the column's
                // declared type and the type ButtonKitItemsSourceConverter matches on.
                row["DeviceModelViewCollection"] = (object) ((DeviceGroupModelViewBase) ModelViewCache.GetModelView<ControlStationModelView>((IDomainObject) ControlStation.Fetch(Id))).DeviceModelViewCollection.ToList<DeviceModelViewBase>();
              }
              catch (Exception ex)
              {
                ((ILogger) ConsolidatedEngravingReportFlowDocument.Log).LogError(ex, "Fail for ControlStation: {Id}", (object) Id);
              }
            }));
          }
        }

        /// <summary>
        /// Lays out every station row as a header row, its path rows and one image row, after
        /// setting up the single location column.
        /// </summary>
        public override object CreateDocument()
        {
          // Threshold on the number of identical paths: with 3 or more paths the image row is
          // added with true as the last argument, with 1 or 2 paths with false.
          int num1 = 3;
          IList<IReportColumnAccessor> columnAccessorsOfDeviceImage = this.GetColumnAccessorsOfDeviceImage();
          IList<IReportColumnAccessor> columnAccessorsOfDeviceLocation = this.GetColumnAccessorsOfDeviceLocation();
          IList<IReportColumnAccessor> columnAccessorsOfDeviceLocationHeader = this.GetColumnAccessorsOfDeviceLocationHeader();
          // True only while the first row is processed, so the first station's header row gets
          // false and every later header row gets true.
          bool flag = true;
          this.SetupReportDocument(columnAccessorsOfDeviceLocation);
          foreach (DataRow row in (InternalDataCollectionBase) this._reportData.Rows)
          {
            EngravingReportData engravingReportData = new EngravingReportData(row);
            this.ReportDocument.AddRows<string>((IList<string>) new List<string>()
            {
              ReportDocumentBase.languageManager.GetString(I18NStringKey.OEMDeviceLoc_PathHeader, ReportUtilities.ReportCultureInfo)
            }, columnAccessorsOfDeviceLocationHeader, !flag);
            // Each path string becomes its own row through the location accessor, with false as
            // the last argument.
            this.ReportDocument.AddRows<string>(engravingReportData.IdenticalDevicePathList, columnAccessorsOfDeviceLocation, false);
            if (engravingReportData.IdenticalDevicePathList.Count >= num1)
              this.ReportDocument.AddRows<EngravingReportData>((IList<EngravingReportData>) new List<EngravingReportData>()
              {
                engravingReportData
              }, columnAccessorsOfDeviceImage, true);
            else
              this.ReportDocument.AddRows<EngravingReportData>((IList<EngravingReportData>) new List<EngravingReportData>()
              {
                engravingReportData
              }, columnAccessorsOfDeviceImage, false);
            flag = false;
          }
          return (object) this.ReportDocument;
        }

        /// <summary>
        /// Registers the location accessor as the document's only column and sizes content to the
        /// page width minus both margins. The same accessors fill ColumnsNameWidthDictionary, which
        /// the document receives and GetHeaderVisual reads for its column labels and separators.
        /// </summary>
        private void SetupReportDocument(
          IList<IReportColumnAccessor> accesorsListDeviceLocation)
        {
          this.ReportDocument.AddColumns(accesorsListDeviceLocation);
          this.ReportDocument.ContentWidth = this.PageSize.Width - this.LeftMargin - this.RightMargin;
          this.FillColumnDictionary(accesorsListDeviceLocation);
          this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
        }

        /// <summary>
        /// A new single-element accessor array on every call; the image accessor's GetValue returns
        /// null for devices that support no engraving.
        /// </summary>
        private IList<IReportColumnAccessor> GetColumnAccessorsOfDeviceImage()
        {
          return (IList<IReportColumnAccessor>) new IReportColumnAccessor[1]
          {
            (IReportColumnAccessor) new ConsolidatedEngravingDataAccessorForImage()
          };
        }

        /// <summary>
        /// Location cells reuse the same accessor type for every path row.
        /// </summary>
        private IList<IReportColumnAccessor> GetColumnAccessorsOfDeviceLocation()
        {
          return (IList<IReportColumnAccessor>) new IReportColumnAccessor[1]
          {
            (IReportColumnAccessor) new ConsolidatedEngravingDataAccessorForDeviceLocation()
          };
        }

        /// <summary>
        /// Used only for the localized path header row placed above each station's paths.
        /// </summary>
        private IList<IReportColumnAccessor> GetColumnAccessorsOfDeviceLocationHeader()
        {
          return (IList<IReportColumnAccessor>) new IReportColumnAccessor[1]
          {
            (IReportColumnAccessor) new ConsolidatedEngravingDataAccessorForDeviceLocationHeader()
          };
        }

        /// <summary>
        /// The base call runs first so the padding and header font values used below are already
        /// set. Example: a table font of 10 with padding 4 gives a column label band 18 high.
        /// </summary>
        public override void SetPageProperties()
        {
          base.SetPageProperties();
          this.tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
          this.headerTableColumnHt = this.tableHeaderFontSize + this.headerTextPadding * 2.0;
          this.HeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.CoverPageDocName_Engraving, ReportUtilities.ReportCultureInfo), ReportUtilities.ReportCultureInfo, this.CurrentCultureFlowDirection, this.headerHeadingTypeface, this.headerFontSize, (Brush) Brushes.Black, 1.0);
        }

        /// <summary>
        /// Draws the title, a rule across the content width, then the column labels below the rule.
        /// Example: padding 4 and header font 14 put the rule at y = 22 and the labels at y = 26.
        /// </summary>
        public override DrawingVisual GetHeaderVisual()
        {
          double num1 = 0.0;
          double num2 = this.headerTextPadding * 2.0 + this.headerFontSize;
          double y = num2 + this.headerTextPadding;
          double width = this.PageSize.Width - this.LeftMargin - this.RightMargin;
          DrawingVisual drawingVisual = new DrawingVisual();
          using (DrawingContext drawingContext = drawingVisual.RenderOpen())
          {
            Pen headerLinePen = this.GetHeaderLinePen();
            drawingContext.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2.0, headerLinePen.Thickness / 2.0), new Point(headerLinePen.Thickness / 2.0, headerLinePen.Thickness / 2.0));
            drawingContext.DrawText(this.HeaderText, new Point(this.headerTextPadding, this.headerTextPadding));
            // The rule spans the content width, the page width minus both margins, as used for the
            // document body.
            drawingContext.DrawLine(headerLinePen, new Point(0.0, this.headerTextPadding * 2.0 + this.headerFontSize), new Point(width, this.headerTextPadding * 2.0 + this.headerFontSize));
            int num3 = 0;
            // Labels are placed left to right 5 units after each column's start, advancing by the
            // width stored for that column.
            foreach (string key in this.ColumnsNameWidthDictionary.Keys)
            {
              ++num3;
              FormattedText formattedText = new FormattedText(key, CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, this.headerTextTypeface, this.tableHeaderFontSize, (Brush) Brushes.Black, 1.0);
              drawingContext.DrawText(formattedText, new Point(num1 + 5.0, y));
              num1 += this.ColumnsNameWidthDictionary[key];
              // A separator follows every column but the last. Example: widths 200 and 300 give
              // one separator at x = 200, running from the rule down through the label band.
              if (num3 != this.ColumnsNameWidthDictionary.Count)
                drawingContext.DrawLine(headerLinePen, new Point(num1, num2 + headerLinePen.Thickness / 2.0), new Point(num1, num2 + this.headerTableColumnHt));
            }
          }
          return drawingVisual;
        }

        /// <summary>
        /// Logger for this type, taken from BelridorLogging and used when a station fetch fails.
        /// </summary>
        private static ILogger<ConsolidatedEngravingReportFlowDocument> Log
        {
          get
          {
            return BelridorLogging<ConsolidatedEngravingReportFlowDocument>.Log;
          }
        }
    }

    /// <summary>
    /// Builds the image cell of the consolidated report from an EngravingReportData row object.
    /// </summary>
    [BelridorLogging]
    public class ConsolidatedEngravingDataAccessorForImage : ReportColumnAccessor
    {
        public override string Style
        {
          get
          {
            return (string) null;
          }
        }

        public override object GetValue(object parameter)
        {
          // Content is built when engraving is supported or when the device is null, which shows
          // the deleted-device template; an existing device without engraving support gets a null
          // cell.
          if (parameter is EngravingReportData engravingReportData && (engravingReportData.IsEngravingSupported || engravingReportData.SelectedDevice == null))
          {
            EngravingReportContent engravingReportContent = new EngravingReportContent();
            ((FrameworkElement) engravingReportContent).DataContext = (object) engravingReportData;
            // Height is 550 when the product type passes IsQuantumOrStandAloneQS and 600
            // otherwise, while the width is always 950.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS())
              ((FrameworkElement) engravingReportContent).Height = 550.0;
            else
              ((FrameworkElement) engravingReportContent).Height = 600.0;
            ((FrameworkElement) engravingReportContent).Width = 950.0;
            ((FrameworkElement) engravingReportContent).VerticalAlignment = VerticalAlignment.Center;
            ((FrameworkElement) engravingReportContent).HorizontalAlignment = HorizontalAlignment.Center;
            return (object) engravingReportContent;
          }
          return (object) null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
          return new GridLength(1.0, GridUnitType.Star);
        }

        private static ILogger<ConsolidatedEngravingDataAccessorForImage> Log
        {
          get
          {
            return BelridorLogging<ConsolidatedEngravingDataAccessorForImage>.Log;
          }
        }
    }

    /// <summary>
    /// Cell for one identical device path, with its own cell style and no column header.
    /// </summary>
    [BelridorLogging]
    public class ConsolidatedEngravingDataAccessorForDeviceLocation : ReportColumnAccessor
    {
        public override string Style
        {
          get
          {
            return "CellStyleForConsolidatedEngravingReport";
          }
        }

        public override string GetTextColor(object parameter)
        {
          return Colors.Black.ToString();
        }

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
          return false;
        }

        /// <summary>
        /// Only strings pass through; any other row object yields null.
        /// </summary>
        public override object GetValue(object parameter)
        {
          return parameter as string;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
          return new GridLength(1.0, GridUnitType.Star);
        }

        private static ILogger<ConsolidatedEngravingDataAccessorForDeviceLocation> Log
        {
          get
          {
            return BelridorLogging<ConsolidatedEngravingDataAccessorForDeviceLocation>.Log;
          }
        }
    }

    /// <summary>
    /// Cell for the localized header row above each station's paths, styled apart from the path
    /// cells and without a column header.
    /// </summary>
    [BelridorLogging]
    public class ConsolidatedEngravingDataAccessorForDeviceLocationHeader : ReportColumnAccessor
    {
        public override string Style
        {
          get
          {
            return "CellStyleForConsolidatedEngravingReportHeader";
          }
        }

        public override string GetTextColor(object parameter)
        {
          return Colors.Black.ToString();
        }

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
          return false;
        }

        public override object GetValue(object parameter)
        {
          // Same pass-through as the path cells: a string is returned as is, anything else as
          // null.
          return parameter as string;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
          return new GridLength(1.0, GridUnitType.Star);
        }

        private static ILogger<ConsolidatedEngravingDataAccessorForDeviceLocationHeader> Log
        {
          get
          {
            return BelridorLogging<ConsolidatedEngravingDataAccessorForDeviceLocationHeader>.Log;
          }
        }
    }

    public partial class EngravingReportContent : UserControl
    {
        /// <summary>
        /// The display template is chosen when a DataContext is assigned, so the data must be set
        /// after construction for anything to show.
        /// </summary>
        public EngravingReportContent()
        {
          this.InitializeComponent();
          this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.EngravingReportContent_DataContextChanged);
        }

        private void EngravingReportContent_DataContextChanged(
          object sender,
          DependencyPropertyChangedEventArgs e)
        {
          // A DataContext that is not EngravingReportData, null included, detaches this handler,
          // so later DataContext changes are ignored.
          if (this.DataContext is EngravingReportData dataContext)
            this.SetControlTemplate(dataContext);
          else
            this.DataContextChanged -= new DependencyPropertyChangedEventHandler(this.EngravingReportContent_DataContextChanged);
        }

        /// <summary>
        /// Picks what DeviceDisplayControl shows: a realistic programmable template, a populated
        /// MyControlStation, the deleted-device template or the plain realistic template.
        /// </summary>
        private void SetControlTemplate(EngravingReportData reportData)
        {
          if (reportData.IsEngravingSupported)
          {
            if (this.RealisticControlExists(reportData.SelectedDevice))
            {
              ControlTemplate controlTemplate = this.FindResource((object) "RealisticProgrammableDeviceTemplate") as ControlTemplate;
              ((Control) this.DeviceDisplayControl).Template = controlTemplate;
            }
            else
            {
              // When no realistic rendering exists, the MyControlStation resource is populated
              // from the device and shown as content; a resource of another type gives null, which
              // LoadDomainDeviceForProgramming ignores.
              MyControlStation resource = this.FindResource((object) "MyControlStationFromDevice") as MyControlStation;
              this.LoadDomainDeviceForProgramming(reportData.SelectedDevice, resource);
              this.DeviceDisplayControl.Content = (object) resource;
            }
          }
          else if (reportData.SelectedDevice == null)
          {
            ControlTemplate controlTemplate = this.FindResource((object) "DeviceDeletedTemplate") as ControlTemplate;
            ((Control) this.DeviceDisplayControl).Template = controlTemplate;
          }
          else
          {
            ControlTemplate controlTemplate = this.FindResource((object) "RealisticDeviceTemplate") as ControlTemplate;
            ((Control) this.DeviceDisplayControl).Template = controlTemplate;
          }
        }

        /// <summary>
        /// Populates a MyControlStation from a device model view unless the device is null or has a
        /// realistic rendering. Clipboard flags are cleared, then either a keypad station or a
        /// phantom station is created.
        /// </summary>
        public void LoadDomainDeviceForProgramming(
          DeviceModelViewBase deviceModel,
          MyControlStation myControlStation)
        {
          if (deviceModel == null || this.RealisticControlExists(deviceModel))
            return;
          if (myControlStation != null)
          {
            myControlStation.IsClipboardDeviceCopy = false;
            myControlStation.IsClipboardDeviceCut = false;
            myControlStation.IsClipboardButtonCopy = false;
            myControlStation.IsClipboardButtonCut = false;
            // Physical buttons or at least one sensor connection lead to a keypad station.
            if (deviceModel.ModelInfo.HasPhysicalButton || ((Collection<SensorConnectionModelViewBase>) deviceModel.SensorConnectionModelViewCollection).Count > 0)
            {
              myControlStation.CreateControlStation(LogicalButtonTypes.KEYPAD);
              if (deviceModel is ControlStationDeviceModelView)
              {
                // A control station device passes its underlying device and its station's shade
                // group count; other device types pass null and 0.
                myControlStation.AddDevice(deviceModel.ModelInfo, (object) ((ControlStationDeviceModelView) deviceModel).GetDevice(), ((ControlStationDeviceModelView) deviceModel).ControlStationModelView.ShadeGroupCount);
              }
              else
              {
                myControlStation.AddDevice(deviceModel.ModelInfo, (object) null, 0);
              }
              if (((Collection<KeypadButtonModelView>) deviceModel.KeypadButtonModelViewCollection).Count > 0)
              {
                foreach (KeypadButtonModelView keypadButtonModelView in (Collection<KeypadButtonModelView>) deviceModel.KeypadButtonModelViewCollection)
                {
                  // Selects the first button with IsIRButton explicitly false and a ButtonInfoId
                  // set; buttons whose IsIRButton is unset are skipped.
                  if (keypadButtonModelView.IsIRButton.HasValue && !keypadButtonModelView.IsIRButton.Value && keypadButtonModelView.ButtonInfoId.HasValue)
                  {
                    myControlStation.SelectedButtonInfoId = keypadButtonModelView.ButtonInfoId.Value;
                    break;
                  }
                }
              }
              else
              {
                // Without keypad buttons, the first sensor connection's detail info is selected;
                // with no sensor connection nothing more is set.
                if (((Collection<SensorConnectionModelViewBase>) deviceModel.SensorConnectionModelViewCollection).Count <= 0)
                  return;
                myControlStation.SelectedSensorConnectionDetailInfo = ((Collection<SensorConnectionModelViewBase>) deviceModel.SensorConnectionModelViewCollection)[0].SensorConnectionDetailInfo;
              }
            }
            else
            {
              // Devices with neither physical buttons nor sensors get a phantom station only when
              // the model has phantom buttons; otherwise only the cleared clipboard flags remain.
              if (!deviceModel.ModelInfo.HasPhantomButton)
                return;
              myControlStation.CreateControlStation(LogicalButtonTypes.Phantom);
              myControlStation.AddDevice(deviceModel.ModelInfo, (object) null, 0);
              // The phantom path reads the first keypad button model view, so it expects at least
              // one; a button without ButtonInfoId leaves the selection unset.
              if (!((Collection<KeypadButtonModelView>) deviceModel.KeypadButtonModelViewCollection)[0].ButtonInfoId.HasValue)
                return;
              myControlStation.SelectedButtonInfoId = ((Collection<KeypadButtonModelView>) deviceModel.KeypadButtonModelViewCollection)[0].ButtonInfoId.Value;
            }
          }
        }

        /// <summary>
        /// Calls the visibility converter directly with the device and the programmable template
        /// selector as its parameter; only a result of Visible counts as a realistic rendering.
        /// FindResource throws if either resource key is missing.
        /// </summary>
        private bool RealisticControlExists(DeviceModelViewBase deviceModel)
        {
          IMultiValueConverter resource1 = (IMultiValueConverter) this.FindResource((object) "RealisticControlVisibilityConverter");
          DataTemplateSelector resource2 = (DataTemplateSelector) (RealisticDeviceTemplateSelector) this.FindResource((object) "RealisticProgrammableDeviceTemplateSelector");
          return (Visibility) resource1.Convert(new object[1]
          {
            (object) deviceModel
          }, (Type) null, (object) resource2, CultureInfo.CurrentCulture) == Visibility.Visible;
        }
    }
}
