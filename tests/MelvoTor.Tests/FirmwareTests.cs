/*
 * Tests firmware image loading and burning against the connected device, and the message shown for
 * each kind of bad image. ImageFile writes the image files that these tests and the live-update
 * tests use, and DialogAnswerer records the message boxes that Update raises.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ISP;
using MelviRia;
using Xunit;

namespace MelvoTor.Tests
{
    public class FirmwareTests
    {
        /// <summary>
        /// Writes a temporary image laid out as the header's characters, one byte each, then the
        /// main and sub version bytes, then imageSize filler bytes of i * 7 cut to a byte. With
        /// header "HR" and size 0, the file is only four bytes long.
        /// </summary>
        public static String ImageFile(String header, int mainVer, int subVer, int imageSize = 1000)
        {
            String path = Path.GetTempFileName();
            File.WriteAllBytes(path, header.Select(c => (byte)c).Concat(new[] { (byte)mainVer, (byte)subVer })
                .Concat(Enumerable.Range(0, imageSize).Select(i => (byte)(i * 7))).ToArray());
            return path;
        }

        [Fact]
        public void Update_BurnsTheImageAndTheDeviceReportsItsVersion()
        {
            String file = ImageFile("HRSF", 1, 5);
            Device.Connect();
            Int32 mainVer = 0, subVer = 0;
            Assert.Equal(0, PPG_SDK.LoadBinFile(file, ref mainVer, ref subVer));
            Assert.Equal(new[] { 1, 5 }, new[] { mainVer, subVer });

            using (UpdateFWDlg dialog = new UpdateFWDlg())
            {
                // No answerer is running here, so ShowDialog must close the dialog with OK on its
                // own once the burn ends.
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal("Done... 100%", Ui.Field<Label>(dialog, "labelState").Text);
            }
            // Main version 1 and sub version 5 are reported back as "1.05".
            Assert.Equal("1.05", Device.Version);
            Assert.True(Device.Connected);
            File.Delete(file);
        }

        [Fact]
        public void Update_RefusesBadFilesAndOtherMainVersionsWithTheirMessages()
        {
            String missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            String small = ImageFile("HR", 1, 5, 0);
            String header = ImageFile("XXXX", 1, 5);
            String other = ImageFile("HRSF", 2, 0);
            // Each failing Update is expected to raise exactly one message box, and the four texts
            // must arrive in the order of the calls below.
            using (DialogAnswerer answerer = new DialogAnswerer(dialog => DialogResult.OK))
            {
                FirmwareUpdate.Update(missing, "1", "00");
                FirmwareUpdate.Update(small, "1", "00");
                FirmwareUpdate.Update(header, "1", "00");
                FirmwareUpdate.Update(other, "1", "00");
                Assert.Equal(new[] { "Open BIN File Failed!", "BIN File Size Uncorrect!", "Wrong BIN File Information!",
                    "Error: the fw image (ver.2.0) is not compatible with this device (ver.1.00)" }, answerer.Texts);
            }
            File.Delete(small);
            File.Delete(header);
            File.Delete(other);
        }
    }
}
