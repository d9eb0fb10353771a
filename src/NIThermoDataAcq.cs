/*
 * Reads two thermocouple channels from a USB-9211A device and reports the average temperature of
 * each channel through ThermoReadingCompleted. StartDataAcq finds the device, builds a continuous
 * DAQmx task and begins an asynchronous read. Each completed read goes to AnalogInCallback, which
 * averages the batch, raises the event and starts the next read, so reading goes on until
 * StopDataAcq disposes the task. The callback compares the task it was started with against
 * runningTask, so StopDataAcq must clear that field to end the loop. SetThermoCouple must be
 * called before StartDataAcq, because the type is read only when the channels are created.
 */
using System;
using System.Windows.Forms;
using NationalInstruments.DAQmx;
using System.Windows;

namespace ColorTrack
{
    public class NIThermoDataAcq
    {
        #region Events
       /// <summary>
       /// Raised once for each completed batch, with the channel 0 and channel 1 averages in
       /// degrees Celsius and the local time of the event.
       /// </summary>
       public event EventHandler<ReadingCompletedEventArgs> ThermoReadingCompleted;
        #endregion //Events

        #region Data Members

        private AnalogMultiChannelReader analogInReader;
        private AsyncCallback myAsyncCallback;
        private NationalInstruments.DAQmx.Task myTask;
        /// <summary>
        /// Holds the task whose reads are still wanted; the callback runs only while this still
        /// refers to the task passed as the read's async state.
        /// </summary>
        private NationalInstruments.DAQmx.Task runningTask;
        /// <summary>
        /// Holds the last batch, laid out [channel, sample].
        /// </summary>
        private double[,] data;

        /// <summary>
        /// Read only when StartDataAcq creates the channels, so a change made while a task runs
        /// takes effect at the next start.
        /// </summary>
        public AIThermocoupleType _thermoCoupleType = AIThermocoupleType.J;
        /// <summary>
        /// Set to 2 by StartDataAcq and used by the callback to split the batch into channels.
        /// </summary>
        public int _numChannels;

        /// <summary>
        /// Samples per second for each channel; the constructor overwrites this default.
        /// </summary>
        public double _rate = 10.0;
        #endregion Data Members

       

        #region Constructors

        public NIThermoDataAcq(double rate)
        {
            _rate = rate;
            // The same delegate is reused for every read, so each batch lands in AnalogInCallback.
            myAsyncCallback = new AsyncCallback(AnalogInCallback);
        }
        #endregion Constructors

