/*
 * Samples three 0–10 V voltage inputs on a USB-6008, namely a laser signal, ambient temperature
 * and humidity, and reports their batch averages through three events. StartDataAcq finds the
 * three physical channels by name, builds a continuous 1000 Hz task and starts an asynchronous
 * read that readData handles. Each batch is averaged for each channel, the temperature and
 * humidity averages are scaled by 10 and cut to integers, and then the next read is queued.
 * StopDataAcq ends the cycle by clearing tRunningTask, which readData checks before it does
 * anything.
 */
using System;
using System.Windows.Forms;
using NationalInstruments.DAQmx;
using System.Windows;

namespace ColorTrack
{
    #region Voltage Data Acq
    public class NIVoltageDataAcq
    {
        /// <summary>
        /// Channel names on the device, matched as "deviceID/ai0" and so on inside the physical
        /// channel names.
        /// </summary>
        const string ChannelLaser = "ai0";  
        const string ChannelAmbientTemp = "ai1";  
        const string ChannelHumidity = "ai5";  

        #region Events
        /// <summary>
        /// Carries the laser voltage average in volts.
        /// </summary>
        public event EventHandler<ReadingCompletedEventArgs> VoltageReadingCompleted;
        /// <summary>
        /// Carries the ambient temperature average × 10, cut to an int.
        /// </summary>
        public event EventHandler<SenderEventArgs> VoltageTempReadingCompleted;
        /// <summary>
        /// Carries the humidity average × 10, cut to an int.
        /// </summary>
        public event EventHandler<SenderEventArgs> VoltageHumidityReadingCompleted;

        #endregion Events
        #region Voltage Data Acq Methods
        private NationalInstruments.DAQmx.Task tTask;
        /// <summary>
        /// The task that readData still accepts results from; cleared by StopDataAcq.
        /// </summary>
        private NationalInstruments.DAQmx.Task tRunningTask;
        private AnalogSingleChannelReader ascrChannel0;
        private AnalogMultiChannelReader analogInReader;

        public NIVoltageDataAcq()
        {

        }

        public void GetPhysicalChannelsNames()
        {
            var physicalChannels = DaqSystem.Local.GetPhysicalChannels(PhysicalChannelTypes.AI, PhysicalChannelAccess.External);
        }

