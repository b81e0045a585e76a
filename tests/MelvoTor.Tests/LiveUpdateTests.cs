/*
 * Tests the live update of the application and of the firmware against a local UpdateServer that
 * answers from memory. The application path reads latest.txt (a version line, then a file name
 * line), downloads the zip and then prompts. The firmware path reads an info file and fetches the
 * image only after a Yes. The remembered ignored version lives in the registry, so the test that
 * writes it runs inside a RegistrySnapshot. The last test checks the layout, icons and Chinese
 * text of the confirm form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ISP;
using LiveUpdate;
using Microsoft.Win32;
using MivoZa;
using Xunit;

namespace MelvoTor.Tests
{
    public class LiveUpdateTests
    {
        /// <summary>
        /// Server paths that the update code requests; tests put the served bytes under these keys
        /// in UpdateServer.Files.
        /// </summary>
        private const String LatestPath = "/Release/HRS/AP/Main/latest.txt";
        private const String ZipPath = "/Release/HRS/AP/Main/MelvoTor-1.0.1.0.zip";
        private const String FirmwareInfoPath = "/Release/HRS/FW/V1px/HRS100.txt";
        private const String FirmwarePath = "/Release/HRS/FW/V1px/HRS100-1.01.bin";

        [Fact]
        public void Program_OffersANewerVersionOnceDownloadedAndNotOnceIgnored()
        {
            String downloads = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Downloads go to a fresh temporary folder per test, so a zip left over from an
            // earlier run cannot count as downloaded.
            Environment.SetEnvironmentVariable("XDG_DOWNLOAD_DIR", downloads);
            using (new RegistrySnapshot())
            using (UpdateServer server = new UpdateServer())
            {
                // Removes any ignored version from earlier runs, which would otherwise keep the
                // offer from appearing at all.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LanguageSet.c_sHRSKeyName))
                    key.DeleteValue("IgnoreVersion", false);
                server.Files[LatestPath] = Encoding.ASCII.GetBytes("1.0.1.0\nMelvoTor-1.0.1.0\n");
                server.Files[ZipPath] = new byte[] { 80, 75, 5, 6 };
                String offer = null;
                bool downloaded = false;
                // Runs when the offer opens: it records the message, checks that the zip is
                // already in the downloads folder, ticks the ignore box and declines.
                using (DialogAnswerer answerer = new DialogAnswerer(dialog =>
                {
                    offer = Ui.Field<Label>(dialog, "labelMessage").Text;
                    downloaded = File.Exists(Path.Combine(downloads, "MelvoTor-1.0.1.0.zip"));
                    Ui.Field<CheckBox>(dialog, "checkIgnore").Checked = true;
                    return DialogResult.No;
                }))
                using (MainForm form = Ui.StartMainForm())
                {
                    Assert.True(Ui.WaitFor(() => answerer.Texts.Count == 1));
                    Assert.Equal("Live Update", answerer.Texts[0]);
                }
                Assert.StartsWith("MelvoTor 1.0.1.0 is available", offer);
                Assert.True(downloaded);
                // After a No, the downloaded zip is expected to be gone and the declined version
                // stored as IgnoreVersion.
                Assert.False(File.Exists(Path.Combine(downloads, "MelvoTor-1.0.1.0.zip")));
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(LanguageSet.c_sHRSKeyName))
                    Assert.Equal("1.0.1.0", key.GetValue("IgnoreVersion"));

                // A second start must fetch latest.txt again. The pause gives any download time to
                // happen, and the zip count staying at 1 shows that the ignored version is not
                // downloaded again.
                using (MainForm form = Ui.StartMainForm())
                    Assert.True(Ui.WaitFor(() => server.Count(LatestPath) == 2));
                Thread.Sleep(300);
                Assert.Equal(1, server.Count(ZipPath));
            }
        }

        [Fact]
        public void Program_OffersOnlyVersionsAboveItsOwn()
        {
            Environment.SetEnvironmentVariable("XDG_DOWNLOAD_DIR", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            using (UpdateServer server = new UpdateServer())
            {
                String offered = null;
                // CheckLatestVersionThread is called directly on the test thread, and PromptUpdate
                // is replaced, so no dialog opens and offered is set by the time each call
                // returns.
                ToolLiveUpdate update = new ToolLiveUpdate();
                update.PromptUpdate = (version, file, isInstallVer) => { offered = version; return DialogResult.No; };
                foreach (String version in new[] { "1.0.0.0", "0.9.9.9", "1.0.1", "0.10.0.0" })
                {
                    server.Files[LatestPath] = Encoding.ASCII.GetBytes(version + "\nMelvoTor-" + version + "\n");
                    update.CheckLatestVersionThread(null);
                }
                Assert.Null(offered);
                server.Files[LatestPath] = Encoding.ASCII.GetBytes("1.0.0.10\nMelvoTor-1.0.0.10\n");
                server.Files["/Release/HRS/AP/Main/MelvoTor-1.0.0.10.zip"] = new byte[] { 80, 75, 5, 6 };
                update.CheckLatestVersionThread(null);
                Assert.Equal("1.0.0.10", offered);
            }
        }

        [Fact]
        public void Firmware_ANewerImageReachesTheUpdateOnlyAfterYes()
        {
            using (UpdateServer server = new UpdateServer())
            using (DialogAnswerer answerer = new DialogAnswerer(dialog => DialogResult.No))
            {
                server.Files[FirmwareInfoPath] = Encoding.ASCII.GetBytes("1.01\nHRS100-1.01.bin\n");
                server.Files[FirmwarePath] = File.ReadAllBytes(FirmwareTests.ImageFile("HRSF", 1, 1));
                DialogResult answer = DialogResult.No;
                FirmwareLiveUpdate update = new FirmwareLiveUpdate("1", "00", "100");
                update.PromptUpdate = version => answer;

                // Called with "1.01", the same version the server lists, and then with null while
                // the prompt answers No. Neither call may fetch the image or open a message box.
                update.CheckLatestVersionThread("1.01");
                update.CheckLatestVersionThread(null);
                Assert.Equal(0, server.Count(FirmwarePath));
                Assert.Empty(answerer.Texts);

                // Only a Yes fetches the image, once, and ends with one message box naming the
                // chosen firmware.
                answer = DialogResult.Yes;
                update.CheckLatestVersionThread(null);
                Assert.Equal(1, server.Count(FirmwarePath));
                Assert.Contains("The selected Firmware Number is：1.1", answerer.Texts.Single());

                String offered = null;
                // Against a device sub version of "9", the server's 1.10 is expected to be
                // offered, so 10 must count as higher than 9.
                update = new FirmwareLiveUpdate("1", "9", "100");
                update.PromptUpdate = version => { offered = version; return DialogResult.No; };
                server.Files[FirmwareInfoPath] = Encoding.ASCII.GetBytes("1.10\nHRS100-1.10.bin\n");
                update.CheckLatestVersionThread(null);
                Assert.Equal("1.10", offered);
            }
        }

        [Fact]
        public void ConfirmForm_OpensLaidOutLocalizedAndMapsEachIcon()
        {
            using (LiveUpdateConfirmForm form = new LiveUpdateConfirmForm("text", "caption", MessageBoxIcon.Question))
            {
                Assert.Equal("Yes", Ui.Field<Button>(form, "buttonYes").Text);
                Assert.True(Ui.Field<Button>(form, "buttonYes").Top > Ui.Field<Panel>(form, "panel1").Bottom);
                Assert.True(Ui.Field<Label>(form, "labelMessage").Left > Ui.Field<PictureBox>(form, "pictureIcon").Right);
            }

            // Each supported icon value must show exactly the pixels of the matching system icon.
            // MessageBoxIcon.None is rejected below.
            foreach (var icon in new[] { Tuple.Create(MessageBoxIcon.Error, SystemIcons.Error), Tuple.Create(MessageBoxIcon.Information, SystemIcons.Information),
                Tuple.Create(MessageBoxIcon.Question, SystemIcons.Question), Tuple.Create(MessageBoxIcon.Warning, SystemIcons.Warning) })
            {
                using (LiveUpdateConfirmForm form = new LiveUpdateConfirmForm("text", "caption", icon.Item1))
                {
                    Bitmap shown = (Bitmap)Ui.Field<PictureBox>(form, "pictureIcon").Image, expected = icon.Item2.ToBitmap();
                    Assert.True(Enumerable.Range(0, expected.Width * expected.Height)
                        .All(i => shown.GetPixel(i % expected.Width, i / expected.Width) == expected.GetPixel(i % expected.Width, i / expected.Width)));
                }
            }
            Assert.Throws<InvalidEnumArgumentException>(() => new LiveUpdateConfirmForm("text", "caption", MessageBoxIcon.None));

            // The UI culture is switched to read the Chinese texts and is restored in finally, so
            // later tests on this thread still see the original language.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-Hans");
            try
            {
                using (LiveUpdateConfirmForm form = new LiveUpdateConfirmForm("text", "caption", MessageBoxIcon.Question))
                {
                    Assert.Equal(new[] { "是", "否", "不再提醒这个版本" }, new[] { Ui.Field<Button>(form, "buttonYes").Text,
                        Ui.Field<Button>(form, "buttonNo").Text, Ui.Field<CheckBox>(form, "checkIgnore").Text });
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }
    }
}
