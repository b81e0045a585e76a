/*
 * Shows a recorded array of values on a ZedGraph control whose X axis is paged in 5-unit windows.
 * UpdateLoad and UpdateDynamic replace the first curve with the whole array, turning each index
 * into a time by the sample rate, and UpdateTime picks the visible window. SetDC recentres the Y
 * axis on a level by widening the range UpdateLoad last set.
 */
using System.Windows.Threading;
using ZedGraph;

namespace MelvoTor
{
    public class LoadGraph : ZedGraphControl
    {
        #region === Fields ===
        /// <summary>
        /// Y range from the last UpdateLoad; SetDC always widens from these, so its changes never
        /// stack. Both are 0 until UpdateLoad runs.
        /// </summary>
        private double mMax;
        private double mMin;
        #endregion


        #region === Methods ===
        public LoadGraph()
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
            pane.Title.Text = "File";
            pane.YAxis.Title.Text = "Value";
            pane.XAxis.Title.Text = "Time (s)";

            
            // Scale
            Axis xAxis = this.GraphPane.XAxis;
            xAxis.Scale.Max = 5;
            xAxis.Scale.Min = 0;
            xAxis.Scale.MajorStep = 1.0;
            xAxis.Scale.MinorStep = xAxis.Scale.MajorStep / 5.0;
            xAxis.MinorGrid.IsVisible = true;
            xAxis.MinorGrid.DashOff = 1;
            xAxis.MinorGrid.DashOn = 5;
            xAxis.MinorGrid.Color = System.Drawing.Color.Pink;

            xAxis.MajorGrid.IsVisible = true;
            xAxis.MajorGrid.DashOff = 0;
            xAxis.MajorGrid.DashOn = 10;
            xAxis.MajorGrid.Color = System.Drawing.Color.Pink;

            // YAxis
            Axis yAxis = this.GraphPane.YAxis;
            yAxis.MinorGrid.IsVisible = true;
            yAxis.MajorGrid.IsVisible = true; 
            yAxis.MinorGrid.Color = System.Drawing.Color.Pink;
            yAxis.MajorGrid.Color = System.Drawing.Color.Pink;
            yAxis.IsAxisSegmentVisible = false;
            
            this.IsEnableVPan = false;
            this.IsEnableVZoom = false;
            this.IsEnableWheelZoom = false;
            this.IsEnableZoom = false;
        }

        /// <summary>
        /// rate is samples per second; its sign can differ from min, and MajorStep splits the span
        /// into six.
        /// </summary>
        public void UpdateLoad(double max, double min, int rate, double[] loadArray) 
        {
            mMax = max;
            mMin = min;
            Axis yAxis = this.GraphPane.YAxis;
            yAxis.Scale.Max = max;
            yAxis.Scale.Min = min;
            yAxis.Scale.MajorStep = (max - min) / 6;
            yAxis.Scale.MinorStep = yAxis.Scale.MajorStep / 2;

            this.GraphPane.CurveList[0].Clear();

            int second = 0;
            int sample = 0;
            int i = 0;
            double tg = 0.0;
            while (i < loadArray.Length)
            {
                // Rolls into the next whole second each time sample reaches rate, so x equals
                // i/rate: with rate 100, index 250 is second 2, sample 50, x 2.5.
                if (sample == rate)
                {
                    second++;
                    sample = 0;
                }
                tg = ((double)sample / rate) + second;
                this.GraphPane.CurveList[0].AddPoint(tg, loadArray[i]);
                i++;
                sample++;
            }
            Invalidate();
        }

        public void UpdateDynamic(double max, double min, double rate, double[] loadArray)
        {
            // A max of 0 leaves the Y scale as it was.
            if (max != 0)
            {
                Axis yAxis = this.GraphPane.YAxis;
                yAxis.Scale.Max = max;
                yAxis.Scale.Min = min;
                yAxis.Scale.MajorStep = (max - min) / 4;
                yAxis.Scale.MinorStep = yAxis.Scale.MajorStep / 2;

            }
            this.GraphPane.CurveList[0].Clear();
            for (int i = 0; i < loadArray.Length; i++)
            {
                // Sample i is placed at i/rate, the same timing UpdateLoad builds from its
                // counters.
                double tg = (double)i / rate;
                this.GraphPane.CurveList[0].AddPoint(tg, loadArray[i]);
            }
            // Shows the first window, 0 to 5, after a reload.
            UpdateTime(0);
        }


        public void SetDC(double vb)
        {
            // Distance from the midpoint to vb; the range grows by twice this on one side so vb
            // becomes the new midpoint.
            double offset = vb - (mMax + mMin) / 2.0;
            Axis yAxis = this.GraphPane.YAxis;
              
            // Range 0..10 with vb 8 gives offset 3 and Max 16, midpoint 8; vb 2 gives offset -3
            // and Min -6, midpoint 2. Steps are not recomputed.
            if (offset < 0)
            {
                yAxis.Scale.Max = mMax;
                yAxis.Scale.Min = mMin + (offset * 2);
            }
            else
            {
                yAxis.Scale.Max = mMax + (offset * 2);
                yAxis.Scale.Min = mMin;                
            }
            Invalidate();
        }

        public void UpdateTime(double time)
        {
            Axis xAxis = this.GraphPane.XAxis;
            // Rounds time down to a multiple of 5: 12.7 gives 12/5*5 = 10, so the view is 10 to
            // 15.
            int seq = ((int)time / 5) * 5;
            xAxis.Scale.Max = seq + 5;
            xAxis.Scale.Min = seq;
            Invalidate();
        }


        public void ResetGraph()
        {
            this.GraphPane.CurveList[0].Clear();
            this.GraphPane.CurveList[1].Clear();
        }
        #endregion
    }
}
