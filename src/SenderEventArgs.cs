/*
 * Event data held as a bag of public fields. Each constructor sets only its own subset and leaves
 * the rest at null, zero or false, so a receiver must know which constructor its sender used in
 * order to read the right fields.
 */
using System;

namespace ColorTrack
{
    /// <summary>
    /// General event data passed between the forms, the timers and the controllers. Each
    /// constructor fills only its own fields.
    /// </summary>
    public class SenderEventArgs : EventArgs
    {
        public string msg;
        public string msg2;
        public double num;
        public double num2;
        public int iMsg;
        public int iMsg2;
        public int iMsg3;
        /// <summary>
        /// Set by three constructors under different parameter names; what true means depends on
        /// the sender.
        /// </summary>
        public bool defaultValues;

        /// <summary>
        /// A ThermocoupleForm.ThermoUnits value, kept as an int.
        /// </summary>
        public int units;

        public SenderEventArgs(string message)
        {
            msg = message;
        }

        public SenderEventArgs(string message, string message2)
        {
            msg = message;
            msg2 = message2;
        }

        public SenderEventArgs(string message, string message2, bool showValues)
        {
            msg = message;
            msg2 = message2;
            defaultValues = showValues;
        }

        public SenderEventArgs(string message, double number)
        {
            msg = message;
            num = number;
        }

        /// <summary>
        /// Only iMsg is set here; iMsg2 and iMsg3 stay zero.
        /// </summary>
        public SenderEventArgs(int number)
        {
            iMsg = number;
        }

        public SenderEventArgs(int number, int number2, int number3, bool flag)
        {
            iMsg = number;
            iMsg2 = number2;
            iMsg3 = number3;
            defaultValues = flag;
        }

        public SenderEventArgs(double number, double number2, bool flag)
        {
            num = number;
            num2 = number2;
            defaultValues = flag;
        }

        /// <summary>
        /// Cast to int so the enum fits the shared field; TemperatureController casts it back to
        /// ThermoUnits when the units change.
        /// </summary>
        public SenderEventArgs(ThermocoupleForm.ThermoUnits thermoUnits)
        {
            units = (int)thermoUnits;
        }
    }
}
