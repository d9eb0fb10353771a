/*
 * Reads two-channel temperature readings from a meter on a serial port. Incoming bytes go into a
 * ten-byte sliding window. When the window matches the expected framing, its bytes after the first
 * are copied into readints; GetData turns them into two values and two unit codes, and TimerTicked
 * reports them with a timestamp. Start opens the port, rebuilding it first if it is already open,
 * and Stop drains and closes it. Errors in each public method are caught and logged.
 */
using System;
using System.IO.Ports;
using System.Collections;

namespace ColorTrack
{
    public class SerialDataAcq
    {
        private const int QUEUE_SIZE = 10;
        private SerialPort sp;

        private string _comPort = "";
        /// <summary>
        /// Last accepted frame without its leading byte: readints[k] holds window byte k+1, so
        /// readints[8] is the closing byte.
        /// </summary>
        int[] readints = new int[9];

        Queue _q;

        public SerialDataAcq(string ComPort)
        {
            try
            {
                _comPort = ComPort;
                CreateComPort();

                _q = new Queue(QUEUE_SIZE);
                _ExtechProbeTypeNumber = GetExtechProbeTypeNumber();
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0099: " + e.Message);
            }

        }

        /// <summary>
        /// Disposes and clears the port, so a later Start does nothing until UpdateComPort creates
        /// a new one.
        /// </summary>
        public void Close()
        {
            try
            {
                if (sp != null)
                {
                    sp.Dispose();
                    sp = null;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0107: " + e.Message);
            }
        }

        int _ExtechProbeTypeNumber;
        /// <summary>
        /// Reads a letter from the settings: K, J, E, T, R, S and N map to 0 through 6. Any other
        /// letter, or a failure, gives 0.
        /// </summary>
        public int GetExtechProbeTypeNumber()
        {
            try
            {
                string probetype = Properties.Settings.Default.ExTechProbeType.ToString();
                switch (probetype)
                {
                    case "K":
                        return 0;
                    case "J":
                        return 1;
                    case "E":
                        return 2;
                    case "T":
                        return 3;
                    case "R":
                        return 4;
                    case "S":
                        return 5;
                    case "N":
                        return 6;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0106: " + e.Message);
            }
            return 0;


        }

        private void CreateComPort()
        {
            try
            {
                // Uses 9600 baud, no parity, 8 data bits, one stop bit and RTS flow control; the
                // port is not opened until Start.
                sp = new SerialPort(_comPort, 9600, Parity.None, 8, StopBits.One);
                sp.Handshake = Handshake.RequestToSend;            
                sp.DataReceived += new SerialDataReceivedEventHandler(sp_DataReceived);

            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0105: " + e.Message);
            }
        }

        public event EventHandler<ReadingCompletedEventArgs> TimerTicked;

        /// <summary>
        /// SerialPort raises DataReceived on a secondary thread, so TimerTicked handlers run there
        /// and must marshal to the UI themselves. Bytes are handled one at a time, so a frame split
        /// across several events still completes.
        /// </summary>
        private void sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                if (sp.IsOpen)
                {
                    if (sp.BytesToRead>0)
                    {
                        int bytesToRead = sp.BytesToRead;
                        for (int i = 0; i < bytesToRead; i++)
                        {
                            int q = sp.ReadByte();

                            _q.Enqueue(q);                       

                            // Once the window holds ten bytes, it is accepted only if bytes 0 and
                            // 9 equal 3, byte 1 equals 2, and byte 4 or byte 7 exceeds 7.
                            // Otherwise the oldest byte is dropped, and the next byte slides in.
                            if (_q.Count == QUEUE_SIZE)
                            {
                                // check for the following pattern and pull the packet out of the queue

                                object[] obj = _q.ToArray();

                                int first = (int)obj[0];
                                int second = (int)obj[1];
                                int tenth = (int)obj[9];

                                int fifth = (int)obj[4];
                                int eighth = (int)obj[7];
                                int ninth = (int)obj[8];

                                if (first == 3 && second == 2 && tenth == 3)
                                {
                                    if (fifth > 7 || eighth > 7 )
                                    {
                                        readints[0] = (int)obj[1];
                                        readints[1] = (int)obj[2];
                                        readints[2] = (int)obj[3];
                                        readints[3] = (int)obj[4];
                                        readints[4] = (int)obj[5];
                                        readints[5] = (int)obj[6];
                                        readints[6] = (int)obj[7];
                                        readints[7] = (int)obj[8];
                                        readints[8] = (int)obj[9];

                                        ProcessPacket();
                                        // The accepted frame's closing 3 is put back as the start
                                        // of the next window, so a frame that begins with it can
                                        // still be matched.
                                        _q.Clear();
                                        _q.Enqueue(3);

                                    }
                                    else
                                    {
                                        _q.Dequeue();
                                    }

                                }
                                else
                                {
                                    // dump the first object out of the queue and continue looking for the packet 
                                    _q.Dequeue();
                                }
                            }
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0103: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the serial thread. The two unit codes travel as doubles in the array and are
        /// cast back to ThermoUnits here.
        /// </summary>
        private void ProcessPacket()
        {
            double[] dd = new double[4];

          dd = GetData();
          if (dd != null)
          {
              TimerTicked(this, new ReadingCompletedEventArgs(dd[0],dd[1], (ThermocoupleForm.ThermoUnits)dd[2],(ThermocoupleForm.ThermoUnits)dd[3],DateTime.Now));
          }           
        }

        /// <summary>
        /// Disposes the current port and creates an unopened one on the new name; call Start
        /// afterwards to begin reading.
        /// </summary>
        public void UpdateComPort(string ComPort)
        {
            try
            {
                _comPort = ComPort;

                if (sp != null)
                {
                    sp.Dispose();
                }
                sp = null;           

                CreateComPort();
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0104: " + e.Message);
            }
        }

        /// <summary>
        /// In both branches the byte window is emptied before opening, so no stale partial frame
        /// joins new data. An already open port is rebuilt through UpdateComPort before being
        /// opened again.
        /// </summary>
        public void Start()
        {
            try
            {
                if (sp != null)
                {
                    if (!sp.IsOpen)
                    {
                        _q.Clear();
                        sp.Open();                      
                    }
                    else
                    {
                        UpdateComPort(_comPort);
                        _q.Clear();
                        sp.Open();                        
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0100: " + e.Message);
            }
        }

        public void Stop()
        {
            try
            {
                if (sp != null)
                {
                    if (sp.IsOpen)
                    {
                        // Pending input is read and discarded before closing.
                        sp.ReadExisting();
                        sp.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0101: " + e.Message);
            }

        }

        public double[] GetData()
        {
            try
            {
                // Each value is a high byte times 256 plus a low byte, in tenths. For example,
                // readints[2]=1 and readints[3]=44 give (256+44)/10 = 30.0.
                double dd1 = (readints[2] * 256 + readints[3]) / 10.0;
                double dd2 = (readints[5] * 256 + readints[6]) / 10.0;


                // Only the low six bits pick the unit: code 0 is Celsius, 2 is Fahrenheit and any
                // other code is Kelvin. For example, 66 % 64 = 2 gives Fahrenheit.
                int unitCode1 = readints[1] % 64;

                int unit1;

                if (unitCode1 == 0)
                {
                    unit1 = (int)ThermocoupleForm.ThermoUnits.Celsius;              
                }
                else if (unitCode1 == 2)
                {
                    unit1 = (int)ThermocoupleForm.ThermoUnits.Fahrenheit;                    
                }
                else
                {
                    unit1 = (int)ThermocoupleForm.ThermoUnits.Kelvin;     
                }



                // The second channel takes its code from readints[4], using the same mapping.
                int unitCode2 = readints[4] % 64;
                int unit2;
                if (unitCode2 == 0)
                {                    
                    unit2 = (int)ThermocoupleForm.ThermoUnits.Celsius;
                }
                else if (unitCode2 == 2)
                {                    
                    unit2 = (int)ThermocoupleForm.ThermoUnits.Fahrenheit;
                }
                else
                {                    
                    unit2 = (int)ThermocoupleForm.ThermoUnits.Kelvin;
                }




                // The order is value1, value2, unit1, unit2, which ProcessPacket relies on.
                return new double[] { dd1, dd2, unit1, unit2 };

            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0102: " + e.Message);
            }

            return null;
        }


        /// <summary>
        /// Writes all nine bytes of the last accepted frame to the log, one line per index.
        /// </summary>
        private void WriteBadDataToLog()
        {
            Utilities.WriteToLog("Array Index 0:  " + readints[0].ToString());
            Utilities.WriteToLog("Array Index 1:  " + readints[1].ToString());
            Utilities.WriteToLog("Array Index 2:  " + readints[2].ToString());
            Utilities.WriteToLog("Array Index 3:  " + readints[3].ToString());
            Utilities.WriteToLog("Array Index 4:  " + readints[4].ToString());
            Utilities.WriteToLog("Array Index 5:  " + readints[5].ToString());
            Utilities.WriteToLog("Array Index 6:  " + readints[6].ToString());
            Utilities.WriteToLog("Array Index 7:  " + readints[7].ToString());
            Utilities.WriteToLog("Array Index 8:  " + readints[8].ToString());
        }
    }
}
