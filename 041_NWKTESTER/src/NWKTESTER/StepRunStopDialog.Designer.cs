namespace NWKTESTER
{
    partial class StepRunStopDialog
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
            this.StepButton = new System.Windows.Forms.Button();
            this.RunButton = new System.Windows.Forms.Button();
            this.StopButton = new System.Windows.Forms.Button();
            this.CommandTextBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // StepButton
            // 
            this.StepButton.BackColor = System.Drawing.Color.Green;
            this.StepButton.ForeColor = System.Drawing.Color.White;
            this.StepButton.Location = new System.Drawing.Point(30, 164);
            this.StepButton.Name = "StepButton";
            this.StepButton.Size = new System.Drawing.Size(75, 30);
            this.StepButton.TabIndex = 0;
            this.StepButton.Text = "STEP";
            this.StepButton.UseVisualStyleBackColor = false;
            this.StepButton.Click += new System.EventHandler(this.StepButton_Click);
            // 
            // RunButton
            // 
            this.RunButton.BackColor = System.Drawing.Color.Yellow;
            this.RunButton.Location = new System.Drawing.Point(111, 164);
            this.RunButton.Name = "RunButton";
            this.RunButton.Size = new System.Drawing.Size(75, 30);
            this.RunButton.TabIndex = 1;
            this.RunButton.Text = "RUN";
            this.RunButton.UseVisualStyleBackColor = false;
            this.RunButton.Click += new System.EventHandler(this.RunButton_Click);
            // 
            // StopButton
            // 
            this.StopButton.BackColor = System.Drawing.Color.Red;
            this.StopButton.Location = new System.Drawing.Point(192, 164);
            this.StopButton.Name = "StopButton";
            this.StopButton.Size = new System.Drawing.Size(75, 30);
            this.StopButton.TabIndex = 2;
            this.StopButton.Text = "STOP";
            this.StopButton.UseVisualStyleBackColor = false;
            this.StopButton.Click += new System.EventHandler(this.StopButton_Click);
            // 
            // CommandTextBox
            // 
            this.CommandTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.CommandTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.CommandTextBox.Font = new System.Drawing.Font("Courier New", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CommandTextBox.Location = new System.Drawing.Point(30, 34);
            this.CommandTextBox.Name = "CommandTextBox";
            this.CommandTextBox.Size = new System.Drawing.Size(237, 110);
            this.CommandTextBox.TabIndex = 3;
            this.CommandTextBox.Text = "";
            // 
            // StepRunStopDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 214);
            this.ControlBox = false;
            this.Controls.Add(this.CommandTextBox);
            this.Controls.Add(this.StopButton);
            this.Controls.Add(this.RunButton);
            this.Controls.Add(this.StepButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StepRunStopDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SINGLE STEP";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button StepButton;
        private System.Windows.Forms.Button RunButton;
        private System.Windows.Forms.Button StopButton;
        private System.Windows.Forms.RichTextBox CommandTextBox;
    }
}
