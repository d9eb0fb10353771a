/*
 * Lets the user choose temperature units and a thermocouple device, plus a COM port that is used
 * only by the serial device. The constructors load the controls from fields. On OK the choices are
 * read back in a fixed order (units, then port, then device) and sent to the caller through two
 * events before the form closes. The COM port list is enabled only while the serial device's radio
 * button is checked, and the stored port is selected once the list has loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using NationalInstruments.DAQmx;
using System.IO.Ports;

namespace ColorTrack
{
    public partial class ThermocoupleForm : Window
    {
        public enum ThermoUnits{
            Fahrenheit,
            Celsius,
            Kelvin
        }

        /// <summary>
        /// OnChangeUnits is checked for a subscriber before it is raised, but OnChangeDevices is
        /// invoked directly. Both should be subscribed before OK is clicked.
        /// </summary>
        public event EventHandler<SenderEventArgs> OnChangeUnits;
        public event EventHandler<SenderEventArgs> OnChangeDevices;

        /// <summary>
        /// Public state written while OK is handled, left in place for callers to read after the
        /// form closes.
        /// </summary>
        public bool _useFahrenheitUnits = true;
        public string _ThermocoupleName = "";
        /// <summary>
        /// Defaults to the USB device, so the parameterless constructor shows that device selected.
        /// </summary>
        private string _DeviceName = NI9211A;
        private string _ComPort = "";

        /// <summary>
        /// Never set by the parameterless constructor, so there it holds the first enum member,
        /// Fahrenheit.
        /// </summary>
        ThermoUnits _ThermoUnits;

        public const string NI9211A = "USB-9211A";
        public const string EasyView15 = "EXTECH EasyView15";



        public ThermocoupleForm()
        {
            InitializeComponent();
            InitializeControlsToPreviousSettings();
            // The order here is the reverse of the other constructor. The final state is the same
            // either way, because filling the list and setting the radio buttons do not depend on
            // each other.
            InitializeControls();  // Initialize COM Port Drop Down List
        }
        /// <summary>
        /// The fields are assigned before InitializeComponent, so both setup calls see the caller's
        /// units, device and port.
        /// </summary>
        public ThermocoupleForm( string DeviceName, ThermoUnits t, string ComPort)
        {
            _ThermoUnits = t;
            _DeviceName = DeviceName;
            _ComPort = ComPort;
            InitializeComponent();
            InitializeControls();
            InitializeControlsToPreviousSettings();
        }

        private void InitializeControls()
        {
            // Fill the drop down list of COM Ports
            for (int i = 1; i <= 256; i++)
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem();
                comboBoxItem.Content = "COM" + i.ToString();
                comboBoxItem.Name = "COM" + i.ToString();
                comboBox1.Items.Add(comboBoxItem);
            }
            comboBox1.MaxDropDownHeight = 100;
            comboBox1.SelectedIndex = 0;
        }

        public void InitializeControlsToPreviousSettings()
        {
            // Only Fahrenheit maps to the Fahrenheit button. Celsius and Kelvin both check the
            // Celsius button.
            if (_ThermoUnits == ThermoUnits.Fahrenheit)
            {
                radioButtonFahrenheit.IsChecked = true;
                radioButtonCelcius.IsChecked = false;
            }
            else
            {
                radioButtonFahrenheit.IsChecked = false;
                radioButtonCelcius.IsChecked = true;
            }
            // Any device name other than the USB constant, including an empty string, selects the
            // serial device.
            if (_DeviceName == ThermocoupleForm.NI9211A)
            {
                radioButton_NI9211.IsChecked = true;
                radioButton_EasyView15.IsChecked = false;
            }
            else
            {
                radioButton_NI9211.IsChecked = false;
                radioButton_EasyView15.IsChecked = true;
            }
        }

        /// <summary>
        /// Units are reported first. The port is then read from the list so it can travel with the
        /// device choice.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            GetUnits();
            string temp = GetComPort();
            GetDevices(temp);
            this.Close();

        }
        /// <summary>
        /// The setters only update fields. Call InitializeControlsToPreviousSettings afterwards so
        /// the radio buttons reflect the new values.
        /// </summary>
        public void SetUnits(ThermoUnits t)
        {
            _ThermoUnits = t;
        }

        public void SetDeviceName(string DeviceName)
        {
            _DeviceName = DeviceName;
        }

        /// <summary>
        /// The port is sent in the event only for the serial device. The USB device is reported by
        /// name alone.
        /// </summary>
        private void GetDevices(string ComPort)
        {
            if (radioButton_NI9211.IsChecked == true)
            {
                _ThermocoupleName = NI9211A;
            }
            else
            {
                _ThermocoupleName = EasyView15;
            }
            // Notify caller over which device to use.
            if (_ThermocoupleName == NI9211A)
            {
                OnChangeDevices(this, new SenderEventArgs(NI9211A));
            }
            else
            {
                OnChangeDevices(this, new SenderEventArgs(EasyView15, ComPort));
            }
        }
 
        private void GetUnits()
        {
            try
            {
                if (radioButtonFahrenheit.IsChecked == true)
                {
                    _useFahrenheitUnits = true;
                }
                else
                {
                    _useFahrenheitUnits = false;
                }
                 // Throwing here sends a missing subscriber to the catch, which shows the message
                 // instead of failing. The OK handler still goes on to the device step.
                 if (OnChangeUnits == null)
                    throw new Exception("OnChangeUnits: Event Handler not set");
                if (_useFahrenheitUnits)
                    OnChangeUnits(this, new SenderEventArgs(ThermoUnits.Fahrenheit));
                else
                    OnChangeUnits(this, new SenderEventArgs(ThermoUnits.Celsius));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

        }

        private string GetComPort()
        {
            // The cast expects SelectedValue to be the selected ComboBoxItem, whose Content is the
            // "COMn" string.
            ComboBoxItem it = (ComboBoxItem)comboBox1.SelectedValue;
            _ComPort = (string)it.Content;
            return _ComPort;
        }


        private void button2_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void comboBox1_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets the enabled state first, then selects the item matching the saved port. If
            // nothing matches, the index-0 selection made in InitializeControls stays.
            CheckComboxStatus();

            for (int i = 0; i < comboBox1.Items.Count; i++)
            {
                ComboBoxItem it = (ComboBoxItem)comboBox1.Items[i];
                if ((string)it.Content == _ComPort)
                {
                    it.IsSelected = true;
                }

            }
        }

        private void CheckComboxStatus()
        {
            // The null test guards against calls that arrive before the combo box field is set.
            if (comboBox1 != null)
            {
                if (radioButton_EasyView15.IsChecked == false)
                {
                    comboBox1.IsEnabled = false;
                }
                else
                    comboBox1.IsEnabled = true;
            }
        }
        private void radioButton_EasyView15_Checked(object sender, RoutedEventArgs e)
        {
            CheckComboxStatus();
        }

        private void radioButton_NI9211_Checked(object sender, RoutedEventArgs e)
        {
            CheckComboxStatus();
        }

    }
}
