/*
 * Tests the three chart controls by feeding them data directly and reading back the ZedGraph curve
 * points and axis scales. Graph is driven through its private TimeAmplitudeCB, DynamicGraph
 * through Sampling and Flush, and LoadGraph through UpdateTime, UpdateLoad and SetDC. Each test
 * builds its own control, so no chart state carries from one test to the next.
 */
using System;
using System.Reflection;
using Xunit;
using ZedGraph;

namespace MelvoTor.Tests
{
    public class ChartTests
    {
        [Fact]
        public void Graph_WrapsAtFiveSecondsAroundTheBaselineAndClearsAfterTheCountdown()
        {
            Graph graph = new Graph();
            // TimeAmplitudeCB is private, so it is found by reflection and invoked with a time in
            // seconds and an amplitude.
            MethodInfo timeAmp = typeof(Graph).GetMethod("TimeAmplitudeCB", BindingFlags.NonPublic | BindingFlags.Instance);
            CurveItem curve = graph.GraphPane.CurveList[0];
            // Feeds 500 samples at 10 ms steps, from 0.00 s to 4.99 s, all with amplitude 2.0, so
            // the curve stays just short of the five-second mark.
            for (int i = 0; i < 500; i++)
            {
                timeAmp.Invoke(graph, new Object[] { i / 100.0, 2.0 });
            }
            Assert.Equal(448, curve.Points.Count);

            // The sample at exactly 5.0 s brings the count to 500, and the last point is still the
            // 4.99 s sample. X is compared to nine decimal places because 499 / 100.0 is not exact
            // in binary.
            timeAmp.Invoke(graph, new Object[] { 5.0, 2.0 });
            Assert.Equal(500, curve.Points.Count);
            Assert.Equal(4.99, curve.Points[499].X, 9);
            Assert.Equal(1005.0, curve.Points[499].Y, 9);

            // The 31 calls from 5.01 s to 5.31 s leave the 500 points in place. Only the next
            // call, at 5.32 s, is expected to empty the curve.
            for (int i = 1; i < 32; i++)
            {
                timeAmp.Invoke(graph, new Object[] { 5.0 + i / 100.0, 2.0 });
            }
            Assert.Equal(500, curve.Points.Count);
            timeAmp.Invoke(graph, new Object[] { 5.32, 2.0 });
            Assert.Equal(0, curve.Points.Count);
        }

        [Fact]
        public void DynamicGraph_SamplingDecimatesEndsTheFrameAfterTheWindowAndFlushes()
        {
            DynamicGraph graph = new DynamicGraph();
            graph.Width = 500;
            graph.SetSampleTime(0.004);
            CurveItem curve = graph.GraphPane.CurveList[0];

            // The value passed to Sampling is the zero-based call count, so a point's Y shows
            // which call it came from. The first kept point holds 2, the value of the third call,
            // and the flushed point holds 1250, the value of the last call.
            int calls = 0;
            bool frameEnd = false;
            while (!frameEnd)
            {
                graph.Sampling((short)calls, ref frameEnd);
                calls++;
            }
            Assert.Equal(1251, calls);
            Assert.Equal(416, curve.Points.Count);
            Assert.Equal(0.012, curve.Points[0].X, 9);
            Assert.Equal(2.0, curve.Points[0].Y);

            graph.Flush();
            Assert.Equal(1, curve.Points.Count);
            Assert.Equal(0.0, curve.Points[0].X);
            Assert.Equal(1250.0, curve.Points[0].Y);
        }

        [Fact]
        public void DynamicGraph_ScalesRoundUpAndMicroSecondsAreTitledSo()
        {
            DynamicGraph graph = new DynamicGraph(5.0, DynamicGraph.TimeUnit_E.MICRO_SECOND);
            Assert.Equal("Time (us)", graph.GraphPane.XAxis.Title.Text);
            graph.SetUnit(5.0, DynamicGraph.TimeUnit_E.MINI_SECOND);
            Assert.Equal("Time (ms)", graph.GraphPane.XAxis.Title.Text);
            graph.SetUnit(5.0, DynamicGraph.TimeUnit_E.MICRO_SECOND);
            Assert.Equal("Time (us)", graph.GraphPane.XAxis.Title.Text);

            Scale scale = graph.GraphPane.YAxis.Scale;
            // With one argument the maximum is rounded up, so 12 becomes 4100 over a minimum of 0.
            // In all three cases the major step is a quarter of Max, and 430 gives 107.
            graph.UpdateScale(12);
            Assert.Equal(new[] { 4100.0, 0, 1025 }, new[] { scale.Max, scale.Min, scale.MajorStep });
            graph.UpdateScale(430, -20);
            Assert.Equal(new[] { 500.0, -20, 125 }, new[] { scale.Max, scale.Min, scale.MajorStep });
            graph.UpdateScale(430, 0, false);
            Assert.Equal(new[] { 430.0, 0, 107 }, new[] { scale.Max, scale.Min, scale.MajorStep });
        }

        [Fact]
        public void LoadGraph_PagesByFiveSecondsAndCentresTheDC()
        {
            LoadGraph graph = new LoadGraph();
            Scale x = graph.GraphPane.XAxis.Scale, y = graph.GraphPane.YAxis.Scale;
            // The X axis pages in five-second windows: 12.7 s falls in 10..15, and 4.99 s goes
            // back to 0..5.
            graph.UpdateTime(12.7);
            Assert.Equal(new[] { 10.0, 15 }, new[] { x.Min, x.Max });
            graph.UpdateTime(4.99);
            Assert.Equal(new[] { 0.0, 5 }, new[] { x.Min, x.Max });

            graph.UpdateLoad(100, 0, 10, new double[] { 0, 100 });
            // SetDC centres the Y window on the DC value: 70 is the middle of 0..140, and 20 is
            // the middle of -60..100.
            graph.SetDC(70);
            Assert.Equal(new[] { 0.0, 140 }, new[] { y.Min, y.Max });
            graph.SetDC(20);
            Assert.Equal(new[] { -60.0, 100 }, new[] { y.Min, y.Max });
        }
    }
}
