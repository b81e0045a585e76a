/*
 * Tests MainForm end to end: connecting at start, loading a record file into the load chart,
 * playing it into the live charts, and rejecting records that cannot be read. Every test starts
 * the form through Ui.StartMainForm, so the device is already connected before the test body runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZedGraph;

namespace MelvoTor.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void Start_ConnectsAndShowsTheDeviceVersion()
        {
            using (MainForm form = Ui.StartMainForm())
            {
                Assert.Equal("Connected: HRS100 FW " + Device.Version, Ui.Field<ToolStripStatusLabel>(form, "statusConnection").Text);
                Assert.True(Ui.Field<ToolStripMenuItem>(form, "updateFirmwareToolStripMenuItem").Enabled);
            }
        }

        [Fact]
        public void Record_OpensPlaysToItsEndAndFeedsTheCharts()
        {
            // 150 samples of 500 + 100·sin(i/10), written after a first line of 100.
            double[] values = Enumerable.Range(0, 150).Select(i => 500 + 100 * Math.Sin(i / 10.0)).ToArray();
            String file = Ui.TempFile("100\n" + String.Join("\n", values) + "\n");
            using (MainForm form = Ui.StartMainForm())
            {
                form.LoadRecord(file);
                IPointList record = Ui.Field<LoadGraph>(form, "loadGraph").GraphPane.CurveList[0].Points;
                Assert.Equal(values.Length, record.Count);
                for (int i = 0; i < values.Length; i++)
                {
                    // Each point's X is its index divided by the first line's 100, so sample 7
                    // sits at 0.07.
                    Assert.Equal(i / 100.0, record[i].X, 9);
                    Assert.Equal(values[i], record[i].Y, 9);
                }

                Ui.Field<Button>(form, "buttonPlay").PerformClick();
                ToolStripStatusLabel play = Ui.Field<ToolStripStatusLabel>(form, "statusPlay");
                Assert.Equal("Playing", play.Text);
                // Playback runs on its own until the status changes back to Stopped, so WaitFor
                // keeps pumping messages until then.
                Assert.True(Ui.WaitFor(() => play.Text == "Stopped"));

                CurveItem live = Ui.Field<Graph>(form, "graph").GraphPane.CurveList[0];
                Assert.Equal(128, live.Points.Count);
                Assert.InRange(live.Points[0].Y, 1000 - 12.5, 1000 + 12.5);
                Assert.Equal(values.Length, Ui.Field<DynamicGraph>(form, "dynamicGraph").GraphPane.CurveList[0].Points.Count);
            }
            File.Delete(file);
        }

        [Fact]
        public void Record_ThatCannotBeRead_ShowsABoxAndKeepsTheCharts()
        {
            String good = Ui.TempFile("10\n1\n2\n3\n");
            String words = Ui.TempFile("10\none\ntwo\n");
            using (MainForm form = Ui.StartMainForm())
            using (DialogAnswerer answerer = new DialogAnswerer(dialog => DialogResult.OK))
            {
                form.LoadRecord(good);
                // The unparsable file and the missing file each raise one "could not be loaded"
                // box. The load chart keeps the three points of the good file instead of being
                // cleared.
                form.LoadRecord(words);
                form.LoadRecord(words + ".missing");
                Assert.Equal(2, answerer.Texts.Count(text => text.StartsWith("The record could not be loaded")));
                Assert.Equal(3, Ui.Field<LoadGraph>(form, "loadGraph").GraphPane.CurveList[0].Points.Count);
            }
            File.Delete(good);
            File.Delete(words);
        }
    }
}
