/*
 * Shows a fixed-size modal dialog with a search box and a replacement box, and hands both texts
 * back through ShowReplace. The OK button stays disabled while the search box is empty, so the
 * dialog can only end with OK when there is something to search for.
 */
#region Using Statements

using System;
using System.Drawing;
using System.Windows.Forms;
using FlexTime.Client;

#endregion

namespace FlexTime.Helpers
{
    /// <summary>
    /// Dialog asking for a text to search for and the text to put in its place.
    /// </summary>
    public class Replace : Form
    {
        private Label lblSearch;
        private Label lblReplace;
        private TextBox txtSearch;
        private TextBox txtReplace;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Builds the controls by hand at fixed pixel positions inside a 350 by 100 client area.
        /// </summary>
        public Replace()
        {
            lblSearch = new Label();
            lblReplace = new Label();
            txtSearch = new TextBox();
            txtReplace = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();

            lblSearch.Location = new Point(8, 11);
            lblSearch.Size = new Size(80, 17);
            lblSearch.Text = LS.Lang["Search", "Sök"];
            txtSearch.Location = new Point(90, 8);
            txtSearch.Size = new Size(250, 20);
            lblReplace.Location = new Point(8, 39);
            lblReplace.Size = new Size(80, 17);
            lblReplace.Text = LS.Lang["ReplaceWith", "Ersätt med"];
            txtReplace.Location = new Point(90, 36);
            txtReplace.Size = new Size(250, 20);
            btnOK.Location = new Point(184, 68);
            btnOK.Text = LS.Lang["OK", "OK"];
            // Giving each button a DialogResult makes a click close the modal dialog with that
            // result, so no click handlers are needed.
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Enabled = false;
            // There is nothing to replace until a search text is given.
            txtSearch.TextChanged += delegate { btnOK.Enabled = txtSearch.Text.Length > 0; };
            btnCancel.Location = new Point(265, 68);
            btnCancel.Text = LS.Lang["Cancel", "Avbryt"];
            btnCancel.DialogResult = DialogResult.Cancel;

            this.Text = LS.Lang["SearchReplaceCaption", "Sök och Ersätt"];
            this.ClientSize = new Size(350, 100);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.Controls.AddRange(new Control[] { lblSearch, txtSearch, lblReplace, txtReplace, btnOK, btnCancel });
        }

        /// <summary>
        /// Shows the dialog with the given texts; on OK both are handed back as typed.
        /// </summary>
        public static DialogResult ShowReplace(ref string search, ref string replace)
        {
            using (Replace dlg = new Replace())
            {
                // Setting the text fires TextChanged, so a non-empty starting search enables OK at
                // once; a null or empty one leaves it disabled.
                dlg.txtSearch.Text = search;
                dlg.txtReplace.Text = replace;
                // ShowDialog only hides the form when it closes, so its boxes can still be read
                // here before the using block disposes it; on Cancel the ref arguments keep their
                // starting values.
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    search = dlg.txtSearch.Text;
                    replace = dlg.txtReplace.Text;
                }
                return result;
            }
        }
    }
}
