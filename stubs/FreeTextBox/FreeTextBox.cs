// Stand-in for the FreeTextBox rich-text editor control (FreeTextBoxControls), which no
// registry serves: a plain editable text area whose posted text is kept in Text.
namespace FreeTextBoxControls
{
	using System.Web.UI.WebControls;

	public class FreeTextBox : TextBox
	{
		public FreeTextBox()
		{
			TextMode = TextBoxMode.MultiLine;
		}
	}
}
