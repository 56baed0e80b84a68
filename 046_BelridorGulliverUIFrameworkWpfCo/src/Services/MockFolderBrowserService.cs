/*
 * Test double for the folder picker: each ShowDialog call dequeues the next responder a test has
 * queued and returns what it produces. SelectedPath and RootFolder are plain stored values.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public class MockFolderBrowserService : IFolderBrowserService
    {
        /// <summary>
        /// List of responders that the ShowDialog may use. Typically each 
        /// call will require a corresponding responder. Queue is prioritized 
        /// as FIFO.
        /// </summary>
        public Queue<Func<FolderBrowserCustomDialogResults>> ShowDialogResponders { get; set; }

        /// <summary>
        /// ShowDialog never changes this; a responder that needs a path can set it on the service
        /// itself.
        /// </summary>
        private string selectedPath = string.Empty;

        /// <summary>
        /// Only stored and returned; nothing here reads it.
        /// </summary>
        private Environment.SpecialFolder rootFolder = Environment.SpecialFolder.MyDocuments;

        public MockFolderBrowserService()
        {
            this.ShowDialogResponders = new Queue<Func<FolderBrowserCustomDialogResults>>();
        }
        public string SelectedPath
        {
            get
            {
                return selectedPath;
            }

            set
            {
                selectedPath = value;
            }
        }

        public FolderBrowserCustomDialogResults ShowDialog()
        {
            if (ShowDialogResponders.Count == 0)
            {
                // An empty queue fails loudly, so a test that shows the dialog more times than it
                // queued responses stops here.
                throw new ApplicationException("MockFolderBrowserService ShowDialog method expects a Func<DialogResult> callback \r\ndelegate to be enqueued for each ShowDialog call");
            }

            // invoke the lambda for the next ShowDialog call (ie. FIFO) and
            // return the result.
            return ShowDialogResponders.Dequeue()();
        }

        public Environment.SpecialFolder RootFolder
        {
            get
            {
                return rootFolder;
            }

            set
            {
                rootFolder = value;
            }
        }
    }
}
