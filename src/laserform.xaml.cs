/*
 * Shows a WPF dialog for editing stored actual and desired dark and light readings, a start/stop
 * trigger value and its above-or-below direction, all kept in Properties.Settings.Default. The
 * constructor loads each control from the saved settings. Save checks every field and writes
 * nothing unless all pass. It then persists the settings, calls
 * LaserReadingAdjustments.SetLaserToBaselineAdjustments and closes with DialogResult true. Cancel
 * closes with false and writes nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ColorTrack
{
    /// <summary>
    /// Interaction logic for laserform.xaml
    /// </summary>
    public partial class LaserForm : Window
    {
        /// <summary>
        /// Fills each box from the saved settings, so the dialog opens on the last saved values. A
        /// saved StartStopAbove of false selects the Below radio button.
        /// </summary>
        public LaserForm()
        {
            InitializeComponent();
            txtActualDarkReading.Text = Properties.Settings.Default.ActualDarkReading.ToString();
            txtActualLightReading.Text = Properties.Settings.Default.ActualLightReading.ToString();
            txtDesiredDarkReading.Text = Properties.Settings.Default.DesiredDarkReading.ToString();
            txtDesiredLightReading.Text = Properties.Settings.Default.DesiredLightReading.ToString();
            TextBoxStartStopTrigger.Text = Properties.Settings.Default.StartStopTrigger.ToString();
            Boolean boolAbove = Properties.Settings.Default.StartStopAbove;
            if (boolAbove)
            {
                RadioButtonTriggerAbove.IsChecked = true;
            }
            else
            {
                RadioButtonTriggerBelow.IsChecked = true;
            }
        }

        /// <summary>
        /// Every failed check shows a message and returns before any setting is assigned, so a
        /// rejected save leaves the stored values unchanged.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only text counts as empty here, and one shared message covers all five
            // fields.
            if (txtActualDarkReading.Text.Trim() == "" || txtActualLightReading.Text.Trim() == "" || txtDesiredDarkReading.Text.Trim() == "" ||
                txtDesiredLightReading.Text.Trim() == "" || TextBoxStartStopTrigger.Text.Trim() == "")
            {
                MessageBox.Show("Please fill out all the fields", "Data Entry Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            double dblActualDark;
            double dblActualLight;
            double dblDesiredDark;
            double dblDesiredLight;
            double dblStartStopTrigger;

            // Fields are parsed in on-screen order, and only the first one that fails is reported.
            // Double.TryParse uses the current culture's number format.
            if (!Double.TryParse(txtActualDarkReading.Text, out dblActualDark))
            {
                MessageBox.Show("Please enter a valid number into the Actual Dark Reading Field", "Data Entry Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!Double.TryParse(txtActualLightReading.Text, out dblActualLight))
            {
                MessageBox.Show("Please enter a valid number into the Actual Light Reading Field", "Data Entry Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!Double.TryParse(txtDesiredDarkReading.Text, out dblDesiredDark))
            {
                MessageBox.Show("Please enter a valid number into the Desired Dark Reading Field", "Data Entry Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!Double.TryParse(txtDesiredLightReading.Text, out dblDesiredLight))
            {
                MessageBox.Show("Please enter a valid number into the Desired Light Reading Field", "Data Entry Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!Double.TryParse(TextBoxStartStopTrigger.Text, out dblStartStopTrigger))
            {
                MessageBox.Show("Please enter a valid number into the Start/Stop Trigger Field", "Data Entry Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // These assignments run only after all five values have parsed.
            Properties.Settings.Default.ActualDarkReading = dblActualDark;
            Properties.Settings.Default.ActualLightReading = dblActualLight;
            Properties.Settings.Default.DesiredDarkReading = dblDesiredDark;
            Properties.Settings.Default.DesiredLightReading = dblDesiredLight;
            Properties.Settings.Default.StartStopTrigger = dblStartStopTrigger;

            // IsChecked is a nullable bool, so comparing it to true stores false for both an
            // unchecked and an indeterminate Above button.
            if (RadioButtonTriggerAbove.IsChecked == true)
            {
                Properties.Settings.Default.StartStopAbove = true;
            }
            else
            {
                Properties.Settings.Default.StartStopAbove = false;
            }
            // Save persists the values before the adjustment call runs, so that call comes after
            // Settings.Default holds the new numbers.
            Properties.Settings.Default.Save();
            LaserReadingAdjustments.SetLaserToBaselineAdjustments();
            // A true DialogResult tells a ShowDialog caller that the new settings were saved.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A false result tells the caller that nothing was saved.
            this.DialogResult = false;
            this.Close();
        }

        private void txtActualDarkReading_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
