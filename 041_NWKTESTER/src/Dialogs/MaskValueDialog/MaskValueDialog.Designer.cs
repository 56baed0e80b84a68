namespace Dialogs.MaskValueDialog
{
    partial class MaskValueDialog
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.HintTextBox = new System.Windows.Forms.TextBox();
            this.MaskLabel = new System.Windows.Forms.Label();
            this.ValueLabel = new System.Windows.Forms.Label();
            this.ValueTextBox = new System.Windows.Forms.MaskedTextBox();
            this.OkButton = new System.Windows.Forms.Button();
            this.YesButton = new System.Windows.Forms.Button();
            this.NoButton = new System.Windows.Forms.Button();
            this.KancelButton = new System.Windows.Forms.Button();
            this.MaskRadioPanel = new System.Windows.Forms.Panel();
            this.MaskLiteral = new System.Windows.Forms.RadioButton();
            this.MaskHex = new System.Windows.Forms.RadioButton();
            this.MaskDec = new System.Windows.Forms.RadioButton();
            this.MaskTextBox = new System.Windows.Forms.TextBox();
            this.ValueRadioPanel = new System.Windows.Forms.Panel();
            this.ValueLiteral = new System.Windows.Forms.RadioButton();
            this.ValueHex = new System.Windows.Forms.RadioButton();
            this.ValueDec = new System.Windows.Forms.RadioButton();
            this.MaskRadioPanel.SuspendLayout();
            this.ValueRadioPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // HintTextBox
            // 
            this.HintTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.HintTextBox.Font = new System.Drawing.Font("Courier New", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HintTextBox.Location = new System.Drawing.Point(28, 12);
            this.HintTextBox.Name = "HintTextBox";
            this.HintTextBox.ReadOnly = true;
            this.HintTextBox.Size = new System.Drawing.Size(236, 19);
            this.HintTextBox.TabIndex = 0;
            // 
            // MaskLabel
            // 
            this.MaskLabel.AutoSize = true;
            this.MaskLabel.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaskLabel.Location = new System.Drawing.Point(27, 52);
            this.MaskLabel.Name = "MaskLabel";
            this.MaskLabel.Size = new System.Drawing.Size(40, 16);
            this.MaskLabel.TabIndex = 1;
            this.MaskLabel.Text = "MASK";
            // 
            // ValueLabel
            // 
            this.ValueLabel.AutoSize = true;
            this.ValueLabel.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ValueLabel.Location = new System.Drawing.Point(19, 112);
            this.ValueLabel.Name = "ValueLabel";
            this.ValueLabel.Size = new System.Drawing.Size(48, 16);
            this.ValueLabel.TabIndex = 2;
            this.ValueLabel.Text = "VALUE";
            // 
            // ValueTextBox
            // 
            this.ValueTextBox.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ValueTextBox.Location = new System.Drawing.Point(75, 109);
            this.ValueTextBox.Name = "ValueTextBox";
            this.ValueTextBox.Size = new System.Drawing.Size(190, 22);
            this.ValueTextBox.TabIndex = 4;
            this.ValueTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // OkButton
            // 
            this.OkButton.BackColor = System.Drawing.Color.Green;
            this.OkButton.ForeColor = System.Drawing.Color.White;
            this.OkButton.Location = new System.Drawing.Point(109, 172);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 30);
            this.OkButton.TabIndex = 6;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = false;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // YesButton
            // 
            this.YesButton.BackColor = System.Drawing.Color.Green;
            this.YesButton.ForeColor = System.Drawing.Color.White;
            this.YesButton.Location = new System.Drawing.Point(28, 172);
            this.YesButton.Name = "YesButton";
            this.YesButton.Size = new System.Drawing.Size(75, 30);
            this.YesButton.TabIndex = 8;
            this.YesButton.Text = "YES";
            this.YesButton.UseVisualStyleBackColor = false;
            this.YesButton.Click += new System.EventHandler(this.YesButton_Click);
            // 
            // NoButton
            // 
            this.NoButton.BackColor = System.Drawing.Color.Yellow;
            this.NoButton.Location = new System.Drawing.Point(109, 172);
            this.NoButton.Name = "NoButton";
            this.NoButton.Size = new System.Drawing.Size(75, 30);
            this.NoButton.TabIndex = 9;
            this.NoButton.Text = "NO";
            this.NoButton.UseVisualStyleBackColor = false;
            this.NoButton.Click += new System.EventHandler(this.NoButton_Click);
            // 
            // KancelButton
            // 
            this.KancelButton.BackColor = System.Drawing.Color.Red;
            this.KancelButton.Location = new System.Drawing.Point(190, 172);
            this.KancelButton.Name = "KancelButton";
            this.KancelButton.Size = new System.Drawing.Size(75, 30);
            this.KancelButton.TabIndex = 10;
            this.KancelButton.Text = "CANCEL";
            this.KancelButton.UseVisualStyleBackColor = false;
            this.KancelButton.Click += new System.EventHandler(this.KancelButton_Click);
            // 
            // MaskRadioPanel
            // 
            this.MaskRadioPanel.Controls.Add(this.MaskLiteral);
            this.MaskRadioPanel.Controls.Add(this.MaskHex);
            this.MaskRadioPanel.Controls.Add(this.MaskDec);
            this.MaskRadioPanel.Location = new System.Drawing.Point(74, 79);
            this.MaskRadioPanel.Name = "MaskRadioPanel";
            this.MaskRadioPanel.Size = new System.Drawing.Size(190, 22);
            this.MaskRadioPanel.TabIndex = 11;
            // 
            // MaskLiteral
            // 
            this.MaskLiteral.AutoSize = true;
            this.MaskLiteral.Location = new System.Drawing.Point(121, 3);
            this.MaskLiteral.Name = "MaskLiteral";
            this.MaskLiteral.Size = new System.Drawing.Size(69, 17);
            this.MaskLiteral.TabIndex = 2;
            this.MaskLiteral.Text = "LITERAL";
            this.MaskLiteral.UseVisualStyleBackColor = true;
            this.MaskLiteral.CheckedChanged += new System.EventHandler(this.MaskLiteral_CheckedChanged);
            // 
            // MaskHex
            // 
            this.MaskHex.AutoSize = true;
            this.MaskHex.Location = new System.Drawing.Point(61, 3);
            this.MaskHex.Name = "MaskHex";
            this.MaskHex.Size = new System.Drawing.Size(47, 17);
            this.MaskHex.TabIndex = 1;
            this.MaskHex.Text = "HEX";
            this.MaskHex.UseVisualStyleBackColor = true;
            this.MaskHex.CheckedChanged += new System.EventHandler(this.MaskHex_CheckedChanged);
            // 
            // MaskDec
            // 
            this.MaskDec.AutoSize = true;
            this.MaskDec.Location = new System.Drawing.Point(1, 3);
            this.MaskDec.Name = "MaskDec";
            this.MaskDec.Size = new System.Drawing.Size(47, 17);
            this.MaskDec.TabIndex = 0;
            this.MaskDec.Text = "DEC";
            this.MaskDec.UseVisualStyleBackColor = true;
            this.MaskDec.CheckedChanged += new System.EventHandler(this.MaskDec_CheckedChanged);
            // 
            // MaskTextBox
            // 
            this.MaskTextBox.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaskTextBox.Location = new System.Drawing.Point(74, 49);
            this.MaskTextBox.Name = "MaskTextBox";
            this.MaskTextBox.ReadOnly = true;
            this.MaskTextBox.Size = new System.Drawing.Size(190, 22);
            this.MaskTextBox.TabIndex = 12;
            this.MaskTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // ValueRadioPanel
            // 
            this.ValueRadioPanel.Controls.Add(this.ValueLiteral);
            this.ValueRadioPanel.Controls.Add(this.ValueHex);
            this.ValueRadioPanel.Controls.Add(this.ValueDec);
            this.ValueRadioPanel.Location = new System.Drawing.Point(75, 139);
            this.ValueRadioPanel.Name = "ValueRadioPanel";
            this.ValueRadioPanel.Size = new System.Drawing.Size(190, 22);
            this.ValueRadioPanel.TabIndex = 13;
            // 
            // ValueLiteral
            // 
            this.ValueLiteral.AutoSize = true;
            this.ValueLiteral.Location = new System.Drawing.Point(121, 3);
            this.ValueLiteral.Name = "ValueLiteral";
            this.ValueLiteral.Size = new System.Drawing.Size(69, 17);
            this.ValueLiteral.TabIndex = 2;
            this.ValueLiteral.Text = "LITERAL";
            this.ValueLiteral.UseVisualStyleBackColor = true;
            this.ValueLiteral.CheckedChanged += new System.EventHandler(this.ValueLiteral_CheckedChanged);
            // 
            // ValueHex
            // 
            this.ValueHex.AutoSize = true;
            this.ValueHex.Location = new System.Drawing.Point(61, 3);
            this.ValueHex.Name = "ValueHex";
            this.ValueHex.Size = new System.Drawing.Size(47, 17);
            this.ValueHex.TabIndex = 1;
            this.ValueHex.Text = "HEX";
            this.ValueHex.UseVisualStyleBackColor = true;
            this.ValueHex.CheckedChanged += new System.EventHandler(this.ValueHex_CheckedChanged);
            // 
            // ValueDec
            // 
            this.ValueDec.AutoSize = true;
            this.ValueDec.Location = new System.Drawing.Point(1, 3);
            this.ValueDec.Name = "ValueDec";
            this.ValueDec.Size = new System.Drawing.Size(47, 17);
            this.ValueDec.TabIndex = 0;
            this.ValueDec.Text = "DEC";
            this.ValueDec.UseVisualStyleBackColor = true;
            this.ValueDec.CheckedChanged += new System.EventHandler(this.ValueDec_CheckedChanged);
            // 
            // MaskValueDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 224);
            this.Controls.Add(this.ValueRadioPanel);
            this.Controls.Add(this.MaskTextBox);
            this.Controls.Add(this.MaskRadioPanel);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.ValueTextBox);
            this.Controls.Add(this.ValueLabel);
            this.Controls.Add(this.MaskLabel);
            this.Controls.Add(this.HintTextBox);
            this.Controls.Add(this.YesButton);
            this.Controls.Add(this.NoButton);
            this.Controls.Add(this.KancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MaskValueDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "REPLACE";
            this.Activated += new System.EventHandler(this.MaskValueDialog_Activated);
            this.MaskRadioPanel.ResumeLayout(false);
            this.MaskRadioPanel.PerformLayout();
            this.ValueRadioPanel.ResumeLayout(false);
            this.ValueRadioPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox HintTextBox;
        private System.Windows.Forms.Label MaskLabel;
        private System.Windows.Forms.Label ValueLabel;
        private System.Windows.Forms.MaskedTextBox ValueTextBox;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button YesButton;
        private System.Windows.Forms.Button NoButton;
        private System.Windows.Forms.Button KancelButton;
        private System.Windows.Forms.Panel MaskRadioPanel;
        private System.Windows.Forms.RadioButton MaskLiteral;
        private System.Windows.Forms.RadioButton MaskHex;
        private System.Windows.Forms.RadioButton MaskDec;
        private System.Windows.Forms.TextBox MaskTextBox;
        private System.Windows.Forms.Panel ValueRadioPanel;
        private System.Windows.Forms.RadioButton ValueLiteral;
        private System.Windows.Forms.RadioButton ValueHex;
        private System.Windows.Forms.RadioButton ValueDec;
    }
}
