using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows.Forms;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    partial class ProgressForm
    {
        private Belridor.Gulliver.Infrastructure.I18N.IBelridorI18NReaderInstance stringManager;


        #region Windows Form Designer generated code

        //Required designer variable.

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.TableLayoutPanel mainPanel;

        //Form1 overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            progressBar = new System.Windows.Forms.ProgressBar();
            labelText = new System.Windows.Forms.Label();
            base.SuspendLayout();
            //
            //progressBar
            //
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(305, 23);
            progressBar.Step = 1;
            progressBar.TabIndex = 0;
            progressBar.Margin = new System.Windows.Forms.Padding(15, 0, 0, 0);

            //
            //labelText
            //
            labelText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            labelText.Location = new System.Drawing.Point(12, 19);
            labelText.Name = "labelText";
            labelText.Size = new System.Drawing.Size(305, 42);
            labelText.TabIndex = 1;
            labelText.Text = "labelText";
            labelText.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            labelText.Margin = new System.Windows.Forms.Padding(15, 5, 0, 0);

            //Create Table Layout Panel which contains content
            mainPanel = new TableLayoutPanel();
            mainPanel.Size = new System.Drawing.Size(305, 100);
            mainPanel.ColumnCount = 1;
            mainPanel.RowCount = 3;
            mainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            mainPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            mainPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 90F));
            mainPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            mainPanel.Controls.Add(labelText, 0, 1);
            mainPanel.Controls.Add(progressBar, 0, 2);
            mainPanel.Dock = DockStyle.Fill;

            //
            //ProgressForm
            //
            ClientSize = new System.Drawing.Size(329, 116);
            ControlBox = false;
            Controls.Add(mainPanel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Name = "ProgressForm";
            ShowInTaskbar = false;
            Text = "ProgressForm";

            ResumeLayout(false);
        }

        #endregion

    }
}