        #region Public Methods
        public void SetThermoCouple(string thermoCoupleType)
        {
            switch (thermoCoupleType)
            {
                case "B":
                    _thermoCoupleType = AIThermocoupleType.B;
                    break;

                case "E":
                    _thermoCoupleType = AIThermocoupleType.E;
                    break;

                case "J":
                    _thermoCoupleType = AIThermocoupleType.J;
                    break;
                case "K":
                    _thermoCoupleType = AIThermocoupleType.K;
                    break;
                case "N":
                    _thermoCoupleType = AIThermocoupleType.N;
                    break;
                case "R":
                    _thermoCoupleType = AIThermocoupleType.R;
                    break;
                case "S":
                    _thermoCoupleType = AIThermocoupleType.S;
                    break;

                // Any string that is not listed, including null and lowercase letters, selects
                // type T.
                default:
                    _thermoCoupleType = AIThermocoupleType.T;
                    break;

            }
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Returns the DeviceID of the first local device whose ProductType exactly equals
        /// productName, or "" when no device matches or the device query throws (the error is
        /// logged).
        /// </summary>
        string GetDeviceName(string productName)
        {
            try
            {
                for (int i = 0; i < DaqSystem.Local.Devices.Length; i++)
                {
                    Device device = DaqSystem.Local.LoadDevice(DaqSystem.Local.Devices[i]);

                    string pname = device.ProductType;

                    if (pname == productName)
                    {
                        return device.DeviceID;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0075:" + ex.Message);
            }

            return "";
        }
        /// <summary>
        /// Returns the index, in the external AI physical channel list, of the first channel whose
        /// name contains the found device ID, or -1 when the device is missing or the lookup
        /// throws.
        /// </summary>
        int GetDeviceAndChannel(string dev)
        {

            try
            {
                string devName = GetDeviceName(dev);
                string[] deviceNames = DaqSystem.Local.GetPhysicalChannels(PhysicalChannelTypes.AI, PhysicalChannelAccess.External);
                for (int i = 0; i < deviceNames.Length; i++)
                {
                    if (devName != "" && deviceNames[i].Contains(devName))
                    {
                        return i;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0076:" + ex.Message);
            }

            return -1;
        }
        /// <summary>
        /// A second start while a task exists is refused and shown, and the running task goes on;
        /// every other failure is shown to the user and releases the task through StopDataAcq.
        /// </summary>
        public void StartDataAcq()
        {

            try
            {
                if (myTask != null)
                {
                    System.Windows.Forms.MessageBox.Show("Track already started", "NI Thermocouple Exception");
                    return;
                }

                myTask = new NationalInstruments.DAQmx.Task("ThermoDataAcq");

                double maxValue = 500d, minValue = 0.0d;
                // Set before reading starts so the callback can work out how many samples each
                // channel holds.
                _numChannels = 2;

                string[] deviceNames = DaqSystem.Local.GetPhysicalChannels(PhysicalChannelTypes.AI, PhysicalChannelAccess.External);
                if (deviceNames.Length > 0)
                {
                    // The index found here is the device's first channel; the next channel in the
                    // list is used as the second.
                    int ind = GetDeviceAndChannel("USB-9211A");

                    if (ind < 0)
                    {
                        // Thrown before any channel exists and caught below, which shows the
                        // message and releases the task.
                        throw new Exception("Thermocouple not detected (Model: USB-9211A)");
                    }

                    AIChannel myAIChannel0 = myTask.AIChannels.CreateThermocoupleChannel(deviceNames[ind], "", minValue, maxValue, _thermoCoupleType, AITemperatureUnits.DegreesC);
                    // If the device's first channel is the last entry in the list, ind + 1 is out
                    // of range, and the general catch reports it.
                    AIChannel myAIChannel1 = myTask.AIChannels.CreateThermocoupleChannel(deviceNames[ind + 1], "", minValue, maxValue, _thermoCoupleType, AITemperatureUnits.DegreesC);

                    myAIChannel0.AutoZeroMode = AIAutoZeroMode.None;
                    myAIChannel1.AutoZeroMode = AIAutoZeroMode.None;

                    // Continuous sampling at _rate per channel, with a buffer of 1000 samples per
                    // channel.
                    myTask.Timing.ConfigureSampleClock("", _rate, SampleClockActiveEdge.Rising, SampleQuantityMode.ContinuousSamples, 1000);
                    // Verify makes configuration errors appear here as a DaqException, before any
                    // read is queued.
                    myTask.Control(TaskAction.Verify);

                    analogInReader = new AnalogMultiChannelReader(myTask.Stream);
                    // Set before the first BeginRead so the callback's identity check succeeds.
                    runningTask = myTask;
                    analogInReader.SynchronizeCallbacks = true;

                    // Asks for 10 samples per channel; at the default rate of 10 that gives about
                    // one batch, and one event, per second.
                    analogInReader.BeginReadMultiSample(10, myAsyncCallback, myTask);
                }
                else
                {
                    throw new Exception("No thermo devices detected");
                }

            }
            catch (DaqException deQuem)
            {
                // DAQmx errors use the WPF message box and other errors use the Windows Forms one;
                // both paths then release the task so a new start can be tried.
                System.Windows.MessageBox.Show(deQuem.Message, "National Instruments - Thermocouple", MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                StopDataAcq();
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "NI Thermocouple Exception");
                StopDataAcq();
            }
        }

        public void StopDataAcq()
        {
            try
            {
                // Cleared first, so a read that completes after stopping fails the identity check
                // in the callback and does not queue another read.
                runningTask = null;
                if (myTask != null)
                {
                    myTask.Dispose();
                    myTask = null;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0077:" + e.Message);
            }
        }

        private void AnalogInCallback(IAsyncResult ar)
        {
            try
            {
                // A read started on a task that has been stopped or replaced is dropped here
                // without restarting.
                if (runningTask == ar.AsyncState)
                {
                    data = analogInReader.EndReadMultiSample(ar);

                    double[] average = new double[2];
                    // data.Length counts all elements: 2 channels × 10 samples = 20, giving 10
                    // samples per channel.
                    int dataSize = data.Length / _numChannels;
                    for (int i = 0; i < _numChannels; i++)
                    {
                        for (int j = 0; j < dataSize; j++)
                        {

                            average[i] += data[i, j];
                        }

                        // Example: channel readings 20.0, 22.0, …, summed over 10 samples to
                        // 210.0, give 210.0 / (20 / 2) = 21.0.
                        average[i] /= (data.Length / _numChannels);
                    }
                    if (ThermoReadingCompleted != null)
                        ThermoReadingCompleted(this, new ReadingCompletedEventArgs(average[0], average[1], DateTime.Now));

                    // Queues the next batch on the same task, which keeps the loop going until
                    // StopDataAcq clears runningTask.
                    analogInReader.BeginReadMultiSample(10, myAsyncCallback, myTask);
                }
            }
            catch (DaqException exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message);
                StopDataAcq();
            }
        }
        #endregion

    }
}
