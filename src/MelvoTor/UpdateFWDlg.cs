/*
 * Shows firmware burn progress. When the dialog is shown it asks PPG_SDK to burn with a progress
 * callback, and closes at once if the burn can't start. Each callback posts the state text and
 * percent to the UI thread. When the end state arrives, DialogResult is set to OK.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using MelviRia;

namespace MelvoTor
{
    public class UpdateFWDlg : Form
    {
        #region === Fields ===

        /// <summary>
        /// Indexed by the state from BurnCB. Entry 0 is empty, so state 0 shows only "... N%",
        /// while state 1 at 40 gives "Writing... 40%".
        /// </summary>
        private static readonly String[] StateText = { "", "Writing", "Verifying", "Updating",
            "Waiting for the device to reconnect", "Done" };

        public delegate void BurnCBDelegate(int state, int percent);

        /// <summary>
        /// Kept in a field so the delegate stays reachable while native code holds its pointer.
        /// </summary>
        private BurnCBDelegate fpBurn;
        #endregion


        #region === Methods ===
        public UpdateFWDlg()
        {
            InitializeComponent();
            fpBurn = new BurnCBDelegate(BurnCB);
        }

        /// <summary>
        /// Starting in Shown means the dialog is already visible. A negative return means the burn
        /// did not start.
        /// </summary>
        private void UpdateFWDlg_Shown(object sender, EventArgs e)
        {
            if (PPG_SDK.BurnBinFile(Marshal.GetFunctionPointerForDelegate(fpBurn)) < 0)
            {
                MessageBox.Show(this, "The firmware could not be burned: no image is loaded or the device is not connected.",
                    "MivoZa Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        /// <summary>
        /// The progress bar uses its default range of 0 to 100, so a percent outside it would
        /// throw. Setting DialogResult ends a ShowDialog call.
        /// </summary>
        private void BurnCB(int state, int percent)
        {
            BeginInvoke(new Action(() =>
            {
                labelState.Text = String.Format("{0}... {1}%", StateText[state], percent);
                progressBar.Value = percent;
                if (state == PPG_SDK.STATE_BURN_END)
                {
                    DialogResult = DialogResult.OK;
                }
            }));
        }
        #endregion


        private System.ComponentModel.IContainer components = null;

        private Label labelState;
        private ProgressBar progressBar;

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
        /// ControlBox is off, so the user can't close the dialog from the title bar during a burn.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelState = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // labelState
            // 
            this.labelState.Location = new System.Drawing.Point(12, 12);
            this.labelState.Name = "labelState";
            this.labelState.Size = new System.Drawing.Size(360, 20);
            this.labelState.Text = "Starting...";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 40);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(360, 23);
            // 
            // UpdateFWDlg
            // 
            this.ClientSize = new System.Drawing.Size(384, 78);
            this.ControlBox = false;
            this.Controls.Add(this.labelState);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "UpdateFWDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MivoZa Firmware Update";
            this.Shown += new System.EventHandler(this.UpdateFWDlg_Shown);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
