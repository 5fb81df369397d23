namespace MeterView
{
    /// <summary>
    /// The communication-error notice that Consume shows, modeless, after three "Err" replies
    /// from a meter. There is one at a time; a new one replaces it once the user has closed it.
    /// </summary>
    public class frmErrDialog : frmAlert
    {
        private static frmErrDialog instance;

        public static frmErrDialog GetInstance(frmSingle parent)
        {
            if (instance == null || instance.IsDisposed)
            {
                instance = new frmErrDialog(parent);
            }
            return instance;
        }

        private frmErrDialog(frmSingle parent) : base(parent)
        {
            this.Text = "Communication Error";
        }
    }
}
