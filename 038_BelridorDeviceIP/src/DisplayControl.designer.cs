namespace Belridor.DeviceIP
{
    partial class DisplayControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.deviceErrorTextBox = new System.Windows.Forms.TextBox();
            this.updateDeviceButton = new System.Windows.Forms.Button();
            this.propertiesGroupBox = new System.Windows.Forms.GroupBox();
            this.propertiesDataGridView = new System.Windows.Forms.DataGridView();
            this.deviceListView = new System.Windows.Forms.ListView();
            this.stepTwoLabel = new System.Windows.Forms.Label();
            this.stepOneLabel = new System.Windows.Forms.Label();
            this.refreshNicListViewButton = new System.Windows.Forms.Button();
            this.nicListView = new System.Windows.Forms.ListView();
            this.numberOfDevicesFoundLabel = new System.Windows.Forms.Label();
            this.refreshDeviceListViewButton = new System.Windows.Forms.Button();
            this.ttlLabel = new System.Windows.Forms.Label();
            this.ttlComboBox = new System.Windows.Forms.ComboBox();
            this.propertiesGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.propertiesDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // deviceErrorTextBox
            // 
            this.deviceErrorTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.deviceErrorTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.deviceErrorTextBox.Location = new System.Drawing.Point(6, 20);
            this.deviceErrorTextBox.Multiline = true;
            this.deviceErrorTextBox.Name = "deviceErrorTextBox";
            this.deviceErrorTextBox.ReadOnly = true;
            this.deviceErrorTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.deviceErrorTextBox.Size = new System.Drawing.Size(856, 189);
            this.deviceErrorTextBox.TabIndex = 2;
            // 
            // updateDeviceButton
            // 
            this.updateDeviceButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.updateDeviceButton.Location = new System.Drawing.Point(6, 187);
            this.updateDeviceButton.Name = "updateDeviceButton";
            this.updateDeviceButton.Size = new System.Drawing.Size(856, 23);
            this.updateDeviceButton.TabIndex = 1;
            this.updateDeviceButton.UseVisualStyleBackColor = true;
            this.updateDeviceButton.Click += new System.EventHandler(this.updateDeviceButton_Click);
            // 
            // propertiesGroupBox
            // 
            this.propertiesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertiesGroupBox.Controls.Add(this.deviceErrorTextBox);
            this.propertiesGroupBox.Controls.Add(this.updateDeviceButton);
            this.propertiesGroupBox.Controls.Add(this.propertiesDataGridView);
            this.propertiesGroupBox.Location = new System.Drawing.Point(16, 269);
            this.propertiesGroupBox.Name = "propertiesGroupBox";
            this.propertiesGroupBox.Size = new System.Drawing.Size(868, 216);
            this.propertiesGroupBox.TabIndex = 7;
            this.propertiesGroupBox.TabStop = false;
            // 
            // propertiesDataGridView
            // 
            this.propertiesDataGridView.AllowUserToAddRows = false;
            this.propertiesDataGridView.AllowUserToDeleteRows = false;
            this.propertiesDataGridView.AllowUserToResizeRows = false;
            this.propertiesDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertiesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.propertiesDataGridView.Location = new System.Drawing.Point(6, 19);
            this.propertiesDataGridView.Name = "propertiesDataGridView";
            this.propertiesDataGridView.Size = new System.Drawing.Size(856, 162);
            this.propertiesDataGridView.TabIndex = 0;
            // 
            // deviceListView
            // 
            this.deviceListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.deviceListView.FullRowSelect = true;
            this.deviceListView.HideSelection = false;
            this.deviceListView.Location = new System.Drawing.Point(16, 142);
            this.deviceListView.MultiSelect = false;
            this.deviceListView.Name = "deviceListView";
            this.deviceListView.ShowItemToolTips = true;
            this.deviceListView.Size = new System.Drawing.Size(868, 121);
            this.deviceListView.TabIndex = 6;
            this.deviceListView.UseCompatibleStateImageBehavior = false;
            this.deviceListView.SelectedIndexChanged += new System.EventHandler(this.deviceListView_SelectedIndexChanged);
            this.deviceListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.deviceListView_ColumnClick);
            // 
            // stepTwoLabel
            // 
            this.stepTwoLabel.AutoSize = true;
            this.stepTwoLabel.Location = new System.Drawing.Point(16, 113);
            this.stepTwoLabel.Name = "stepTwoLabel";
            this.stepTwoLabel.Size = new System.Drawing.Size(0, 13);
            this.stepTwoLabel.TabIndex = 4;
            // 
            // stepOneLabel
            // 
            this.stepOneLabel.AutoSize = true;
            this.stepOneLabel.Location = new System.Drawing.Point(16, 8);
            this.stepOneLabel.Name = "stepOneLabel";
            this.stepOneLabel.Size = new System.Drawing.Size(0, 13);
            this.stepOneLabel.TabIndex = 0;
            // 
            // refreshNicListViewButton
            // 
            this.refreshNicListViewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.refreshNicListViewButton.Location = new System.Drawing.Point(809, 3);
            this.refreshNicListViewButton.Name = "refreshNicListViewButton";
            this.refreshNicListViewButton.Size = new System.Drawing.Size(75, 23);
            this.refreshNicListViewButton.TabIndex = 1;
            this.refreshNicListViewButton.UseVisualStyleBackColor = true;
            this.refreshNicListViewButton.Click += new System.EventHandler(this.refreshNicListViewButton_Click);
            // 
            // nicListView
            // 
            this.nicListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nicListView.FullRowSelect = true;
            this.nicListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.nicListView.HideSelection = false;
            this.nicListView.Location = new System.Drawing.Point(16, 32);
            this.nicListView.MultiSelect = false;
            this.nicListView.Name = "nicListView";
            this.nicListView.ShowItemToolTips = true;
            this.nicListView.Size = new System.Drawing.Size(868, 56);
            this.nicListView.TabIndex = 2;
            this.nicListView.UseCompatibleStateImageBehavior = false;
            this.nicListView.SelectedIndexChanged += new System.EventHandler(this.nicListView_SelectedIndexChanged);
            // 
            // numberOfDevicesFoundLabel
            // 
            this.numberOfDevicesFoundLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numberOfDevicesFoundLabel.AutoSize = true;
            this.numberOfDevicesFoundLabel.Location = new System.Drawing.Point(746, 97);
            this.numberOfDevicesFoundLabel.Name = "numberOfDevicesFoundLabel";
            this.numberOfDevicesFoundLabel.Size = new System.Drawing.Size(0, 13);
            this.numberOfDevicesFoundLabel.TabIndex = 3;
            this.numberOfDevicesFoundLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // refreshDeviceListViewButton
            // 
            this.refreshDeviceListViewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.refreshDeviceListViewButton.Location = new System.Drawing.Point(809, 113);
            this.refreshDeviceListViewButton.Name = "refreshDeviceListViewButton";
            this.refreshDeviceListViewButton.Size = new System.Drawing.Size(75, 23);
            this.refreshDeviceListViewButton.TabIndex = 5;
            this.refreshDeviceListViewButton.UseVisualStyleBackColor = true;
            this.refreshDeviceListViewButton.Click += new System.EventHandler(this.refreshDeviceListViewButton_Click);
            // 
            // ttlLabel
            // 
            this.ttlLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ttlLabel.AutoSize = true;
            this.ttlLabel.Location = new System.Drawing.Point(660, 97);
            this.ttlLabel.Name = "ttlLabel";
            this.ttlLabel.Size = new System.Drawing.Size(30, 13);
            this.ttlLabel.TabIndex = 8;
            this.ttlLabel.Text = "TTL:";
            // 
            // ttlComboBox
            // 
            this.ttlComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ttlComboBox.FormattingEnabled = true;
            this.ttlComboBox.Location = new System.Drawing.Point(696, 94);
            this.ttlComboBox.Name = "ttlComboBox";
            this.ttlComboBox.Size = new System.Drawing.Size(44, 21);
            this.ttlComboBox.TabIndex = 9;
            // 
            // DisplayControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ttlComboBox);
            this.Controls.Add(this.ttlLabel);
            this.Controls.Add(this.propertiesGroupBox);
            this.Controls.Add(this.deviceListView);
            this.Controls.Add(this.stepTwoLabel);
            this.Controls.Add(this.stepOneLabel);
            this.Controls.Add(this.refreshNicListViewButton);
            this.Controls.Add(this.nicListView);
            this.Controls.Add(this.numberOfDevicesFoundLabel);
            this.Controls.Add(this.refreshDeviceListViewButton);
            this.Name = "DisplayControl";
            this.Size = new System.Drawing.Size(900, 489);
            this.Load += new System.EventHandler(this.DisplayControl_Load);
            this.Resize += new System.EventHandler(this.DisplayControl_Resize);
            this.propertiesGroupBox.ResumeLayout(false);
            this.propertiesGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.propertiesDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
     
        private System.Windows.Forms.TextBox deviceErrorTextBox;
        private System.Windows.Forms.Button updateDeviceButton;
        private System.Windows.Forms.GroupBox propertiesGroupBox;
        private System.Windows.Forms.DataGridView propertiesDataGridView;
        private System.Windows.Forms.ListView deviceListView;
        private System.Windows.Forms.Label stepTwoLabel;
        private System.Windows.Forms.Label stepOneLabel;
        private System.Windows.Forms.Button refreshNicListViewButton;
        private System.Windows.Forms.ListView nicListView;
        private System.Windows.Forms.Label numberOfDevicesFoundLabel;
        private System.Windows.Forms.Button refreshDeviceListViewButton;
        private System.Windows.Forms.Label ttlLabel;
        private System.Windows.Forms.ComboBox ttlComboBox;
    }
}
