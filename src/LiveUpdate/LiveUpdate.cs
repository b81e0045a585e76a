/*
 * Checks the update server for a newer version of this application, downloads the installer or
 * archive, and on the user's agreement opens it and exits. The server's latest.txt holds the
 * version on its first line and a base file name on its second. An unins000.exe beside the
 * application marks an installed copy. An installed copy fetches an .exe into a temporary file,
 * and any other copy fetches a .zip into the user's Downloads folder. _checkVersion, which the
 * firmware check also uses, compares dotted versions part by part.
 */
using System;
using System.Reflection;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Configuration;

namespace LiveUpdate
{
    class LiveUpdateLock
    {
        /// <summary>
        /// Monitor object held by CheckLatestVersionThread for its whole run, so two application
        /// checks never overlap.
        /// </summary>
        public static Object theLock = new Object();
    }

    class ToolLiveUpdate
    {
       
      
        /// <summary>
        /// Shell call that writes the path of a known folder into memory the caller must free with
        /// CoTaskMemFree; here it is used for the Downloads folder.
        /// </summary>
        [DllImport("Shell32.dll")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);

        public delegate DialogResult PromptUpdateCallback(String version, String downloadFile, Boolean isInstallVer);
        public PromptUpdateCallback PromptUpdate;

        private String ToolVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Do not call this function in main thread.
        /// </summary>
        public void CheckLatestVersionThread(String ignoreVersion)
        {
            lock (LiveUpdateLock.theLock)
            {
                var uriPath = ConfigurationManager.AppSettings["LiveUpdateServer"] + "/Release/HRS/AP/";
                var updateKind = "Main";

                String urlLatest = uriPath + updateKind + "/latest.txt";

                String tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

                WebClient client = new WebClient();

                // Download Latest Version Information.
                try
                {
                    client.DownloadFile(urlLatest, tempPath);
                }
                catch (Exception)
                {
                    return;
                }

                //Read version info.
                String[] info = File.ReadAllLines(tempPath);
                File.Delete(tempPath);

                if (info.Length < 2)
                    return;

                String latestVersion = info[0].Trim();
                if (_checkVersion(latestVersion, ToolVersion) <= 0) // Sever Version is older than local version
                    return;

                if (String.Compare(latestVersion, ignoreVersion) == 0)
                    return;

                if (PromptUpdate == null) //No one to prompt user.
                    throw new Exception();

                // The presence of this file decides both the extension and the target folder
                // below.
                var isInstallVer = File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "unins000.exe"));

                //prompt user.
                String latestFile = info[1].Trim() + (isInstallVer ? ".exe" : ".zip");
                String urlDownload = uriPath + updateKind + "/" + latestFile;

                String destFilename;
                if (isInstallVer)
                {
                    destFilename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".exe");
                }
                else
                {
                    IntPtr path;
                    String destFolder;
                    // The flag asks the shell to create the folder if it is missing; on a failed
                    // HRESULT the temporary folder is used instead.
                    if (SHGetKnownFolderPath(new Guid("{374DE290-123F-4565-9164-39C4925E467B}") /* Downloads */, 0x4000 /*KF_FLAG_CREATE*/, IntPtr.Zero, out path) >= 0)
                    {
                        destFolder = Marshal.PtrToStringUni(path);
                        // The string is copied out before the shell-allocated buffer is freed.
                        Marshal.FreeCoTaskMem(path);
                    }
                    else
                    {
                        destFolder = Path.GetTempPath();
                    }
                    destFilename = Path.Combine(destFolder, latestFile);
                    // A server name containing ".." or an absolute path would resolve outside
                    // destFolder; in that case the method returns without downloading.
                    if (!_isInFolder(destFolder, destFilename))
                        return;
                }

                //Download new application file.
                try
                {
                    client.DownloadFile(urlDownload, destFilename);
                }
                catch (Exception)
                {
                    return;
                }

                // The user is asked only after the file is on disk, and any answer other than Yes
                // deletes it.
                if (PromptUpdate(latestVersion, destFilename, isInstallVer) != DialogResult.Yes)
                {
                    File.Delete(destFilename);
                    return;
                }

                Process.Start(new ProcessStartInfo(destFilename));
                // The downloaded file is opened first, and then every application window is
                // closed.
                Application.Exit();
            }
        }

        private static bool _isInFolder(String folder, String file)
        {
            // The trailing separator makes the prefix end at a folder boundary, so "C:\Down" does
            // not match "C:\Downloads\a.zip".
            String root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            String full = Path.GetFullPath(file);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Compare dotted version strings.
        /// </summary>
        /// <returns>positive if server is bigger, 0 if server = tool, negative if server is smaller than tool</returns>
        internal static int _checkVersion(String server, String tool)
        {
            // Identical strings give 0 at once. Otherwise the parts are compared numerically from
            // the left: "1.10" against "1.9" gives 1. A different part count gives -1, so "1.2"
            // against "1.2.0" counts as older. A non-numeric part makes Int32.Parse throw.
            if (String.Compare(server, tool) == 0)
            {
                return 0;
            }
            
            
            String[] serParts = server.Split('.');
            String[] toolParts = tool.Split('.');

            if (serParts.Length != toolParts.Length)
                return -1;

            for (var i = 0; i < serParts.Length; i++)
            {
                var sInt = Int32.Parse(serParts[i]);
                var tInt = Int32.Parse(toolParts[i]);

                if (sInt != tInt)
                {
                    if (sInt < tInt)
                        return -1;

                    return 1;
                }
            }

            return 0;
        }
    }
}
