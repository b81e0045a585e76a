/*
 * Draws a sample stream pushed from a native SDK as a repeating 5-second sweep, centred on a
 * baseline YC with a fixed ±12.5 window. RegisterSDK hands the SDK a function pointer to
 * TimeAmplitudeCB, which folds time into [0, 5), stages up to 64 samples and appends them to the
 * first curve in one batch when the buffer fills or time wraps. After a wrap both curves are
 * cleared 32 samples later. UpdateScale moves the baseline and clears the plot.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Drawing;



using ZedGraph;
using MelviRia;

namespace MelvoTor
{
    public class Graph : ZedGraphControl
    {

        #region === Fields ===

        private const int ZBufSize = 64;
        private double[] ZtgBuf = new double[ZBufSize];
        private double[] ZampBuf = new double[ZBufSize];
        private int ZBufIdx = 0;
        private int ZResetCountdown = 0;

        private double lastTg = 0;
        private double YC;
        private double YS = 12500.0 / 1000;


        public delegate void TimeAmplitudeCBDelegate(double time, double amp);

        /// <summary>
        /// Static so the delegate stays reachable while native code holds its pointer; each
        /// constructor overwrites it, so RegisterSDK registers the most recently constructed
        /// instance's callback.
        /// </summary>
        private static TimeAmplitudeCBDelegate fpTimeAmp = null;
        #endregion


        #region === Methods ===
        public Graph()
        {
            this.ScrollGrace = 0;
            this.ScrollMaxX = 0;
            this.ScrollMaxY = 0;
            this.ScrollMaxY2 = 0;
            this.ScrollMinX = 0;
            this.ScrollMinY = 0;
            this.ScrollMinY2 = 0;

            GraphPane pane = this.GraphPane;
            pane.AddCurve("", new PointPairList(), System.Drawing.Color.Blue, SymbolType.None);
            pane.AddCurve("", new PointPairList(), System.Drawing.Color.DarkViolet, SymbolType.None);
            pane.Title.Text = "PPG Output";
            pane.YAxis.Title.Text = "mV";
            pane.XAxis.Title.Text = "Time (s)";

            // Scale
            Axis xAxis = this.GraphPane.XAxis;
            xAxis.Scale.Max = 5;
            xAxis.Scale.MajorStep = 1;
            xAxis.Scale.MinorStep = 0.2;
            xAxis.MinorGrid.IsVisible = true;
            xAxis.MinorGrid.DashOff = 1;
            xAxis.MinorGrid.DashOn = 5;
            xAxis.MinorGrid.Color = System.Drawing.Color.Pink;

            xAxis.MajorGrid.IsVisible = true;
            xAxis.MajorGrid.DashOff = 0;
            xAxis.MajorGrid.DashOn = 10;
            xAxis.MajorGrid.Color = Color.Pink;

            // Starts with the baseline at 1000, so the axis spans 987.5 to 1012.5.
            UpdateScale(1000);

            fpTimeAmp = new TimeAmplitudeCBDelegate(TimeAmplitudeCB);
        }

        public void UpdateScale(int vb)
        {
            YC = vb;
            Axis yAxis = this.GraphPane.YAxis;

            yAxis.Scale.Max = YC + YS;
            yAxis.Scale.Min = YC - YS;
            yAxis.Scale.MajorStep = 5;
            yAxis.Scale.MinorStep = 2.5;

            yAxis.MinorGrid.IsVisible = true;
            yAxis.MajorGrid.IsVisible = true;
            yAxis.MinorGrid.Color = Color.Pink;
            yAxis.MajorGrid.Color = Color.Pink;
            yAxis.IsAxisSegmentVisible = false;

            yAxis.MinorGrid.DashOff = 1;
            yAxis.MinorGrid.DashOn = 5;
            yAxis.MajorGrid.DashOff = 0;
            yAxis.MajorGrid.DashOn = 10;

            ResetGraph();
            Invalidate();
        }

        public void ResetGraph()
        {
            this.GraphPane.CurveList[0].Clear();
            this.GraphPane.CurveList[1].Clear();
        }

        public void RegisterSDK()
        {
            PPG_SDK.RegisterTimeAmpCB(Marshal.GetFunctionPointerForDelegate(fpTimeAmp));
        }

        private void RefreshTimerTick(Object sender, EventArgs args)
        {
            Invalidate();
        }
        #endregion


        #region  === TimeAmplitude Callback ===
        private void TimeAmplitudeCB(double time, double amp)
        {
            // Folds time into [0, 5): 7.2 gives 2.2; a value below lastTg marks a new sweep.
            double tg = time - (int)(time / 5) * 5;

            if (ZResetCountdown != 0)
            {
                if (--ZResetCountdown == 0)
                {
                    this.ResetGraph();
                }
            }

            // Buffer overflow or time count-down to 5s
            if (ZBufIdx == ZBufSize || tg < lastTg)
            {
                // Time overflow
                if (tg < lastTg)
                {
                    // 32 is half the 64-slot buffer, so the old sweep stays up briefly and is
                    // cleared before the new sweep's first batch is appended.
                    ZResetCountdown = 32;
                }
                for (int i = 0; i < ZBufIdx; i++)
                {
                    // YC is added at flush time, not when stored, so a baseline change through
                    // UpdateScale also shifts points still in the buffer.
                    this.GraphPane.CurveList[0].AddPoint(ZtgBuf[i], ZampBuf[i] + YC);
                }
                Invalidate();

                ZBufIdx = 0;
            }
            ZtgBuf[ZBufIdx] = tg;
            // The factor 2.5 lets an amplitude of ±5 span the ±12.5 window.
            ZampBuf[ZBufIdx++] = amp * 2.5;
            lastTg = tg;
        }
        #endregion
    }
}
