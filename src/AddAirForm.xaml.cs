/*
 * Collects an air entry from the user: a number typed into the first box, plus a minute and a
 * second that start out filled with the caller's current time. On OK the handler parses all three
 * values and checks the time range. It then reports the entry through OnAddAir and closes. Cancel
 * closes without raising the event. The caller's time is kept so OK can tell whether the user left
 * it unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ColorTrack
{
    public partial class AddAirForm : Window
    {

        /// <summary>
        /// Raised once for each successful OK. It is invoked directly, so it should be subscribed
        /// before the user can press OK.
        /// </summary>
        public event EventHandler<SenderEventArgs> OnAddAir;
        int _AirNumber;

        /// <summary>
        /// The time passed to the constructor, kept as doubles so OK can compare it exactly with
        /// the parsed box values.
        /// </summary>
        double _currentMin;
        double _currentSec;


        #region Construct/Close methods
        //---------------------------------------------------------
        //  Constructor
        //---------------------------------------------------------
        public AddAirForm(double min, double sec)
        {
            InitializeComponent();
            _currentMin = min;
            _currentSec = sec;
            // The prefill uses ToString, so a caller value of 3 shows as "3" and 2.5 shows as
            // "2.5", formatted for the current culture.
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

            // TryParse never throws. On failure it returns false and sets the out value to 0, so
            // these three flags alone decide which branch below runs.
            bool b1 = Double.TryParse(s1, out Num1);
            bool b2 = Double.TryParse(s2, out Num2);
            bool b3 = Double.TryParse(s3, out Num3);

            if (b1)
            {
                if (b2)
                {
                    if (b3)
                    {
                        // Both time values are truncated toward zero before validation, so 4.9
                        // minutes becomes 4.
                        bool result = ValidateTime((int)Num2, (int)Num3);
                        if (result)
                        {
                            // This comparison uses the untruncated doubles: typing 4 when the
                            // current minute is 4 marks the target as unchanged, while 4.5 does
                            // not.
                            if (Num2 == _currentMin && Num3 == _currentSec)
                            {
                                targetsAreTheSame = true;
                            }
                            // The number gets the same truncation, so "12.7" is sent as 12.
                            _AirNumber = (int)Num1;
                            OnAddAir(this, new SenderEventArgs(_AirNumber, (int)Num2, (int)Num3, targetsAreTheSame));
                            this.Close();
                        }
                        else
                        {
                            MessageBox.Show("Input not valid.  Make sure the values are less than the current time.", "Error");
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
        /// Accepts any value up to and including 60 for either field and has no lower bound, so
        /// both 60 and -5 pass.
        /// </summary>
        private bool ValidateTime(int min, int sec)
        {
            if (min > 60 || sec > 60)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Puts keyboard focus in the first box as soon as it loads, so the user can type the
        /// number straight away.
        /// </summary>
        private void textBox1_Loaded(object sender, RoutedEventArgs e)
        {
            textBox1.Focus();
        }
        #endregion


    }
}
