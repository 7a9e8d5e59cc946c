/*
 * Draws a strip of ten square cells, left to right or top to bottom, and fills the first Value of
 * them. Every setter repaints. Orientation and ThumbSize also re-run layout, because they change
 * the preferred size. The cells are painted by NumberTable.PaintThumb, so this strip and the grid
 * draw cells the same way.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MNControls
{
    /// <summary>
    /// Shows a number as a row (or a column) of ten thumbs, the first Value of them marked
    /// </summary>
    public class NumberLine : UserControl
    {
        public enum NumberLineOrientation
        {
            Horizontal,
            Vertical
        }

        public const int ThumbCount = 10;

        private uint _value;
        private NumberLineOrientation _orientation = NumberLineOrientation.Horizontal;
        private int _thumbSize = 20;

        public NumberLine()
        {
            DoubleBuffered = true;
        }

        public uint Value
        {
            get { return _value; }
            set { _value = value; Invalidate(); }
        }

        public NumberLineOrientation Orientation
        {
            get { return _orientation; }
            set { _orientation = value; PerformLayout(); Invalidate(); }
        }

        public int ThumbSize
        {
            get { return _thumbSize; }
            set { _thumbSize = value; PerformLayout(); Invalidate(); }
        }

        /// <summary>
        /// The extra pixel leaves room for the right or bottom outline, since DrawRectangle draws
        /// one pixel past the rectangle's width. ThumbSize 20, horizontal, gives 201 x 21.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (_orientation == NumberLineOrientation.Horizontal)
                return new Size(ThumbCount * _thumbSize + 1, _thumbSize + 1);
            return new Size(_thumbSize + 1, ThumbCount * _thumbSize + 1);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < ThumbCount; i++)
            {
                Rectangle rc = _orientation == NumberLineOrientation.Horizontal
                    ? new Rectangle(i * _thumbSize, 0, _thumbSize, _thumbSize)
                    : new Rectangle(0, i * _thumbSize, _thumbSize, _thumbSize);
                // With Value 3, cells 0 to 2 are filled. Any Value of 10 or more fills all ten
                // cells.
                NumberTable.PaintThumb(e.Graphics, rc, i < _value);
            }
        }
    }
}
