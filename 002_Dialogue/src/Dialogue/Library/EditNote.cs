using System.Windows.Controls;

namespace Dialogue.Library
{
    /// <summary>A note of the Notes tab opened: its text to change; evtSubmit gives the new text (HomePageUC queues editnote).</summary>
    public class EditNote : EditForm
    {
        private TextBox TextTxt;

        public EditNote(string strText) : base("Note")
        {
            TextTxt = AddTextField("Text", 0, true); // 0: no length limit, as notes of messages
            TextTxt.Text = strText;
        }

        protected override object Submit()
        {
            if (TextTxt.Text.Trim().Length == 0)
            {
                ErrorTb.Text = "Enter note text.";
                return null;
            }
            return TextTxt.Text.Trim();
        }
    }
}