        /// <summary>
        /// Returns the DeviceID of the first local device whose ProductType exactly equals
        /// productName, or "" when none matches or the query throws (logged).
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
                Utilities.WriteToLog("0078:" + ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Returns the index of the first external AI channel whose name contains "device/channel",
        /// for example a device ID followed by "/ai5", or -1 when not found.
        /// </summary>
        int GetDeviceAndChannel(string dev, string channelName)
        {
            try
            {
                string devName = GetDeviceName(dev);
                string[] deviceNames = DaqSystem.Local.GetPhysicalChannels(PhysicalChannelTypes.AI, PhysicalChannelAccess.External);
                for (int i = 0; i < deviceNames.Length; i++)
                {
                    if (devName != "" && deviceNames[i].Contains(devName + "/" + channelName))
                    {
                        return i;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0079:" + ex.Message);
            }
            return -1;
        }
        /// <summary>
        /// Indices into the physical channel list found at start; the task's channel order (laser,
        /// temperature, humidity) follows them.
        /// </summary>
        private int _devLaser;
        private int _devTemp;
        private int _devHumidity;

        public void StartDataAcq()
        {
            try
            {
                // A second start while a task exists is refused and the running task goes on; other
                // failures release the task before the message is shown.
                if (tTask != null)
                {
                    System.Windows.Forms.MessageBox.Show("Track already started");
                    return;
                }
                tTask = new NationalInstruments.DAQmx.Task("VoltageDataAcq");
                string[] deviceNames = DaqSystem.Local.GetPhysicalChannels(PhysicalChannelTypes.AI, PhysicalChannelAccess.External);
                if (deviceNames.Length > 0)
                {
                    // All three inputs must be on the same USB-6008 model; each lookup scans the
                    // full device and channel lists again.
                    _devLaser = GetDeviceAndChannel("USB-6008", ChannelLaser);
                    _devTemp = GetDeviceAndChannel("USB-6008", ChannelAmbientTemp);
                    _devHumidity = GetDeviceAndChannel("USB-6008", ChannelHumidity);

                    if (_devLaser < 0)
                    {
                        throw new Exception("Laser not detected (Model: USB-6008)");
                    }
                    if (_devTemp < 0 || _devHumidity < 0)
                    {
                        throw new Exception("Ambient Temp/Humidity not detected (Model: USB-6008)");
                    }
                    // Referenced single-ended inputs with a 0–10 V range.
                    tTask.AIChannels.CreateVoltageChannel(deviceNames[_devLaser], "", AITerminalConfiguration.Rse, 0.0, 10.0, AIVoltageUnits.Volts);
                    tTask.AIChannels.CreateVoltageChannel(deviceNames[_devTemp], "", AITerminalConfiguration.Rse, 0.0, 10.0, AIVoltageUnits.Volts);
                    tTask.AIChannels.CreateVoltageChannel(deviceNames[_devHumidity], "", AITerminalConfiguration.Rse, 0.0, 10.0, AIVoltageUnits.Volts);
                    // 1000 samples per second for each channel, continuous, with a 1000-sample
                    // buffer per channel.
                    tTask.Timing.ConfigureSampleClock(String.Empty, 1000.00, SampleClockActiveEdge.Rising, SampleQuantityMode.ContinuousSamples, 1000);

                    // Set before Verify; if Verify throws, the catch runs StopDataAcq, which
                    // clears it again.
                    tRunningTask = tTask;
                    tTask.Control(TaskAction.Verify);
                    int numChannelsToRead = tTask.Stream.ChannelsToRead;

                    analogInReader = new AnalogMultiChannelReader(tTask.Stream);
                    analogInReader.SynchronizeCallbacks = true;
                    // Requests numSamples (1000) per channel, so at 1000 Hz each batch covers
                    // about one second.
                    analogInReader.BeginReadMultiSample(numSamples, readData, tTask);
                }
                else
                {
                    throw new Exception("No Laser/Ambient Temp/Humidity devices detected");
                }
            }
            catch (DaqException deQuem)
            {
                // The task is released before the modal message is shown, so the hardware is freed
                // while the user reads it.
                StopDataAcq();
                System.Windows.Forms.MessageBox.Show(deQuem.Message, "Message", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                StopDataAcq();
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }

        public void StopDataAcq()
        {
            tRunningTask = null;
            if (tTask != null)
            {
                tTask.Dispose();
                tTask = null;
            }
        }

        /// <summary>
        /// Samples per channel asked for in every read, both the first and each repeat.
        /// </summary>
        int numSamples = 1000;
        private void readData(IAsyncResult ar)
        {
            try
            {
                // Results from a task that has been stopped or replaced are ignored, and no
                // further read is queued.
                if (tRunningTask == ar.AsyncState)
                {
                    double[,] data1 = analogInReader.EndReadMultiSample(ar);

                    double sum0 = 0.0, sum1 = 0.0, sum2 = 0.0;
                    // data1 is [3, n], so data1.Length / 3 is the sample count: 3000 elements give
                    // 1000 samples per channel.
                    for (int ii = 0; ii < (data1.Length / 3); ii++)
                    {
                        sum0 += data1[0, ii];
                        sum1 += data1[1, ii];
                        sum2 += data1[2, ii];
                    }

                    sum0 /= (data1.Length / 3); //laser
                    sum1 /= (data1.Length / 3); //ambient temp
                    sum2 /= (data1.Length / 3); //humidity


                    // Example: an average of 2.47 V becomes 24.7 and is then cut to 24 by the int
                    // cast below.
                    sum1 = sum1 * 10;
                    sum2 = sum2 * 10;
                   
                    // The three events are invoked without a null check, so each needs a
                    // subscriber before the first batch arrives.
                    VoltageReadingCompleted(this, new ReadingCompletedEventArgs(sum0, DateTime.Now));
                    VoltageTempReadingCompleted(this, new SenderEventArgs((int)sum1));
                    VoltageHumidityReadingCompleted(this, new SenderEventArgs((int)sum2));
                    // Queues the next batch on the current task, continuing the loop until
                    // StopDataAcq.
                    analogInReader.BeginReadMultiSample(numSamples, readData, tTask);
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
    #endregion Voltage Data Acq

}
