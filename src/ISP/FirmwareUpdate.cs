/*
 * Loads a firmware image with the native PPG_SDK.LoadBinFile and shows a message box for each
 * known failure code. It checks that the image's main version equals the device's main version,
 * then asks the user to confirm. On Yes it opens UpdateFWDlg modally and disposes it afterward.
 * Nothing is returned, and each failure is reported to the user through a message box.
 */
using MelvoTor;
using MelviRia;
using System;
using System.Windows.Forms;
using System.IO;

namespace ISP
{
    class FirmwareUpdate
    {
        public static void Update(String filePath, String fwMainVersion, String fwSubVersion)
        {
            // Negative results LoadBinFile can return; any other negative value reaches the
            // default case and shows nothing.
            const Int32 Updateret_FileOpen_FAIL = -1;	// 開啟檔案失敗
            const Int32 Updateret_FileSize_FAIL1 = -2; // 檔案大小讀取失敗
            const Int32 Updateret_FileSize_FAIL2 = -3;// 檔案大小不正常
            const Int32 Updateret_Memory_FAIL = -4;// 檔案內容存放buffer失敗
            const Int32 Updateret_FileRead_FAIL = -5; // 讀取檔案內容失敗
            const Int32 Updateret_FileErr = -6;  // 檔案內容錯誤
            // This start value is never read, because the LoadBinFile result overwrites it before
            // the switch.
            Int32 ret = Updateret_FileErr;
            // Filled through ref with the version stored inside the image file.
            Int32 fwMainVer = 0;
            Int32 fwSubVer = 0;

            if ((ret = PPG_SDK.LoadBinFile(filePath, ref fwMainVer, ref fwSubVer)) < 0)
            {
                switch (ret)
                {
                    case Updateret_FileErr:
                        MessageBox.Show("Wrong BIN File Information!", "Load BIN File Failed");
                        break;
                    case Updateret_FileOpen_FAIL:
                        MessageBox.Show("Open BIN File Failed!", "Load BIN File Failed");
                        break;
                    case Updateret_FileSize_FAIL1:
                        MessageBox.Show("Can't Solve BIN File Size!", "Load BIN File Failed");
                        break;
                    case Updateret_FileSize_FAIL2:
                        MessageBox.Show("BIN File Size Uncorrect!", "Load BIN File Failed");
                        break;
                    case Updateret_Memory_FAIL:
                        MessageBox.Show("Can't Allocate BIN Buffer!", "Load BIN File Failed");
                        break;
                    case Updateret_FileRead_FAIL:
                        MessageBox.Show("Read BIN File Failed!", "Load BIN File Failed");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Only the main version must match, so an older or newer sub version is allowed: a
                // 3.12 device accepts image 3.5 but rejects 4.0. Convert.ToInt32 throws if
                // fwMainVersion is not numeric.
                if (fwMainVer != Convert.ToInt32(fwMainVersion))
                {
                    MessageBox.Show(String.Format("Error: the fw image (ver.{0}.{1}) is not compatible with this device (ver.{2}.{3})",
                        fwMainVer, fwSubVer, fwMainVersion, fwSubVersion), "MivoZa Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // The box offers only Yes and No, and No returns before the dialog opens.
                    if (MessageBox.Show("You are going to update the device firmware. Please be cautious as there are risks of losing data if improper options are performed during the period.\nAre you sure to be continue？\n\n" +
                    "Current Firmware Number is：" + fwMainVersion + "." + fwSubVersion + "\nThe selected Firmware Number is：" + fwMainVer + "." + fwSubVer +
                        "\n\nWARNING :\n1. Do not turn off power or remove USB cable during updating the firmware.\n2. After pressing “OK”, the operation can not be cancelled.",

                        "MivoZa Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        return;
                    }

                    // Reached only after a successful load, a matching main version and a Yes
                    // answer. ShowDialog blocks until the dialog closes, and the dialog is
                    // disposed afterward.
                    UpdateFWDlg f = new UpdateFWDlg();
                    f.ShowDialog();
                    f.Dispose();

                }

            }
        }


    }
}
