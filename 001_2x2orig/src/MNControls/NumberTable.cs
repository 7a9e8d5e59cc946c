/*
 * Draws a ten by ten grid of cells and fills the top-left block that is HorzVal columns wide and
 * VertVal rows tall. The grid size comes from NumberLine.ThumbCount. PaintThumb is the cell
 * painter that both this grid and NumberLine use.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MNControls
{
    /// <summary>
    /// A 10x10 grid of thumbs with the HorzVal x VertVal area marked
    /// </summary>
    public class NumberTable : UserControl
    {
        private uint _horzVal;
        private uint _vertVal;
        private int _thumbSize = 20;

        public NumberTable()
        {
            DoubleBuffered = true;
        }

        public uint HorzVal
        {
            get { return _horzVal; }
            set { _horzVal = value; Invalidate(); }
        }

        public uint VertVal
        {
            get { return _vertVal; }
            set { _vertVal = value; Invalidate(); }
        }

        public int ThumbSize
        {
            get { return _thumbSize; }
            set { _thumbSize = value; PerformLayout(); Invalidate(); }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Both sides are the same: ten cells plus one pixel for the far outline, which is 201
            // with ThumbSize 20.
            int size = NumberLine.ThumbCount * _thumbSize + 1;
            return new Size(size, size);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int row = 0; row < NumberLine.ThumbCount; row++)
            {
                for (int col = 0; col < NumberLine.ThumbCount; col++)
                {
                    Rectangle rc = new Rectangle(col * _thumbSize, row * _thumbSize, _thumbSize, _thumbSize);
                    // With HorzVal 3 and VertVal 2, the six cells in the first three columns of
                    // the top two rows are filled. A value of 10 or more fills that whole row or
                    // column range.
                    PaintThumb(e.Graphics, rc, col < _horzVal && row < _vertVal);
                }
            }
        }

        /// <summary>
        /// The fill comes first and the gray outline is drawn over it, so filled cells still show
        /// their border.
        /// </summary>
        internal static void PaintThumb(Graphics g, Rectangle rc, bool marked)
        {
            if (marked)
                g.FillRectangle(Brushes.LightSeaGreen, rc);
            g.DrawRectangle(Pens.Gray, rc);
        }
    }
}
