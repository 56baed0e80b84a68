/*
 * Builds and prints a two-column table of keyboard shortcuts from a JSON file in the application
 * data directory. The constructor first copies that file out of an embedded resource if it is
 * missing. A mutex named after the file's path makes concurrent processes write it only once.
 * ApplicationShortcuts builds the FlowDocument lazily and caches it. A product-type event clears
 * the cache and raises a change notification, so the binding rebuilds the table with the current
 * product filter. Printing builds a fresh document from the same file and passes its paginator to
 * the print dialog.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Reflection;
using System.Security.Policy;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using static Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;

namespace Belridor.Gulliver.QuantumResi.Main
{
    [BelridorLogging]
    public class ShortcutViewModel : ViewModelBase
    {
        #region constants
        /// <summary>
        /// Used both to locate the copied file and as the suffix of the embedded resource name, so
        /// the two must stay in step.
        /// </summary>
        private const string shortcutJsonFileName = "ShortcutKeyInformation.json";
        #endregion

        /// <summary>
        /// Null means the table must be rebuilt on the next read of ApplicationShortcuts.
        /// </summary>
        private FlowDocument applicationShortcuts;
        public ShortcutViewModel()
        {
            // Runs before any read of ApplicationShortcuts, because building the table reads this
            // file from the application data directory.
            CopyConfigFile();
        }

        #region public properties

        public string ShortcutsTitle
        {
            get
            {
                return GetManager().GetString(VisualID.Designer_Shortcuts_Title);
            }
        }

        public FlowDocument ApplicationShortcuts
        {
            get
            {
                if (applicationShortcuts is null)
                {
                    applicationShortcuts = GetApplicationShortcut();
                }
                return applicationShortcuts;
            }
        }

        #endregion

        #region Configure Commands

        /// <inheritdoc />
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            CloseViewCommand = new DelegateCommand<object>(CloseView);
            PrintCommand = new DelegateCommand<object>(Print);
        }

        public ICommand CloseViewCommand { get; private set; }
        public ICommand PrintCommand { get; private set; }

        #endregion

        #region Event Configurations

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Listens for the product-type event, since the rows shown depend on the configured
            // product type.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProductTypeSet, (UICommunicationType)QuantumResiUICommunicationType.OnProductTypeSet);
        }

        #endregion Event Configurations

        #region Event Handlers
        private void OnProductTypeSet(UICommunicationEventArgs eventArgs)
        {
            // Dropping the cache and raising the notification makes the binding call the getter
            // again, which rebuilds the table under the new product type.
            applicationShortcuts = null;
            RaisePropertyChangedEvent("ApplicationShortcuts");
        }
        #endregion Event Handlers

        #region UI Command Handlers

        /// <summary>
        /// Close the Shortcut Screen
        /// </summary>
        /// <param name="parameter"></param>
        private void CloseView(object parameter)
        {
            ClosePopupView("ShortcutDialog");
        }

        /// <summary>
        /// Handler for PrintCommand.
        /// </summary>
        /// <param name="parameter"></param>
        private void Print(object? parameter)
        {
            try
            {
                System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();
                // ShowDialog returns a nullable bool, and both false and null (cancelled or
                // closed) end without printing.
                if (printDlg.ShowDialog() != true)
                {
                    return;
                }
                // Builds a new document from the file rather than reusing the cached one.
                var docViewer = GetApplicationShortcut();
                printDlg.PrintDocument(((IDocumentPaginatorSource)docViewer).DocumentPaginator, ShortcutsTitle);
            }
            catch (Exception)
            {
                // Any exception, including an unreadable or malformed shortcut file, shows the
                // localized print-failure message and is not rethrown.
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.FlowDocumentPrintingFail), false, null);
            }
        }

        private FlowDocument GetApplicationShortcut()
        {


            JToken? shortcutJsonData;
            using (var fileReader = new StreamReader(new FileInfo(System.IO.Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, shortcutJsonFileName)).FullName))
            {
                // Expects a JSON array whose items each carry "Key" and "DescriptionStringId"; the
                // file is read and parsed on every call.
                shortcutJsonData = JToken.Parse(fileReader.ReadToEnd());
            }

            var document = new FlowDocument();

            var table = new Table();
            var headers = new TableRowGroup();
            var headerRow = new TableRow();

            document.Blocks.Add(table);

            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            // A single row group holds the header row and all data rows, so the foreground, font
            // and size set below apply to every row, while only the header row is bold.
            table.RowGroups.Add(headers);

            headers.Rows.Add(headerRow);
            // With no current Application the brush is null and the default foreground applies.
            headers.Foreground = System.Windows.Application.Current?.FindResource("DefaultTextForegroundBrush") as SolidColorBrush;
            headers.FontFamily = new FontFamily("Open Sans");
            headers.FontSize = 13;
            headerRow.FontWeight = FontWeights.Bold;

            headerRow.Cells.Add(new TableCell(new Paragraph(new Run(GetManager().GetString(VisualID.Designer_ShortcutName_ColumnHeading)))));
            headerRow.Cells.Add(new TableCell(new Paragraph(new Run(GetManager().GetString(VisualID.Designer_ShortcutDescription_ColumnHeading)))));

            // Counts only rows actually added, which drives the alternating shading.
            var index = 0;
            foreach (var shortcut in shortcutJsonData)
            {
                // The "D" entry is left out when IsQuantumResiOrRadioRa3 holds for the configured
                // product type, which is read anew on each build.
                if (shortcut["Key"].ToString() == "D" && ProductTypeExtensionMethods.IsQuantumResiOrRadioRa3(GulliverConfiguration.Instance.ProductType))
                {
                    continue;
                }
                TableRow row = new TableRow();
                // Pre-increment makes the 2nd, 4th, … added rows shaded; skipped entries don't
                // count, so for entries A, D, E with "D" skipped, A is 1 (plain) and E is 2
                // (shaded).
                if (++index % 2 == 0)
                {
                    row.Background = System.Windows.Application.Current?.FindResource("ShortCutAlternatingRowBrush") as SolidColorBrush;
                }
                headers.Rows.Add(row);
                row.Cells.Add(new TableCell(new Paragraph(new Run(shortcut["Key"].ToString()))));

                // The id is turned into an I18NStringKey and looked up, so the cell shows
                // localized text rather than the raw id.
                row.Cells.Add(new TableCell(new Paragraph(new Run(VisualIdManager.GetManager().GetString(I18NStringKey.FromObject(shortcut["DescriptionStringId"])))) { TextAlignment = TextAlignment.Left }));

            }

            return document;
        }

        private void CopyConfigFile()
        {
            FileInfo outputFile = new FileInfo(System.IO.Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, shortcutJsonFileName));
            // Quick check without the lock; the check is repeated after WaitOne because another
            // process may have written the file meanwhile.
            if (!outputFile.Exists)
            {
                Mutex mutex = null;

                try
                {
                    mutex = GetMutexForFile(outputFile.FullName);

                    mutex.WaitOne();

                    outputFile.Refresh();
                    if (!outputFile.Exists)
                    {
                        // Written to a side file and then moved into place, so the quick check
                        // never sees a partly written file.
                        string tempPath = outputFile.FullName + ".tmp";
                        // The manifest resource name is the namespace and folder path followed by
                        // the file name.
                        using (Stream input = Assembly.GetExecutingAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Main.Shortcut." + shortcutJsonFileName))
                        using (FileStream output = new FileStream(tempPath, FileMode.Create))
                            for (int i = 0; i < input.Length; i++)
                            {
                                // Copies exactly input.Length bytes, one at a time.
                                output.WriteByte((byte)input.ReadByte());
                            }
                        File.Move(tempPath, outputFile.FullName);
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged and not rethrown, so the view model is still
                    // constructed.
                    Log.LogError(e);
                }
                finally
                {
                    if (mutex is not null)
                    {
                        // Released only when a mutex was obtained.
                        mutex.ReleaseMutex();
                        mutex.Dispose();
                    }


                }
            }
        }

        private Mutex GetMutexForFile(string filePath)
        {
            // Backslashes are swapped because Windows reserves them in kernel object names for
            // prefixes such as Global\, so a raw path cannot be used as the name.
            var fileHash = filePath.Replace('\\', '/');

            // Created unowned, so the caller must call WaitOne before touching the file.
            return new Mutex(false, fileHash);
        }
        #endregion

        private static ILogger<ShortcutViewModel> Log { get { return BelridorLogging<ShortcutViewModel>.Log; } }
    }
}
