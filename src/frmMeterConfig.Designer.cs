namespace MeterView
{
    partial class frmMeterConfig
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void cbDecimal_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int DecimalPoint;

            DecimalPoint = 3 - cbDecimal.SelectedIndex;

            if (MVHelper.IsNumeric((txtAnalogOutDisplay1.Text), false))
            {
                txtAnalogOutDisplay1.Text = MVHelper.MoveDecimalPoint(txtAnalogOutDisplay1.Text, DecimalPoint);
            }
            if (MVHelper.IsNumeric((txtAnalogOutDisplay2.Text), false))
            {
                txtAnalogOutDisplay2.Text = MVHelper.MoveDecimalPoint(txtAnalogOutDisplay2.Text, DecimalPoint);
            }
            if (MVHelper.IsNumeric((txtRA1SetPoint.Text), false))
            {
                txtRA1SetPoint.Text = MVHelper.MoveDecimalPoint(txtRA1SetPoint.Text, DecimalPoint);
            }
            if (MVHelper.IsNumeric((txtRA1Reset.Text), false))
            {
                txtRA1Reset.Text = MVHelper.MoveDecimalPoint(txtRA1Reset.Text, DecimalPoint);
            }
            if (MVHelper.IsNumeric((txtRA2SetPoint.Text), false))
            {
                txtRA2SetPoint.Text = MVHelper.MoveDecimalPoint(txtRA2SetPoint.Text, DecimalPoint);
            }
            if (MVHelper.IsNumeric((txtRA2Reset.Text), false))
            {
                txtRA2Reset.Text = MVHelper.MoveDecimalPoint(txtRA2Reset.Text, DecimalPoint);
            }

            if (cbInputType.SelectedIndex == 0) // Current loop
            {
                if (MVHelper.IsNumeric((txtScalingCurrentDisplay1.Text), false))
                {
                    txtScalingCurrentDisplay1.Text = MVHelper.MoveDecimalPoint(txtScalingCurrentDisplay1.Text, DecimalPoint);
                }
                if (MVHelper.IsNumeric((txtScalingCurrentDisplay2.Text), false))
                {
                    txtScalingCurrentDisplay2.Text = MVHelper.MoveDecimalPoint(txtScalingCurrentDisplay2.Text, DecimalPoint);
                }
                if (MVHelper.IsNumeric((txtCutoff.Text), false))
                {
                    txtCutoff.Text = MVHelper.MoveDecimalPoint(txtCutoff.Text, DecimalPoint);
                }
            }
            else if (cbInputType.SelectedIndex == 1) // Voltage mode
            {
                if (MVHelper.IsNumeric((txtScalingVoltageDisplay1.Text), false))
                {
                    txtScalingVoltageDisplay1.Text = MVHelper.MoveDecimalPoint(txtScalingVoltageDisplay1.Text, DecimalPoint);
                }
                if (MVHelper.IsNumeric((txtScalingVoltageDisplay2.Text), false))
                {
                    txtScalingVoltageDisplay2.Text = MVHelper.MoveDecimalPoint(txtScalingVoltageDisplay2.Text, DecimalPoint);
                }
                if (MVHelper.IsNumeric((txtCutoff.Text), false))
                {
                    txtCutoff.Text = MVHelper.MoveDecimalPoint(txtCutoff.Text, DecimalPoint);
                }
            }
        }

        public bool getFailSafe1()
        {
            return cbFailSafe1.Checked;
        }

        public bool getFailSafe2()
        {
            return cbFailSafe2.Checked;
        }
    }
}
