/*
 * Exposes a ToolStripProgressBar as a toolkit status bar progress bar. The constructor links the
 * bar's Tag back to this wrapper for StatusBarItemCollection and turns AutoSize off. Every
 * property forwards unchanged to the bar, and only Size is converted between toolkit and
 * System.Drawing types.
 */
using A = Melmedex.UI.Toolkit.Interfaces;
using S = System.Windows.Forms;
using T = Melmedex.UI.Toolkit;
using B = Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.SWF
{
    public class StatusBarProgressBar : StatusBarItem, A.IStatusBarProgressBar
    {
        private S.ToolStripProgressBar _progressBar;

        public StatusBarProgressBar()
        {
            this._progressBar = new S.ToolStripProgressBar();
            // StatusBarItemCollection reads this Tag to map the strip item back to this wrapper.
            this._progressBar.Tag = this;
            // With AutoSize off, the sizes set through Width, Height and Size are kept rather than
            // recomputed by the strip.
            this._progressBar.AutoSize = false;
        }

        #region IStatusBarProgressBar Members

        public int Minimum
        {
            get { return this._progressBar.Minimum; }
            set { this._progressBar.Minimum = value; }
        }

        public int Maximum
        {
            get { return this._progressBar.Maximum; }
            set { this._progressBar.Maximum = value; }
        }

        public int Value
        {
            get { return this._progressBar.Value; }
            // ProgressBar rejects values outside Minimum..Maximum with
            // ArgumentOutOfRangeException, so set the range before the value.
            set { this._progressBar.Value = value; }
        }

        public int Width
        {
            get { return this._progressBar.Width; }
            set { this._progressBar.Width = value; }
        }

        public int Height
        {
            get { return this._progressBar.Height; }
            set { this._progressBar.Height = value; }
        }

        public B.Size Size
        {
            get
            {
                return T.SD.UtilityFunctions.DrawingFunctions.ConvertSDSize(this._progressBar.Size);
            }
            set
            {
                this._progressBar.Size = T.SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenSize(value);
            }
        }

        public bool Visible
        {
            get { return this._progressBar.Visible; }
            set { this._progressBar.Visible = value; }
        }

        public S.ToolStripProgressBar InternalObject
        {
            get { return this._progressBar; }
        }

        internal override S.ToolStripItem InternalToolStripItem
        {
            get { return this._progressBar; }
        }

        #endregion
    }
}
