/*
 * Password prompt. The caller sets CorrectPwd, and OK closes with DialogResult.OK only when the
 * typed text equals it exactly, case included.
 */
using System;
using System.Windows.Forms;

namespace EvnoZo
{
    public partial class FrmPassword : Form
    {
        private string correctPwd;

        public FrmPassword()
        {
            InitializeComponent();
            MultiCulture.Localization.SubscribeForm(this);
        }

        public string CorrectPwd
        {
            get { return correctPwd; }
            set { correctPwd = value; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (txtPassword.Text == correctPwd)
            {
                DialogResult = DialogResult.OK;
                return;
            }

            // Otherwise the form stays open, with the wrong text selected for retyping.
            Util.ShowErr(this, MultiCulture.Localization.Translate("Wrong password"));
            txtPassword.SelectAll();
            txtPassword.Focus();
        }
    }
}
