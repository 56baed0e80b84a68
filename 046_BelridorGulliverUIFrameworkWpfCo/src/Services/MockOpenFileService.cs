/*
 * Stands in for the file-open dialog in tests. ShowDialog opens nothing; it returns the answer of
 * the next delegate from a first-in, first-out queue and throws ApplicationException when none is
 * queued. The file properties are plain stored values that ShowDialog never writes, so a test sets
 * FileName, FileNames and the rest itself to simulate what a user picked.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Belridor.Gulliver.Infrastructure;

    using Microsoft.Win32;

    public class MockOpenFileService : IOpenFileService
    {
        private bool multiSelect;
        private string[] fileNames;
        private string[] safeFileNames;

        /// <summary>
        /// Both ShowDialog overloads draw from this one queue, one delegate per call, in call
        /// order.
        /// </summary>
        public Queue<Func<bool?>> ShowDialogResponders { get; set; }

        /// <summary>
        /// The single-value strings start empty, while FileNames, SafeFileNames and Title start
        /// null until a test sets them.
        /// </summary>
        private string fileName = string.Empty;
        private string filter = string.Empty;
        private string initialDirectory = string.Empty;
        private string safeFileName = string.Empty;

        public MockOpenFileService()
        {
            ShowDialogResponders = new Queue<Func<bool?>>();
        }

        /// <summary>
        /// The owner is ignored; this overload behaves exactly like the parameterless one.
        /// </summary>
        public bool? ShowDialog(Window owner)
        {
            if (ShowDialogResponders.Count == 0)
            {
                throw new ApplicationException("MockOpenFileService ShowDialog method expects a Func<bool?> callback \r\ndelegate to be enqueued for each ShowDialog call");
            }
            return ShowDialogResponders.Dequeue()();
        }

        public bool? ShowDialog()
        {
            if (ShowDialogResponders.Count == 0)
            {
                throw new ApplicationException("MockOpenFileService ShowDialog method expects a Func<bool?> callback \r\ndelegate to be enqueued for each ShowDialog call");
            }
            return ShowDialogResponders.Dequeue()();
        }

        /// <summary>
        /// Adds a scripted answer. For example, enqueueing a delegate that returns false makes the
        /// next ShowDialog report a cancelled dialog.
        /// </summary>
        public void Enqueue(Func<bool?> responder)
        {
            ShowDialogResponders.Enqueue(responder);
        }

        /// <summary>
        /// Shorthand that scripts one accepted dialog; the next ShowDialog returns true.
        /// </summary>
        public void Enqueue()
        {
            ShowDialogResponders.Enqueue(() => true);
        }

        public string FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
            }
        }

        public string Filter
        {
            get
            {
                return filter;
            }

            set
            {
                filter = value;
            }
        }

        public string InitialDirectory
        {
            get
            {
                return initialDirectory;
            }

            set
            {
                initialDirectory = value;
            }
        }

        public string SafeFileName
        {
            get
            {
                return safeFileName;
            }

            set
            {
                safeFileName = value;
            }
        }

        /// <summary>
        /// Returns or sets whether multiple files can be selected in the dialog box.
        /// </summary>
        public bool MultiSelect
        {
            get
            {
                return multiSelect;
            }

            set
            {
                multiSelect = value;
            }
        }

        /// <summary>
        /// Returns an array of full file paths of all selected files in the dialog box.
        /// </summary>
        public string[] FileNames
        {
            get
            {
                return fileNames;
            }

            set
            {
                fileNames = value;
            }
        }

        /// <summary>
        /// Returns an array of the file names without the path of the selected files in the dialog box.
        /// </summary>
        public string[] SafeFileNames
        {
            get
            {
                return safeFileNames;
            }

            set
            {
                safeFileNames = value;
            }
        }

        public string Title { get; set; }
    }
}
