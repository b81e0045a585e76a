/*
 * A window that plays recorded data through a connected device and charts it. On load it registers
 * native callbacks with PPG_SDK and starts a background check for a newer app version. A device
 * connect callback updates the status bar and starts a firmware version check. Loading a record
 * stores its sample rate, which Play and the sampling callback use to turn sample counts into
 * seconds. Callbacks and update prompts arrive off the UI thread, so they are sent back to it
 * through BeginInvoke or Invoke.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

using ISP;
using LiveUpdate;
using MelviRia;
using MivoZa;

namespace MelvoTor
{
    public class MainForm : Form
    {
        #region === Fields ===

        /// <summary>
        /// Registry value names under LanguageSet.c_sHRSKeyName that store a version the user chose
        /// to ignore: one for the app, one for the firmware.
        /// </summary>
        private const String c_sIgnoreVersionValueName = "IgnoreVersion";
        private const String c_sIgnoreFWVersionValueName = "IgnoreFWVersion";

        /// <summary>
        /// The bool is marshalled as a one-byte value rather than the default four-byte Win32 BOOL.
        /// </summary>
        public delegate void ConnectCBDelegate([MarshalAs(UnmanagedType.I1)] bool connected);
        public delegate void SamplingCBDelegate(short amp);
        public delegate void StopCBDelegate();

        /// <summary>
        /// The delegates are kept in fields so they stay reachable while native code holds the
        /// function pointers made from them; a collected delegate would leave those pointers
        /// dangling.
        /// </summary>
        private ConnectCBDelegate fpConnect;
        private SamplingCBDelegate fpSampling;
        private StopCBDelegate fpStop;

        /// <summary>
        /// Set on each connect from the firmware string and kept after a disconnect; used by the
        /// firmware prompt and by Update Firmware.
        /// </summary>
        private String fwMainVersion, fwSubVersion;
        /// <summary>
        /// Rate of the last loaded record, 0 until one loads successfully.
        /// </summary>
        private int sampleRate;
        /// <summary>
        /// Reset to 0 by Play and raised once per sample callback.
        /// </summary>
        private int samplesPlayed;

        #endregion


        #region === Methods ===
        public MainForm()
        {
            InitializeComponent();

            // Only the item matching the stored code is checked; any other code leaves all three
            // unchecked.
            String lang = LanguageSet.GetLang();
            englishToolStripMenuItem.Checked = lang == "en";
            zhHansToolStripMenuItem.Checked = lang == "zh-Hans";
            zhHantToolStripMenuItem.Checked = lang == "zh-Hant";

            fpConnect = new ConnectCBDelegate(ConnectCB);
            fpSampling = new SamplingCBDelegate(SamplingCB);
            fpStop = new StopCBDelegate(StopCB);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Every callback is handed to the SDK before StartPPG is called.
            PPG_SDK.InitPPG(Marshal.GetFunctionPointerForDelegate(fpConnect));
            graph.RegisterSDK();
            PPG_SDK.RegisterSamplingCB(Marshal.GetFunctionPointerForDelegate(fpSampling));
            PPG_SDK.StartPPG();

            ToolLiveUpdate toolUpdate = new ToolLiveUpdate();
            toolUpdate.PromptUpdate = PromptToolUpdate;
            // The check runs on a background thread, with the ignored version read from the
            // registry (null if none is stored).
            StartBackground(() => toolUpdate.CheckLatestVersionThread(GetIgnoredVersion(c_sIgnoreVersionValueName)));
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            PPG_SDK.ClosePPG();
        }

        /// <summary>
        /// Runs on the UI thread through ConnectCB. Firmware update is allowed only while a device
        /// is connected.
        /// </summary>
        private void OnConnectChanged(bool connected)
        {
            updateFirmwareToolStripMenuItem.Enabled = connected;
            if (!connected)
            {
                statusConnection.Text = "Disconnected";
                return;
            }

            int prodType = PPG_SDK.GetProdType();
            // The firmware string needs at least one dot: "2.5" gives main "2" and sub "5", and
            // with product type 3 the status reads "Connected: HRS3 FW 2.5".
            String[] version = Marshal.PtrToStringAnsi(PPG_SDK.GetFWVersion()).Split('.');
            fwMainVersion = version[0];
            fwSubVersion = version[1];
            statusConnection.Text = String.Format("Connected: HRS{0} FW {1}.{2}", prodType, fwMainVersion, fwSubVersion);

            FirmwareLiveUpdate fwUpdate = new FirmwareLiveUpdate(fwMainVersion, fwSubVersion, prodType.ToString());
            fwUpdate.PromptUpdate = PromptFirmwareUpdate;
            StartBackground(() => fwUpdate.CheckLatestVersionThread(GetIgnoredVersion(c_sIgnoreFWVersionValueName)));
        }

        /// <summary>
        /// A negative count from LoadFile means failure, and nothing is changed then. On success
        /// the SDK fills rate, max, min and stopTime by reference, and count doubles are copied
        /// from the SDK's array into a managed one.
        /// </summary>
        internal void LoadRecord(String file)
        {
            int rate = 0;
            double max = 0, min = 0, stopTime = 0;
            int count = PPG_SDK.LoadFile(file, ref rate, ref max, ref min, ref stopTime);
            if (count < 0)
            {
                MessageBox.Show(this, "The record could not be loaded:\n" + file, "Open Record", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            double[] data = new double[count];
            Marshal.Copy(PPG_SDK.GetLoadArray(), data, 0, count);
            // Stored so Play and SamplingCB can convert sample counts to time.
            sampleRate = rate;
            loadGraph.UpdateLoad(max, min, rate, data);
        }

        private void openRecordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openRecordDialog.ShowDialog(this) == DialogResult.OK)
            {
                LoadRecord(openRecordDialog.FileName);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Passes the chosen image along with the current firmware version; the menu item is
        /// enabled only while connected.
        /// </summary>
        private void updateFirmwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openBinDialog.ShowDialog(this) == DialogResult.OK)
            {
                FirmwareUpdate.Update(openBinDialog.FileName, fwMainVersion, fwSubVersion);
            }
        }

        /// <summary>
        /// The scales and sample time are set, and the counter reset, before PlayLoadData, so the
        /// first callback already counts from zero. For example, a 250 Hz record gives a sample
        /// time of 0.004 s. A false return means nothing started, and the status is left as it was.
        /// </summary>
        private void buttonPlay_Click(object sender, EventArgs e)
        {
            int dc = (int)numericDC.Value;
            graph.UpdateScale(dc);
            dynamicGraph.UpdateScale(12);
            dynamicGraph.SetSampleTime(1.0 / sampleRate);
            samplesPlayed = 0;
            if (!PPG_SDK.PlayLoadData(dc, (float)numericPI.Value, Marshal.GetFunctionPointerForDelegate(fpStop)))
            {
                MessageBox.Show(this, "Nothing can be played: open a record first, or stop the one playing.", "Play");
                return;
            }
            statusPlay.Text = "Playing";
        }

        /// <summary>
        /// This handler doesn't change statusPlay; StopCB sets it to "Stopped".
        /// </summary>
        private void buttonStop_Click(object sender, EventArgs e)
        {
            PPG_SDK.StopOutputFunc();
        }

        /// <summary>
        /// Each language item carries its code in Tag ("en", "zh-Hans", "zh-Hant"). Only the
        /// clicked item ends up checked. Program.Main reads the code only at startup, hence the
        /// restart notice.
        /// </summary>
        private void languageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LanguageSet.SetLang((String)((ToolStripMenuItem)sender).Tag);
            englishToolStripMenuItem.Checked = sender == englishToolStripMenuItem;
            zhHansToolStripMenuItem.Checked = sender == zhHansToolStripMenuItem;
            zhHantToolStripMenuItem.Checked = sender == zhHantToolStripMenuItem;
            MessageBox.Show(this, "The language applies at the next start.", "Language");
        }

        private void qaSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (QASettingDlg dlg = new QASettingDlg())
            {
                dlg.ShowDialog(this);
            }
        }
        #endregion


        #region === Live Update ===
        /// <summary>
        /// Background threads don't keep the process alive after the form closes.
        /// </summary>
        private static void StartBackground(ThreadStart start)
        {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Returns null when the key is missing, the value is missing, or the value isn't a string.
        /// </summary>
        private static String GetIgnoredVersion(String valueName)
        {
            using (RegistryKey keySw = Registry.CurrentUser.OpenSubKey(LanguageSet.c_sHRSKeyName))
            {
                return keySw == null ? null : keySw.GetValue(valueName) as String;
            }
        }

        private DialogResult PromptToolUpdate(String version, String downloadFile, Boolean isInstallVer)
        {
            return ConfirmUpdate(String.Format("MelvoTor {0} is available and has been downloaded to:\n{1}\n\nOpen it and exit now?",
                version, downloadFile), "Live Update", c_sIgnoreVersionValueName, version);
        }

        private DialogResult PromptFirmwareUpdate(String version)
        {
            return ConfirmUpdate(String.Format("Firmware {0} is available for the device (now {1}.{2}).\n\nDownload and update it now?",
                version, fwMainVersion, fwSubVersion), "Firmware Live Update", c_sIgnoreFWVersionValueName, version);
        }

        /// <summary>
        /// Called from an update-check thread. Invoke runs the dialog on the UI thread and blocks
        /// that thread until the dialog closes, then hands back the result. When Ignore is ticked,
        /// the version is written under ignoreValueName, and GetIgnoredVersion reads it on the next
        /// check. CreateSubKey creates the key if it is absent.
        /// </summary>
        private DialogResult ConfirmUpdate(String text, String caption, String ignoreValueName, String version)
        {
            return (DialogResult)Invoke(new Func<DialogResult>(() =>
            {
                using (LiveUpdateConfirmForm dlg = new LiveUpdateConfirmForm(text, caption, MessageBoxIcon.Question))
                {
                    DialogResult result = dlg.ShowDialog(this);
                    if (dlg.IgnoreUpdate)
                    {
                        using (RegistryKey keySw = Registry.CurrentUser.CreateSubKey(LanguageSet.c_sHRSKeyName))
                        {
                            keySw.SetValue(ignoreValueName, version);
                        }
                    }
                    return result;
                }
            }));
        }
        #endregion


        #region === Device Callbacks ===
        /// <summary>
        /// BeginInvoke queues the handler on the UI thread without blocking the caller, whatever
        /// thread the SDK calls from.
        /// </summary>
        private void ConnectCB(bool connected)
        {
            BeginInvoke(new Action(() => OnConnectChanged(connected)));
        }

        /// <summary>
        /// Counts every sample. At the end of each frame, the load graph's time is set to
        /// samplesPlayed / sampleRate, cast to double to avoid integer division; for example, 500
        /// samples at 250 Hz gives 2.0 s.
        /// </summary>
        private void SamplingCB(short amp)
        {
            bool frameEnd = false;
            dynamicGraph.Sampling(amp, ref frameEnd);
            samplesPlayed++;
            if (frameEnd)
            {
                loadGraph.UpdateTime((double)samplesPlayed / sampleRate);
            }
        }

        /// <summary>
        /// The graph is flushed on the calling thread, and only the status text is sent to the UI
        /// thread.
        /// </summary>
        private void StopCB()
        {
            dynamicGraph.Flush();
            BeginInvoke(new Action(() => statusPlay.Text = "Stopped"));
        }
        #endregion


        private System.ComponentModel.IContainer components = null;

        private MenuStrip menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openRecordToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem deviceToolStripMenuItem;
        private ToolStripMenuItem updateFirmwareToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripMenuItem languageToolStripMenuItem;
        private ToolStripMenuItem englishToolStripMenuItem;
        private ToolStripMenuItem zhHansToolStripMenuItem;
        private ToolStripMenuItem zhHantToolStripMenuItem;
        private ToolStripMenuItem qaSettingsToolStripMenuItem;
        private Panel panelTop;
        private Label labelDC;
        private NumericUpDown numericDC;
        private Label labelPI;
        private NumericUpDown numericPI;
        private Button buttonPlay;
        private Button buttonStop;
        private TableLayoutPanel tableCharts;
        private Graph graph;
        private DynamicGraph dynamicGraph;
        private LoadGraph loadGraph;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusConnection;
        private ToolStripStatusLabel statusPlay;
        private OpenFileDialog openRecordDialog;
        private OpenFileDialog openBinDialog;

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
        /// Builds the menus, controls and charts. Update Firmware starts disabled. DC ranges from 0
        /// to 5000 with a default of 1000. PI moves in 0.1 steps with a default of 1.0. The three
        /// charts split the rows evenly.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openRecordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateFirmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zhHansToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zhHantToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.qaSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelTop = new System.Windows.Forms.Panel();
            this.labelDC = new System.Windows.Forms.Label();
            this.numericDC = new System.Windows.Forms.NumericUpDown();
            this.labelPI = new System.Windows.Forms.Label();
            this.numericPI = new System.Windows.Forms.NumericUpDown();
            this.buttonPlay = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.tableCharts = new System.Windows.Forms.TableLayoutPanel();
            this.graph = new MelvoTor.Graph();
            this.dynamicGraph = new MelvoTor.DynamicGraph();
            this.loadGraph = new MelvoTor.LoadGraph();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusConnection = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusPlay = new System.Windows.Forms.ToolStripStatusLabel();
            this.openRecordDialog = new System.Windows.Forms.OpenFileDialog();
            this.openBinDialog = new System.Windows.Forms.OpenFileDialog();
            this.menuStrip.SuspendLayout();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericDC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPI)).BeginInit();
            this.tableCharts.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.deviceToolStripMenuItem,
            this.settingsToolStripMenuItem});
            this.menuStrip.Name = "menuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openRecordToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Text = "File";
            this.openRecordToolStripMenuItem.Text = "Open Record...";
            this.openRecordToolStripMenuItem.Click += new System.EventHandler(this.openRecordToolStripMenuItem_Click);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // deviceToolStripMenuItem
            // 
            this.deviceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateFirmwareToolStripMenuItem});
            this.deviceToolStripMenuItem.Text = "Device";
            this.updateFirmwareToolStripMenuItem.Enabled = false;
            this.updateFirmwareToolStripMenuItem.Text = "Update Firmware...";
            this.updateFirmwareToolStripMenuItem.Click += new System.EventHandler(this.updateFirmwareToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.languageToolStripMenuItem,
            this.qaSettingsToolStripMenuItem});
            this.settingsToolStripMenuItem.Text = "Settings";
            this.languageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.englishToolStripMenuItem,
            this.zhHansToolStripMenuItem,
            this.zhHantToolStripMenuItem});
            this.languageToolStripMenuItem.Text = "Language";
            this.englishToolStripMenuItem.Tag = "en";
            this.englishToolStripMenuItem.Text = "English";
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.languageToolStripMenuItem_Click);
            this.zhHansToolStripMenuItem.Tag = "zh-Hans";
            this.zhHansToolStripMenuItem.Text = "简体中文";
            this.zhHansToolStripMenuItem.Click += new System.EventHandler(this.languageToolStripMenuItem_Click);
            this.zhHantToolStripMenuItem.Tag = "zh-Hant";
            this.zhHantToolStripMenuItem.Text = "繁體中文";
            this.zhHantToolStripMenuItem.Click += new System.EventHandler(this.languageToolStripMenuItem_Click);
            this.qaSettingsToolStripMenuItem.Text = "QA Settings...";
            this.qaSettingsToolStripMenuItem.Click += new System.EventHandler(this.qaSettingsToolStripMenuItem_Click);
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.labelDC);
            this.panelTop.Controls.Add(this.numericDC);
            this.panelTop.Controls.Add(this.labelPI);
            this.panelTop.Controls.Add(this.numericPI);
            this.panelTop.Controls.Add(this.buttonPlay);
            this.panelTop.Controls.Add(this.buttonStop);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(900, 36);
            this.labelDC.Location = new System.Drawing.Point(12, 10);
            this.labelDC.Size = new System.Drawing.Size(60, 20);
            this.labelDC.Text = "DC (mV)";
            this.numericDC.Location = new System.Drawing.Point(75, 7);
            this.numericDC.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            this.numericDC.Name = "numericDC";
            this.numericDC.Size = new System.Drawing.Size(80, 22);
            this.numericDC.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            this.labelPI.Location = new System.Drawing.Point(175, 10);
            this.labelPI.Size = new System.Drawing.Size(45, 20);
            this.labelPI.Text = "PI (%)";
            this.numericPI.DecimalPlaces = 1;
            this.numericPI.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericPI.Location = new System.Drawing.Point(223, 7);
            this.numericPI.Name = "numericPI";
            this.numericPI.Size = new System.Drawing.Size(70, 22);
            this.numericPI.Value = new decimal(new int[] { 10, 0, 0, 65536 });
            this.buttonPlay.Location = new System.Drawing.Point(315, 5);
            this.buttonPlay.Name = "buttonPlay";
            this.buttonPlay.Size = new System.Drawing.Size(75, 26);
            this.buttonPlay.Text = "Play";
            this.buttonPlay.Click += new System.EventHandler(this.buttonPlay_Click);
            this.buttonStop.Location = new System.Drawing.Point(396, 5);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(75, 26);
            this.buttonStop.Text = "Stop";
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // tableCharts
            // 
            this.tableCharts.ColumnCount = 1;
            this.tableCharts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableCharts.Controls.Add(this.graph, 0, 0);
            this.tableCharts.Controls.Add(this.dynamicGraph, 0, 1);
            this.tableCharts.Controls.Add(this.loadGraph, 0, 2);
            this.tableCharts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableCharts.Name = "tableCharts";
            this.tableCharts.RowCount = 3;
            this.tableCharts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.tableCharts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.tableCharts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.34F));
            this.graph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graph.Name = "graph";
            this.dynamicGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dynamicGraph.Name = "dynamicGraph";
            this.loadGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loadGraph.Name = "loadGraph";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusConnection,
            this.statusPlay});
            this.statusStrip.Name = "statusStrip";
            this.statusConnection.Name = "statusConnection";
            this.statusConnection.Spring = true;
            this.statusConnection.Text = "Disconnected";
            this.statusConnection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.statusPlay.Name = "statusPlay";
            this.statusPlay.Text = "Stopped";
            // 
            // openRecordDialog
            // 
            this.openRecordDialog.Filter = "Record (*.txt)|*.txt|All files (*.*)|*.*";
            this.openRecordDialog.Title = "Open Record";
            // 
            // openBinDialog
            // 
            this.openBinDialog.Filter = "BIN File (*.bin)|*.bin";
            this.openBinDialog.Title = "Update Firmware";
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 760);
            this.Controls.Add(this.tableCharts);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "MelvoTor";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericDC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPI)).EndInit();
            this.tableCharts.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
