/*
 * Shows one script command and reports whether to step, run or stop. Every button hides the form
 * rather than closing it, so the same instance can be shown again for each command. Each button
 * also restores the title saved at construction.
 */
using System;
using System.Windows.Forms;

namespace NWKTESTER {
    public partial class StepRunStopDialog : Form {
        public enum STATUS {STEP, RUN, STOP};

        /// <summary>
        /// Stays STEP until a button sets it.
        /// </summary>
        STATUS status;
        string oldtext;

        public StepRunStopDialog() {
            InitializeComponent();
            this.status = STATUS.STEP;
            oldtext = this.Text;
        }

        public STATUS Status {
            get { return status; }
        }

        public string Command {
            set { this.CommandTextBox.Text = value; }
        }
       
        public string Title {
            get { return this.Text; }
            set { this.Text = value; }
        }

        private void StepButton_Click(object sender, EventArgs e) {
            status = STATUS.STEP;
            this.Text = oldtext;
            this.Hide();
        }

        private void RunButton_Click(object sender, EventArgs e) {
            status = STATUS.RUN;
            this.Text = oldtext;
            this.Hide();
        }

        private void StopButton_Click(object sender, EventArgs e) {
            status = STATUS.STOP;
            this.Text = oldtext;
            this.Hide();
        }
    }
}
