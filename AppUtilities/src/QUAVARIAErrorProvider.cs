/*
 * Ties an ErrorProvider to one control given at construction; Text gets or sets its error, Clear
 * blanks it.
 */
using System.Windows.Forms;

namespace AppUtilities
{
	public class QUAVARIAErrorProvider : ErrorProvider
	{
		private Control _Control;

		public QUAVARIAErrorProvider(Control control)
		{
			_Control = control;
		}

		public string Text
		{
			get { return GetError(_Control); }
			set { SetError(_Control, value); }
		}

		public void Clear()
		{
			SetError(_Control, string.Empty);
		}
	}
}
