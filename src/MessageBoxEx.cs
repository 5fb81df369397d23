/*
 * Shows a modal dialog holding the given text and closes it when a Windows Forms timer fires after
 * the given number of milliseconds. The timer carries its form in Tag so that the shared static
 * Tick handler knows which dialog to close. Both the form and the timer are disposed when
 * ShowDialog returns.
 */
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
                DialogLayout.AddButtons(box, "MeterView 3", 1, null);
                timer.Interval = milliseconds;
                // timer_Tick is static and receives only the sender, so Tag is how it finds this
                // box.
                timer.Tag = box;
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();
                // ShowDialog blocks here but pumps messages, so the timer still ticks on this
                // thread, and its Close ends this call.
                box.ShowDialog();
            }
        }

        private static void timer_Tick(object sender, EventArgs e)
        {
            ((Form)((Timer)sender).Tag).Close();
        }
    }
}
