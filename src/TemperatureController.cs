/*
 * Reads drum and exhaust temperatures from one of two acquisition devices chosen in user settings,
 * and republishes them in the user's display units. Start creates the reader for the current
 * device on first use and starts it. Each reading then passes through a per-device handler into
 * RaiseReading, which converts it, captions it and posts it to the synchronization context
 * captured at construction. Events from the thermocouple form change the units or the device,
 * restart acquisition when needed and write the three settings back.
 */
using System;
using System.Threading;
using ColorTrack.Properties;

namespace ColorTrack
{
    /// <summary>
    /// Runs the chosen drum and exhaust thermometer, the NI USB-9211A or the EXTECH EasyView15 on
    /// a serial port, and raises each reading in the display units on the thread that created it.
    /// </summary>
    public class TemperatureController
    {
        #region Events
        /// <summary>
        /// Raised once per reading, with ReadingAvg1 holding the drum temperature and ReadingAvg2
        /// the exhaust temperature, both already in display units, and with Label1 and Label2 set.
        /// </summary>
        public event EventHandler<ReadingCompletedEventArgs> TemperatureReadingCompleted;
        #endregion Events

        #region Data Members
        /// <summary>
        /// The display units. MainWindow reads them for the ambient temperature as well.
        /// </summary>
        public ThermocoupleForm.ThermoUnits _thermoUnits;

        private string _deviceName;
        private string _comPort;
        private NIThermoDataAcq _niThermoDataAcq;
        private SerialDataAcq _serialDataAcq;
        private SynchronizationContext _synchronizationContext;
        #endregion Data Members

        #region Constructors
        public TemperatureController()
        {
            _deviceName = Settings.Default.ThermoDevice;
            _thermoUnits = (ThermocoupleForm.ThermoUnits)Settings.Default.ThermoUnits;
            _comPort = Settings.Default.ComPort;
            // When the controller is built on the UI thread, readings are posted there so handlers
            // can touch controls; if Current is null, readings are raised on the acquiring thread.
            _synchronizationContext = SynchronizationContext.Current;
        }
        #endregion Constructors

        #region Public Methods
        public string GetDeviceName()
        {
            return _deviceName;
        }

        public ThermocoupleForm.ThermoUnits GetTypeOfUnits()
        {
            return _thermoUnits;
        }

        public string GetComPort()
        {
            return _comPort;
        }

