/*
 * Draws an 11 by 11 grid. The top row and left column are shaded headers numbered 1-10, with x in
 * the corner, and the other cells show the strings stored by SetStats. Changing CellSize or a
 * cell's text triggers a repaint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MNControls
{
    /// <summary>
    /// The multiplication table: numbers 1-10 along both edges; in Statistics mode each cell shows the text set by SetStats
    /// </summary>
    public class MultTable : UserControl
    {
        public enum TableMode
        {
            Statistics
        }

        private int _cellSize = 40;
        private TableMode _mode = TableMode.Statistics;
        /// <summary>
        /// Null entries are drawn as empty cells.
        /// </summary>
        private string[,] _stats = new string[10, 10];

        public MultTable()
        {
            DoubleBuffered = true;
        }

        public int CellSize
        {
            get { return _cellSize; }
            set { _cellSize = value; PerformLayout(); Invalidate(); }
        }

        public TableMode Mode
        {
            get { return _mode; }
            set { _mode = value; Invalidate(); }
        }

        /// <summary>
        /// a, b - zero based row and column of the cell
        /// </summary>
        public void SetStats(int a, int b, string text)
        {
            // a and b must be 0..9; for example, SetStats(2, 3, text) fills the cell under header
            // row 3, column 4.
            _stats[a, b] = text;
            Invalidate();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // 11 cells including the headers, plus 1 pixel for the last border line: a CellSize of
            // 40 gives 441.
            int size = 11 * _cellSize + 1;
            return new Size(size, size);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            for (int row = 0; row <= 10; row++)
            {
                for (int col = 0; col <= 10; col++)
                {
                    Rectangle rc = new Rectangle(col * _cellSize, row * _cellSize, _cellSize, _cellSize);
                    string text;
                    if (row == 0 || col == 0)
                    {
                        // Outside the corner exactly one of row and col is 0, so row + col is the
                        // header number; for example, row 0, col 7 gives "7".
                        text = (row == 0 && col == 0) ? "x" : (row + col).ToString();
                        e.Graphics.FillRectangle(Brushes.LightSeaGreen, rc);
                    }
                    else
                        text = _stats[row - 1, col - 1];

                    e.Graphics.DrawRectangle(Pens.Gray, rc);
                    if (text != null)
                        e.Graphics.DrawString(text, Font, Brushes.Black, rc, sf);
                }
            }
            sf.Dispose();
        }
    }
}
