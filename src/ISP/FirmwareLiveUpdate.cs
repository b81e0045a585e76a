/*
 * Checks the configured update server for newer firmware for the connected product and, if the
 * user agrees, downloads it and passes it to FirmwareUpdate.Update. The server's text file holds
 * the newest version on its first line and the image file name on its second. A version equal to
 * ignoreVersion is skipped. PromptUpdate must be set before the check runs, because the method
 * throws once a newer version is found and no callback is present.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Configuration;
using LiveUpdate;

namespace ISP
{
    internal class FirmwareLiveUpdate
    {
        public delegate DialogResult PromptUpdateCallback(String version);
        public PromptUpdateCallback PromptUpdate;

        private String fwMainVersion, fwSubVersion, prodType;

        public FirmwareLiveUpdate(String fwMainVersion, String fwSubVersion, String prodType)
        {
            this.fwMainVersion = fwMainVersion;
            this.fwSubVersion = fwSubVersion;
            this.prodType = prodType;
        }

        /// <summary>
        /// Dotted device version compared with the server's: main "3" and sub "12" give "3.12".
        /// </summary>
        private String Version { get { return fwMainVersion + "." + fwSubVersion; } }

        public void CheckLatestVersionThread(String ignoreVersion)
        {
            var uriPath = ConfigurationManager.AppSettings["LiveUpdateServer"] + "/Release/HRS/FW/";
            // Server folder per main version: main "3" gives "V3px", so only images for the same
            // main version are offered.
            var updateKind = "V" + fwMainVersion + "px";

            var uriFile = uriPath + updateKind + "/HRS" + prodType + ".txt";

            String tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            WebClient client = new WebClient();

            // Download Latest Version Information.
            try
            {
                client.DownloadFile(uriFile, tempPath);
            }
            catch (Exception)
            {
                // Any failure to fetch the version file ends the check with no message.
                return;
            }

            //Read version info.
            String[] info = File.ReadAllLines(tempPath);
            File.Delete(tempPath);

            if (info.Length < 2)
                return;

            String version = info[0].Trim();

            // Goes on only if the server version is newer; a different number of dotted parts also
            // counts as not newer.
            if (ToolLiveUpdate._checkVersion(version, Version) <= 0)
                return;

            if (String.Compare(version, ignoreVersion) == 0)
                return;

            if (PromptUpdate == null) //No one to prompt user.
                throw new Exception();

            //prompt user.
            if (PromptUpdate(version) == DialogResult.No)
                return;

            // The second line is a file name relative to the same version folder.
            String file = info[1].Trim();
            String uriDownload = uriPath + updateKind + "/" + file;

            String destPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            //Download new firmware.
            try
            {
                client.DownloadFile(uriDownload, destPath);
            }
            catch (Exception)
            {
                // The partly written temporary file is removed before the error box is shown.
                File.Delete(destPath);
                MessageBox.Show("Download Firmware Failed!", "Firmware Live Update");
                return;
            }

             FirmwareUpdate.Update(destPath, fwMainVersion, fwSubVersion);

            File.Delete(destPath);
        }
    }
}
