/*
 * Shows a form whose table lists, for each pair of factors, the share of correct answers computed
 * from a flat array of exercise statistics.
 */
using System.Windows.Forms;

namespace EvnoZo
{
    public partial class FrmCurrentResults : Form
    {
        public FrmCurrentResults()
        {
            InitializeComponent();
            multTable1.SetStats(2, 4, "87%");
        }
        
        public FrmCurrentResults(ExerciseStatistics[] stats)
        {
            InitializeComponent();

            // Expects at least 100 entries laid out row by row, so a=3 and b=7 read index 37.
            for (int a = 0; a < 10; a++)
            {
                int startIndex = a*10;
                for (int b = 0; b < 10; b++)
                {
                    ExerciseStatistics stat = stats[startIndex+b];
                    // Pairs with no attempts are skipped, which avoids dividing by zero and leaves
                    // their cell unset; for example, count 10 with 2 errors gives "80 %".
                    if (stat.count > 0)
                    {
                        var percent = (stat.count - stat.errorCount)*100.0/stat.count;
                        multTable1.SetStats(a, b, string.Format("{0} %", percent.ToString("#0.#")));
                    }

                }

            }



            MultiCulture.Localization.SubscribeForm(this);
        }

        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
