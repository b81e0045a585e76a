/*
 * Plots a stream of samples as a sweep across a time window on a ZedGraph control, restarting at
 * the left edge when time wraps. Samples enter through TimeAmplitudeCB, TimeAmpStaticCB or
 * Sampling and are staged in a 128-slot buffer. The staged points are appended to the first curve
 * in one batch, with one Invalidate, when the buffer fills or a wrap is seen. A wrap also starts a
 * 64-sample countdown that ends by clearing both curves, so the finished sweep stays on screen
 * briefly. The UpdateScale overloads and UpdateScaleStatic set the Y axis, while SetUnit and
 * SetSampleTime tie the X range to how many samples Sampling skips.
 */
using System;
using System.Drawing;

using System.Windows.Threading;

using ZedGraph;
using MelviRia;

namespace MelvoTor
{
    public class DynamicGraph : ZedGraphControl
    {
        #region  === Constant ===
        /// <summary>
        /// Selects only the X axis title text; _timeMax is taken as already expressed in this unit.
        /// </summary>
        public enum TimeUnit_E
        {
            SECOND = 0,
            MINI_SECOND = 1,
            MICRO_SECOND = 2,
        }
        #endregion


        #region === Fields ===

        /// <summary>
        /// Width of the X axis; Sampling wraps its clock past this value, and SetSampleTime divides
        /// it by the control width.
        /// </summary>
        private double _timeMax;
        
        private TimeUnit_E _timeUnit;

        /// <summary>
        /// Vertical centre set by UpdateScaleStatic; TimeAmpStaticCB offsets every sample by it.
        /// </summary>
        private double YC;

        private const int ZBufSize = 128;
        private double[] ZtgBuf = new double[ZBufSize];
        private double[] ZampBuf = new double[ZBufSize];
        private int ZBufIdx = 0;
        /// <summary>
        /// Samples left until both curves are cleared after a wrap, 0 meaning no clear is pending.
        /// Because 64 is below ZBufSize, the clear normally lands before the new sweep's first
        /// batch is appended.
        /// </summary>
        private int ZResetCountdown = 0;

        private double lastTg = 0;
        /// <summary>
        /// Half-height of the static Y range, 12.5, giving a 25-unit span around YC.
        /// </summary>
        private double YS = 12500.0 / 1000;

        private int _CurrPerSample = 0;
        private int _PerSample = 0;

        private double _SamplingTime = 0.03;

        /// <summary>
        /// Running X position for Sampling; it advances on every call, skipped or not.
        /// </summary>
        private double s_tg = 0.0;

        #endregion


        #region === Methods ===
        public DynamicGraph(double timeMax = 5.0 , TimeUnit_E unit = TimeUnit_E.SECOND)
        {
            _timeMax = timeMax;
            _timeUnit = unit;

            this.ScrollGrace = 0;
            this.ScrollMaxX = 0;
            this.ScrollMaxY = 0;
            this.ScrollMaxY2 = 0;
            this.ScrollMinX = 0;
            this.ScrollMinY = 0;
            this.ScrollMinY2 = 0;

            GraphPane pane = this.GraphPane;
            // Two curves are created; the sample paths append only to index 0, but the reset paths
            // clear both.
            pane.AddCurve("", new PointPairList(), Color.Blue, SymbolType.None);
            pane.AddCurve("", new PointPairList(), Color.DarkViolet, SymbolType.None);
            pane.Title.Text = "File";
            pane.YAxis.Title.Text = "Value";
            if (_timeUnit == TimeUnit_E.SECOND)
            { pane.XAxis.Title.Text = "Time (s)"; }
            else if (_timeUnit == TimeUnit_E.MINI_SECOND)
            { pane.XAxis.Title.Text = "Time (ms)"; }
            else if (_timeUnit == TimeUnit_E.MICRO_SECOND)
            { pane.XAxis.Title.Text = "Time (us)"; }

            // Scale
            Axis xAxis = this.GraphPane.XAxis;
            xAxis.Scale.Max = _timeMax;
            xAxis.Scale.Min = 0;
            // Five major divisions, each split into five minor ones: a 5-unit window gives steps
            // of 1 and 0.2.
            xAxis.Scale.MajorStep = _timeMax / 5.0;
            xAxis.Scale.MinorStep = xAxis.Scale.MajorStep / 5.0;
            xAxis.MinorGrid.IsVisible = true;
            xAxis.MinorGrid.DashOff = 1;
            xAxis.MinorGrid.DashOn = 5;
            xAxis.MinorGrid.Color = Color.Pink;

            xAxis.MajorGrid.IsVisible = true;
            xAxis.MajorGrid.DashOff = 0;
            xAxis.MajorGrid.DashOn = 10;
            xAxis.MajorGrid.Color = Color.Pink;

            // YAxis
            Axis yAxis = this.GraphPane.YAxis;
            yAxis.MinorGrid.IsVisible = true;
            yAxis.MajorGrid.IsVisible = true;
            yAxis.MinorGrid.Color = Color.Pink;
            yAxis.MajorGrid.Color = Color.Pink;
            yAxis.IsAxisSegmentVisible = false;

            this.IsEnableVPan = false;
            this.IsEnableVZoom = false;
            this.IsEnableWheelZoom = false;
            this.IsEnableZoom = false;
        }

