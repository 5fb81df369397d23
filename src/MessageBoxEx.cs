using System;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// A message that closes itself after the given time.
    /// </summary>
    public static class MessageBoxEx
    {
        public static void Show(string text, int milliseconds)
        {
            using (Form box = new Form())
            using (Timer timer = new Timer())
            {
                Label lblText = new Label();
                lblText.Text = text;
                lblText.Location = new System.Drawing.Point(12, 15);
                lblText.AutoSize = true;
                box.Controls.Add(lblText);
                DialogLayout.AddButtons(box, "MeterView 3", 1, (s, e) => box.DialogResult = DialogResult.OK);
                timer.Interval = milliseconds;
                timer.Tick += (s, e) => box.Close();
                timer.Start();
                box.ShowDialog();
            }
        }
    }
}