        /// <summary>
        /// Failures are logged rather than thrown, so callers inside event handlers carry on with
        /// the in-memory values.
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                Settings.Default.ThermoDevice = _deviceName;
                Settings.Default.ThermoUnits = (int)_thermoUnits;
                Settings.Default.ComPort = _comPort;
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0108:" + ex.Message);
            }
        }

        /// <summary>
        /// Each reader is created once, with its handler, and started again on every call.
        /// </summary>
        public void Start()
        {
            try
            {
                // Only an exact match with EasyView15 selects the serial meter; any other device
                // name falls through to the NI reader.
                if (_deviceName == ThermocoupleForm.EasyView15)
                {
                    if (_serialDataAcq == null)
                    {
                        _serialDataAcq = new SerialDataAcq(_comPort);
                        _serialDataAcq.TimerTicked += serialDataAcq_TimerTicked;
                    }
                    _serialDataAcq.Start();
                }
                else
                {
                    if (_niThermoDataAcq == null)
                    {
                        _niThermoDataAcq = new NIThermoDataAcq(10);
                        _niThermoDataAcq.ThermoReadingCompleted += niThermoDataAcq_ThermoReadingCompleted;
                    }
                    // The thermocouple type is read from settings on every start, so a changed
                    // type takes effect at the next restart.
                    _niThermoDataAcq.SetThermoCouple(Settings.Default.ThermocoupleType);
                    _niThermoDataAcq.StartDataAcq();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0109:" + ex.Message);
            }
        }

        public void Stop()
        {
            try
            {
                // Both readers are stopped if they exist, not just the current device's, so after
                // a switch the previous device is stopped too.
                if (_niThermoDataAcq != null)
                    _niThermoDataAcq.StopDataAcq();
                if (_serialDataAcq != null)
                    _serialDataAcq.Stop();
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0110:" + ex.Message);
            }
        }

        /// <summary>
        /// Follows the Thermocouple Settings form: its units and its device or COM port.
        /// </summary>
        public void UpdateThermoForm(ThermocoupleForm form)
        {
            // Handlers are added, not replaced, so calling this twice for one form would run each
            // change twice.
            form.OnChangeUnits += thermoForm_OnChangeUnits;
            form.OnChangeDevices += thermoForm_OnChangeDevices;
        }
        #endregion Public Methods

        #region Private Methods
        private void thermoForm_OnChangeUnits(object sender, SenderEventArgs e)
        {
            // Nothing is restarted: RaiseReading reads _thermoUnits for each reading, so the next
            // one already uses the new units.
            _thermoUnits = (ThermocoupleForm.ThermoUnits)e.units;
            SaveSettings();
        }

        /// <summary>
        /// e.msg is the device; for the EasyView15, e.msg2 is its COM port. A change of either
        /// stops the running device and starts the new choice.
        /// </summary>
        private void thermoForm_OnChangeDevices(object sender, SenderEventArgs e)
        {
            try
            {
                // A device other than EasyView15 keeps the current port, so switching to the NI
                // device leaves the stored COM port as it is. Example: with EasyView15 running on
                // COM1, the event EasyView15/COM3 is a port change, so acquisition stops, the
                // serial reader is moved to COM3 and then restarted.
                string comPort = (e.msg == ThermocoupleForm.EasyView15) ? e.msg2 : _comPort;
                if (e.msg != _deviceName || comPort != _comPort)
                {
                    Stop();
                    _deviceName = e.msg;
                    // The port changes only after Stop, so the serial reader is not running while
                    // it moves.
                    if (comPort != _comPort)
                    {
                        _comPort = comPort;
                        if (_serialDataAcq != null)
                            _serialDataAcq.UpdateComPort(_comPort);
                    }
                    Start();
                }
                SaveSettings();
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0111:" + ex.Message);
            }
        }

        /// <summary>
        /// NIThermoDataAcq configures both channels in degrees Celsius.
        /// </summary>
        private void niThermoDataAcq_ThermoReadingCompleted(object sender, ReadingCompletedEventArgs e)
        {
            RaiseReading(e.ReadingAvg1, Utilities.TempUnits.Celsius, e.ReadingAvg2, Utilities.TempUnits.Celsius, e.ReadingTime);
        }

        /// <summary>
        /// The meter sends each channel with its own unit, and this runs on the serial port's thread.
        /// </summary>
        private void serialDataAcq_TimerTicked(object sender, ReadingCompletedEventArgs e)
        {
            // Units arrive as ints and go through ToTempUnits, so a value that is neither Celsius
            // nor Kelvin is treated as Fahrenheit.
            RaiseReading(e.ReadingAvg1, ToTempUnits((ThermocoupleForm.ThermoUnits)e.Units1),
                e.ReadingAvg2, ToTempUnits((ThermocoupleForm.ThermoUnits)e.Units2), e.ReadingTime);
        }

        /// <summary>
        /// The one place where readings are converted into the display units and captioned.
        /// </summary>
        private void RaiseReading(double drumTemp, Utilities.TempUnits drumUnits, double exhaustTemp, Utilities.TempUnits exhaustUnits, DateTime readingTime)
        {
            Utilities.TempUnits displayUnits = ToTempUnits(_thermoUnits);
            // Example: with Kelvin display units, displayUnits is TempUnits.Kelvins and the
            // captions become Drum Temp K and Exhaust Temp K. Any value other than Celsius or
            // Fahrenheit is captioned K.
            string unitsText = (_thermoUnits == ThermocoupleForm.ThermoUnits.Celsius) ? "°C"
                : (_thermoUnits == ThermocoupleForm.ThermoUnits.Fahrenheit) ? "°F" : "K";

            // Each channel is converted from its own source units, so the two inputs may differ
            // while the output shares one unit.
            ReadingCompletedEventArgs reading = new ReadingCompletedEventArgs(
                Utilities.TempConverter(drumTemp, drumUnits, displayUnits),
                Utilities.TempConverter(exhaustTemp, exhaustUnits, displayUnits),
                readingTime);
            reading.Label1 = "Drum Temp " + unitsText;
            reading.Label2 = "Exhaust Temp " + unitsText;

            // Post queues the call and returns at once, so the acquisition thread does not wait
            // for the handlers.
            if (_synchronizationContext != null)
                _synchronizationContext.Post(state => OnTemperatureReadingCompleted(reading), null);
            else
                OnTemperatureReadingCompleted(reading);
        }

        private void OnTemperatureReadingCompleted(ReadingCompletedEventArgs reading)
        {
            try
            {
                // Handler exceptions are logged here, so they do not escape into the posted
                // callback or the reader's thread.
                if (TemperatureReadingCompleted != null)
                    TemperatureReadingCompleted(this, reading);
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0112:" + ex.Message);
            }
        }

        private static Utilities.TempUnits ToTempUnits(ThermocoupleForm.ThermoUnits thermoUnits)
        {
            switch (thermoUnits)
            {
                case ThermocoupleForm.ThermoUnits.Celsius:
                    return Utilities.TempUnits.Celsius;
                case ThermocoupleForm.ThermoUnits.Kelvin:
                    return Utilities.TempUnits.Kelvins;
                default:
                    return Utilities.TempUnits.Fahrenheit;
            }
        }
        #endregion Private Methods
    }
}
