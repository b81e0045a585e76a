/*
 * Edits four integer settings of the shared QA_Config singleton. The constructor copies them into
 * spin boxes, and OK writes them back, while Cancel leaves the config untouched.
 */
using System;
using System.Windows.Forms;

namespace MelvoTor
{
    public class QASettingDlg : Form
    {
        #region === Methods ===
        public QASettingDlg()
        {
            InitializeComponent();

            QA_Config config = QA_Config.GetSingleton();
            // The boxes accept 0 to 100000, and assigning a stored value outside that range throws
            // ArgumentOutOfRangeException.
            numericLowerBound.Value = config.GetLowerBound();
            numericUpperBound.Value = config.GetUpperBound();
            numericTestSecond.Value = config.GetTestSecond();
            numericPassAbort.Value = config.GetPassAbort();
        }

        /// <summary>
        /// The button's DialogResult is OK, so the dialog closes after this handler has saved the
        /// values.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            QA_Config config = QA_Config.GetSingleton();
            config.SetLowerBound((int)numericLowerBound.Value);
            config.SetUpperBound((int)numericUpperBound.Value);
            config.SetTestSecond((int)numericTestSecond.Value);
            config.SetPassAbort((int)numericPassAbort.Value);
        }
        #endregion


        private System.ComponentModel.IContainer components = null;

        private Label labelLowerBound;
        private NumericUpDown numericLowerBound;
        private Label labelUpperBound;
        private NumericUpDown numericUpperBound;
        private Label labelTestSecond;
        private NumericUpDown numericTestSecond;
        private Label labelPassAbort;
        private NumericUpDown numericPassAbort;
        private Button buttonOK;
        private Button buttonCancel;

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
        /// All four boxes have the default minimum of 0 and a maximum of 100000. OK and Cancel are
        /// the Enter and Esc buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelLowerBound = new System.Windows.Forms.Label();
            this.numericLowerBound = new System.Windows.Forms.NumericUpDown();
            this.labelUpperBound = new System.Windows.Forms.Label();
            this.numericUpperBound = new System.Windows.Forms.NumericUpDown();
            this.labelTestSecond = new System.Windows.Forms.Label();
            this.numericTestSecond = new System.Windows.Forms.NumericUpDown();
            this.labelPassAbort = new System.Windows.Forms.Label();
            this.numericPassAbort = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericLowerBound)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpperBound)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericTestSecond)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPassAbort)).BeginInit();
            this.SuspendLayout();
            // 
            // labelLowerBound, numericLowerBound
            // 
            this.labelLowerBound.Location = new System.Drawing.Point(12, 15);
            this.labelLowerBound.Size = new System.Drawing.Size(100, 20);
            this.labelLowerBound.Text = "Lower bound";
            this.numericLowerBound.Location = new System.Drawing.Point(120, 12);
            this.numericLowerBound.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericLowerBound.Name = "numericLowerBound";
            this.numericLowerBound.Size = new System.Drawing.Size(100, 22);
            // 
            // labelUpperBound, numericUpperBound
            // 
            this.labelUpperBound.Location = new System.Drawing.Point(12, 45);
            this.labelUpperBound.Size = new System.Drawing.Size(100, 20);
            this.labelUpperBound.Text = "Upper bound";
            this.numericUpperBound.Location = new System.Drawing.Point(120, 42);
            this.numericUpperBound.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericUpperBound.Name = "numericUpperBound";
            this.numericUpperBound.Size = new System.Drawing.Size(100, 22);
            // 
            // labelTestSecond, numericTestSecond
            // 
            this.labelTestSecond.Location = new System.Drawing.Point(12, 75);
            this.labelTestSecond.Size = new System.Drawing.Size(100, 20);
            this.labelTestSecond.Text = "Test seconds";
            this.numericTestSecond.Location = new System.Drawing.Point(120, 72);
            this.numericTestSecond.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericTestSecond.Name = "numericTestSecond";
            this.numericTestSecond.Size = new System.Drawing.Size(100, 22);
            // 
            // labelPassAbort, numericPassAbort
            // 
            this.labelPassAbort.Location = new System.Drawing.Point(12, 105);
            this.labelPassAbort.Size = new System.Drawing.Size(100, 20);
            this.labelPassAbort.Text = "Pass abort";
            this.numericPassAbort.Location = new System.Drawing.Point(120, 102);
            this.numericPassAbort.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericPassAbort.Name = "numericPassAbort";
            this.numericPassAbort.Size = new System.Drawing.Size(100, 22);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(64, 140);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 26);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(145, 140);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 26);
            this.buttonCancel.Text = "Cancel";
            // 
            // QASettingDlg
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(234, 178);
            this.Controls.Add(this.labelLowerBound);
            this.Controls.Add(this.numericLowerBound);
            this.Controls.Add(this.labelUpperBound);
            this.Controls.Add(this.numericUpperBound);
            this.Controls.Add(this.labelTestSecond);
            this.Controls.Add(this.numericTestSecond);
            this.Controls.Add(this.labelPassAbort);
            this.Controls.Add(this.numericPassAbort);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QASettingDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QA Settings";
            ((System.ComponentModel.ISupportInitialize)(this.numericLowerBound)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpperBound)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericTestSecond)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPassAbort)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