        public void UpdateScale(int bits) 
        {
            // Rounds full scale up past the next hundred: 12 bits gives 4096, 4096/100 = 40, so
            // the top is 4100 with major steps of 1025.
            int max = ((1 << bits) / 100 + 1) * 100;

            Axis yAxis = this.GraphPane.YAxis;

            yAxis.Scale.Max = max;
            yAxis.Scale.Min = 0;
            yAxis.Scale.MajorStep = max / 4;
            yAxis.Scale.MinorStep = yAxis.Scale.MajorStep / 2;

            this.GraphPane.CurveList[0].Clear();
            this.GraphPane.CurveList[1].Clear();
            Invalidate();
        }

        public void UpdateScale(int max, int min, bool margin = true)
        {
			int nMaxScale;
			if( margin )
            {
				// Leaves at least 51 units of headroom for non-negative max: 2460 gives 2510/100 =
				// 25, so 2600; 2449 gives 2500.
				nMaxScale = ( ( max + 50 ) / 100 + 1 ) * 100;
			}
			else
			{
				nMaxScale = max ;
			}

            Axis yAxis = this.GraphPane.YAxis;

			 yAxis.Scale.Max = nMaxScale;
			yAxis.Scale.Min = min ;
			 // The step comes from the top value alone, divided as integers, not from the span
			 // above min: 2600 gives 650.
			 yAxis.Scale.MajorStep = nMaxScale / 4;
            yAxis.Scale.MinorStep = yAxis.Scale.MajorStep / 2;

            this.GraphPane.CurveList[0].Clear();
            this.GraphPane.CurveList[1].Clear();
            Invalidate();
        }


        public void UpdateScaleStatic(int vb)
        {
            YC = vb;
            Axis yAxis = this.GraphPane.YAxis;

            // For vb 1000 the axis runs from 987.5 to 1012.5.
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

        #endregion


        #region  === TimeAmplitude Callback ===
        public bool TimeAmplitudeCB(double time, short amp1, short amp2)
        {
            bool frameEnd = false;
            // Folds time into [0, 5) regardless of _timeMax: 12.3 gives 12.3 - 2*5 = 2.3.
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
                    // A drop in folded time, such as 4.98 then 0.01, ends the sweep and is
                    // reported through the return value.
                    ZResetCountdown = 64;
                    frameEnd = true;
                }
                // Staged points still carry pre-wrap times, so they finish the old sweep before
                // the countdown clears it.
                for (int i = 0; i < ZBufIdx; i++)
                {
                    this.GraphPane.CurveList[0].AddPoint(ZtgBuf[i], ZampBuf[i]);
                }
                Invalidate();

                ZBufIdx = 0;
            }
            ZtgBuf[ZBufIdx] = tg;
            // Scales a 12-bit reading to 0..2500: 4095 gives 2500, 2048 about 1250.3. Only amp1 is
            // plotted.
            ZampBuf[ZBufIdx++] = 2500.0 * amp1 / 4095;
            lastTg = tg;

            return frameEnd;
        }

