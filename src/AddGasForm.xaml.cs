/*
 * Collects a gas entry: a number in the first box, plus a minute and second prefilled from the
 * time the caller passes in. OK parses the three boxes, range-checks the time, and hands
 * everything to the caller through OnAddGas before closing. Cancel just closes the window. The
 * caller's time is stored so the handler can flag entries whose time was left as given.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ColorTrack
{
    public partial class AddGasForm : Window
    {

        /// <summary>
        /// Invoked directly on a valid OK, at most once per form, so a subscriber should be
        /// attached before the form is shown.
        /// </summary>
        public event EventHandler<SenderEventArgs> OnAddGas;
        int _gasNumber;

        /// <summary>
        /// The constructor's minute and second, held as doubles for an exact equality test against
        /// what the user leaves in the boxes.
        /// </summary>
        double _currentMin;
        double _currentSec;

        #region Construct/Close methods
        //---------------------------------------------------------
        //  Constructor
        //---------------------------------------------------------
        public AddGasForm(double min, double sec)
        {
            InitializeComponent();
            _currentMin = min;
            _currentSec = sec;
            // Shows the caller's values as their culture-formatted strings, so a value such as 7
            // appears as "7".
            textBoxMinute.Text = _currentMin.ToString();
            textBoxSecond.Text = _currentSec.ToString();
        }
        #endregion

        #region event Handlers
        //---------------------------------------------------------
        //  CancelButtonClick - Close the form
        //---------------------------------------------------------
        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
        //---------------------------------------------------------
        //  OKButtonClick
        //---------------------------------------------------------
        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            double Num1;
            double Num2;
            double Num3;

            string s1 = textBox1.Text.Trim();
            string s2 = textBoxMinute.Text.Trim();
            string s3 = textBoxSecond.Text.Trim();

            bool targetsAreTheSame = false;

            // Each failed parse gives false and leaves 0 in its out variable. Any false flag ends
            // in the "Invalid number" message, and no event is raised.
            bool b1 = Double.TryParse(s1, out Num1);
            bool b2 = Double.TryParse(s2, out Num2);
            bool b3 = Double.TryParse(s3, out Num3);

            if (b1)
            {
                if (b2)
                {
                    if (b3)
                    {
                        // The casts truncate, so "59.8" seconds is validated and sent as 59.
                        bool result = ValidateTime((int)Num2, (int)Num3);
                        if (result)
                        {
                            // Compares the parsed doubles before truncation, so only exact matches
                            // with the stored time set the flag.
                            if (Num2 == _currentMin && Num3 == _currentSec)
                            {
                                targetsAreTheSame = true;
                            }
                            // The gas number is truncated the same way, so "3.9" becomes 3.
                            _gasNumber = (int)Num1;
                            OnAddGas(this, new SenderEventArgs(_gasNumber, (int)Num2, (int)Num3,targetsAreTheSame));
                            this.Close();
                        }
                        else
                        {
                            MessageBox.Show("Input not valid.  Make sure the values are less than the current time.","Error");
                        }
                    }
                    else
                        MessageBox.Show("Invalid number", "Error");
                }
                else
                    MessageBox.Show("Invalid number", "Error");
               
            }
            else
                MessageBox.Show("Invalid number", "Error");

        }
        /// <summary>
        /// Rejects only values above 60. Zero, 60 and negative numbers all pass.
        /// </summary>
        private bool ValidateTime(int min, int sec){
            if (min > 60 || sec > 60)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Focuses the first box once it has loaded, so typing goes there first.
        /// </summary>
        private void textBox1_Loaded(object sender, RoutedEventArgs e)
        {
            textBox1.Focus();
        }
        #endregion


   }
}
