using System.Drawing;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// The plain layout the small dialogs share: captioned fields one under another, then OK and
    /// Cancel; the configuration dialog places its captions and fields with the same helpers.
    /// </summary>
    internal static class DialogLayout
    {
        public static T AddField<T>(Form form, string caption, T control, int row) where T : Control
        {
            return NewField(form, control, caption, 12, 12 + row * 30, 138, 180);
        }

        public static Label NewCaption(Control parent, string text, int x, int y)
        {
            Label label = new Label();
            label.Text = text;
            label.Location = new Point(x, y);
            label.AutoSize = true;
            parent.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Places a captioned control: the caption at (x, y), the control labelWidth to its right.
        /// </summary>
        public static T NewField<T>(Control parent, T control, string caption, int x, int y, int labelWidth, int width) where T : Control
        {
            NewCaption(parent, caption, x, y + 3);
            control.Location = new Point(x + labelWidth, y);
            control.Width = width;
            parent.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// Adds OK (which runs onOk) and Cancel below the given number of rows and sizes the form.
        /// onOk sets DialogResult to close the dialog, or leaves it open after refusing a value;
        /// without onOk, OK closes the dialog with DialogResult.OK.
        /// </summary>
        public static void AddButtons(Form form, string title, int rows, System.EventHandler onOk)
        {
            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.Location = new Point(150, 20 + rows * 30);
            if (onOk == null)
            {
                btnOk.DialogResult = DialogResult.OK;
            }
            else
            {
                btnOk.Click += onOk;
            }
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.Location = new Point(255, 20 + rows * 30);
            btnCancel.DialogResult = DialogResult.Cancel;
            form.Controls.Add(btnOk);
            form.Controls.Add(btnCancel);
            form.AcceptButton = btnOk;
            form.CancelButton = btnCancel;
            form.ClientSize = new Size(345, 60 + rows * 30);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.Text = title;
        }

        /// <summary>
        /// Paints the form and each control at once, for a window shown while the UI thread pumps
        /// no messages; under Mono a form's Refresh does not paint its child windows.
        /// </summary>
        public static void RepaintNow(Form form)
        {
            form.Refresh();
            foreach (Control control in form.Controls)
            {
                control.Refresh();
            }
        }
    }
}