        public bool TimeAmpStaticCB(double time, double amp)
        {
            bool frameEnd = false;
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
                    ZResetCountdown = 64;
                    frameEnd = true;
                }
                for (int i = 0; i < ZBufIdx; i++)
                {
                    this.GraphPane.CurveList[0].AddPoint(ZtgBuf[i], ZampBuf[i]);
                }
                Invalidate();

                ZBufIdx = 0;
            }
            ZtgBuf[ZBufIdx] = tg;
            // The factor 2.5 maps an amplitude of ±5 onto the ±12.5 range UpdateScaleStatic sets
            // around YC.
            ZampBuf[ZBufIdx++] = YC + amp * 2.5;
            lastTg = tg;

            return frameEnd;
        }

        /// <summary>
        /// Draws whatever is staged without waiting for a full buffer; a pending post-wrap clear
        /// runs first, so the points land on an empty graph.
        /// </summary>
        public void Flush()
        {
            if (ZResetCountdown != 0)
            {
                ZResetCountdown = 0;
                this.ResetGraph();
            }
            for (int i = 0; i < ZBufIdx; i++)
            {
                this.GraphPane.CurveList[0].AddPoint(ZtgBuf[i], ZampBuf[i]);
            }
            Invalidate();
            ZBufIdx = 0;
        }

        public void SetSampleTime(double time)
        {
            _SamplingTime = time;
            double timeSamplePerPixel = _timeMax / this.Width;
            // A 5-unit window 500 pixels wide gives 0.01 per pixel; with time 0.002 that is 5 + 1
            // = 6, so every sixth sample is plotted. The result uses Width at the time of the
            // call.
            _PerSample = (int)(timeSamplePerPixel / time) + 1;
            _CurrPerSample = 0;

        }

        public void Sampling(short amp, ref bool frameEnd)
        {
            // Time advances before the skip test, so X positions stay true even for dropped
            // samples.
            s_tg += _SamplingTime; 
            if (++_CurrPerSample < _PerSample) 
                return;
            _CurrPerSample = 0;

            if (ZResetCountdown != 0)
            {
                if (--ZResetCountdown == 0)
                {
                    this.ResetGraph();
                }
            }


            // Buffer overflow or time count-down to 5s
            if (ZBufIdx == ZBufSize || s_tg > _timeMax)
            {
                // Time overflow
                if (s_tg > _timeMax)
                {
                    // Here the wrap is judged against _timeMax, not the fixed 5 the callbacks use.
                    ZResetCountdown = 64;
                    s_tg = 0;
                    // frameEnd is only ever set to true here, so the caller must clear it between
                    // calls.
                    frameEnd = true;
                }
                for (int i = 0; i < ZBufIdx; i++)
                {
                    this.GraphPane.CurveList[0].AddPoint(ZtgBuf[i], ZampBuf[i]);
                }
                Invalidate();

                ZBufIdx = 0;
            }
            ZtgBuf[ZBufIdx] = s_tg;
            // Stored unscaled, so the Y axis must be set in the caller's units.
            ZampBuf[ZBufIdx++] = amp;
        }

        public void SetUnit(double timeMax, TimeUnit_E unit)
        {
            _timeMax = timeMax;
            _timeUnit = unit;
            SetSampleTime(_SamplingTime);

            GraphPane pane = this.GraphPane;
            if (_timeUnit == TimeUnit_E.SECOND)
            { pane.XAxis.Title.Text = "Time (s)"; }
            else if (_timeUnit == TimeUnit_E.MINI_SECOND)
            { pane.XAxis.Title.Text = "Time (ms)"; }
            else if (_timeUnit == TimeUnit_E.MICRO_SECOND)
            { pane.XAxis.Title.Text = "Time (us)"; }

            Axis xAxis = this.GraphPane.XAxis;
            xAxis.Scale.Max = _timeMax;
            xAxis.Scale.MajorStep = _timeMax / 5.0;
            xAxis.Scale.MinorStep = xAxis.Scale.MajorStep / 5.0;
            // Only the first curve is cleared; staged samples are dropped and the Sampling clock
            // restarts, while lastTg and any pending countdown stay as they are.
            this.GraphPane.CurveList[0].Clear();
            s_tg = 0.0;
            ZBufIdx = 0;
            Invalidate();
        }

        #endregion
    }
}
