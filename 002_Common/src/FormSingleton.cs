using System.Windows.Forms;

namespace GALRINOR.Common
	{
	/// <summary>
	/// Shows one form at a time: while the form is open, another ShowDialog only brings it to front
	/// </summary>
	public class FormSingleton
		{
		public delegate Form CreateFormDelegate();

		private CreateFormDelegate createForm;
		private Form form;

		public FormSingleton(CreateFormDelegate createForm)
			{
			this.createForm = createForm;
			}

		public DialogResult ShowDialog()
			{
			// While the form is open, this returns None at once. That caller gets no result from
			// the dialog that is already showing.
			if (form != null)
				{
				form.Activate();
				return DialogResult.None;
				}

			form = createForm();
			try
				{
				return form.ShowDialog();
				}
			finally
				{
				// Clearing the field after Dispose lets the next call create a fresh form.
				form.Dispose();
				form = null;
				}
			}
		}
	}
