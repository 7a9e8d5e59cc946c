/*
 * Dialog that takes a licence number. OK passes the trimmed text to
 * LicenseFileManager.EnterLicence and closes with DialogResult.OK only when that call accepts it.
 */
using System;
using System.Windows.Forms;
using GALRINOR.Common.Licensing;

namespace EvnoZo
{
    public partial class FrmLicNumber : Form
    {
        public FrmLicNumber()
        {
            InitializeComponent();
            MultiCulture.Localization.SubscribeForm(this);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (LicenseFileManager.EnterLicence(txtLicNumber.Text.Trim()))
            {
                DialogResult = DialogResult.OK;
                return;
            }

            // On rejection the form stays open, with the text selected for retyping.
            Util.ShowErr(this, MultiCulture.Localization.Translate("The licence number is not valid"));
            txtLicNumber.SelectAll();
            txtLicNumber.Focus();
        }
    }
}
