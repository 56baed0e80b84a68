/*
 * Exposes a Windows Forms folder picker through IFolderBrowserService and converts its result to
 * the framework's own result enum. One FolderBrowserDialog lives as long as the service, so a path
 * chosen in one call is still preselected in the next.
 */
using System.Windows.Forms;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public class FolderBrowserService : IFolderBrowserService
    {

        #region Private Variables

        /// <summary>
        /// Created with the service and reused by every ShowDialog call.
        /// </summary>
        FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
        
        #endregion


        /// <summary>
        /// Set before ShowDialog to choose the starting folder; read after an OK result to get the
        /// folder the user picked.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                return folderBrowserDialog.SelectedPath;
            }
            set
            {
                folderBrowserDialog.SelectedPath = value;
            }
        }

        public FolderBrowserCustomDialogResults ShowDialog()
        {
            // Blocks until the user closes the picker.
            DialogResult result = folderBrowserDialog.ShowDialog();

            return GetResult(result);
        }

        /// <summary>
        /// To Get Results
        /// </summary>
        /// <param name="result">To know the selected result</param>
        /// <returns>FolderBrowserCustomDialogResults</returns>
        private FolderBrowserCustomDialogResults GetResult(DialogResult result)
        {
            // Starts as None, so any DialogResult without a matching case, None included, maps to
            // None.
            FolderBrowserCustomDialogResults finalResult = FolderBrowserCustomDialogResults.None;
            switch (result)
            {
                case System.Windows.Forms.DialogResult.OK:
                    finalResult = FolderBrowserCustomDialogResults.OK;
                    break;
                case System.Windows.Forms.DialogResult.Cancel:
                    finalResult = FolderBrowserCustomDialogResults.Cancel;
                    break;
                case System.Windows.Forms.DialogResult.Abort:
                    finalResult = FolderBrowserCustomDialogResults.Abort;
                    break;
                case System.Windows.Forms.DialogResult.Retry:
                    finalResult = FolderBrowserCustomDialogResults.Retry;
                    break;
                case System.Windows.Forms.DialogResult.Ignore:
                    finalResult = FolderBrowserCustomDialogResults.Ignore;
                    break;
                case System.Windows.Forms.DialogResult.Yes:
                    finalResult = FolderBrowserCustomDialogResults.Yes;
                    break;
                case System.Windows.Forms.DialogResult.No:
                    finalResult = FolderBrowserCustomDialogResults.No;
                    break;
                default:
                    break;
            }
            return finalResult;
        }

    }
}
