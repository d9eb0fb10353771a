/*
 * Static helpers shared across the program: conversion between three temperature scales, a text
 * log that appends entries and rotates itself once it grows past a size limit, creation of an
 * empty track file, and vertical gradient brushes for buttons. The template selectors and the
 * comparer call the log writer when they catch an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;

namespace ColorTrack
{  
    public class Utilities
    {
        /// <summary>
        /// This enum is separate from the thermocouple form's ThermoUnits and lists its members in
        /// a different order. Casting between the two by number mismatches them:
        /// ThermoUnits.Fahrenheit (0) becomes TempUnits.Kelvins (0).
        /// </summary>
        public enum TempUnits
        {
            Kelvins,
            Celsius,
            Fahrenheit
        }

        //------------------------------------------------------------------------------
        // Conversions between three temperature scales, Kelvin, Celsius, & Fahrenheit
        //------------------------------------------------------------------------------
        public static double TempConverter(double InitialTemp, TempUnits ConvFrom, TempUnits ConvTo)
        {
            double ConvertedTemp = 0.000;

            // Same-unit requests return the input unchanged, so 25 Celsius to Celsius gives 25.
            if (ConvFrom == ConvTo) // If there is no conversion
            {
                ConvertedTemp = InitialTemp;
            }
            else  //  Conversion begins here...
            {    
                try
                {
                    // Each case handles the two other target units. Worked values: 300 K gives
                    // 26.85 C and 80.33 F; 100 C gives 373.15 K and 212 F; 212 F gives 100 C and
                    // 373.15 K.
                    switch (ConvFrom)
                    {
                        case TempUnits.Kelvins:
                            if (ConvTo == TempUnits.Celsius)
                            {
                                //Celsius = Kelvin - 273.15
                                ConvertedTemp = (InitialTemp - 273.15);
                            }
                            else if (ConvTo == TempUnits.Fahrenheit)
                            {
                                //Fahrenheit = (Kelvin - 273.15) * 1.8 + 32
                                ConvertedTemp = ((InitialTemp - 273.15) * 1.8) + 32.0;
                            }
                            break;

                        case TempUnits.Celsius:
                            if (ConvTo == TempUnits.Kelvins)
                            {
                                //Kelvin = Celsius + 273.15
                                ConvertedTemp = (InitialTemp + 273.15);
                            }
                            else if (ConvTo == TempUnits.Fahrenheit)
                            {
                                //Fahrenheit = Celsius * 1.8 + 32
                                ConvertedTemp = ((InitialTemp * 1.8) + 32.0);
                            }
                            break;

                        case TempUnits.Fahrenheit:
                            if (ConvTo == TempUnits.Celsius)
                            {
                                //Celsius = (Fahrenheit - 32) / 1.8
                                ConvertedTemp = ((InitialTemp - 32.0) / 1.8);
                            }
                            else if (ConvTo == TempUnits.Kelvins)
                            {
                                //Kelvin = (Fahrenheit - 32) / 1.8 + 273.15
                                ConvertedTemp = (((InitialTemp - 32.0) / 1.8) + 273.15);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Uses the Windows Forms message box, so the project needs
                    // System.Windows.Forms alongside WPF.
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Conversion Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    // After an exception the result is reset to 0.
                    ConvertedTemp = 0.000;
                }
            }
            return ConvertedTemp;
        }

        //----------------------------------------------------
        // Write to log file in the working directory
        //----------------------------------------------------
        public static void WriteToLog(string txt, string currentDirectory)
        {
            FileInfo logFileInfo = null;
            try
            {
                // Each entry is the local time from DateTime.ToString, then the text, then a blank
                // line.
                DateTime dt = DateTime.Now;
                String time = dt.ToString() + ": ";
                String outText = time + " " + txt + "\r\n\r\n";

                // Relative names resolve against the process's current working directory, so the
                // log goes wherever that directory is at the time of the call.
                String fn = "FrsLog.txt";
                String fnOld = "FrslogOLD.txt";

                // Append mode creates the file if it is missing. Closing the writer also closes
                // the stream before the size is checked.
                FileStream fs = new FileStream(fn, FileMode.Append, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);

                sw.Write(outText);
                sw.Close();

                // The size is read after the write, so the entry that pushes the file past 200,000
                // bytes is included in the copy. The copy overwrites any earlier old file, so only
                // one older generation is kept. Deleting the log makes the next call start a new
                // file.
                logFileInfo = new FileInfo(fn);

                // get size of file, if it is over 200K, then copy file to old and delete current log
                if (logFileInfo.Length > 200000)
                {
                    logFileInfo.CopyTo(fnOld, true);
                    logFileInfo.Delete();
                }

            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
            }

        }
        //----------------------------------------------------
        // Write to log file in the working directory
        //----------------------------------------------------
        public static void WriteToLog(string txt)
        {
            // Writes the same format to the same files but rotates at 300,000 bytes, so whichever
            // overload runs decides when the shared log rolls over.
            FileInfo logFileInfo = null;
            try
            {
                DateTime dt = DateTime.Now;
                String time = dt.ToString() + ": ";
                String outText = time + " " + txt + "\r\n\r\n";

                String fn = "FrsLog.txt";
                String fnOld = "FrslogOLD.txt";

                FileStream fs = new FileStream(fn, FileMode.Append, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);

                sw.Write(outText);
                sw.Close();

                logFileInfo = new FileInfo(fn);

                // get size of file, if it is over 300K, then copy file to old and delete current log
                if (logFileInfo.Length > 300000)
                {
                    logFileInfo.CopyTo(fnOld, true);
                    logFileInfo.Delete();
                }

            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
            }

        }

        //---------------------------------------------------------------
        //Create Track File
        //---------------------------------------------------------------
        public static void CreateTrackFile(string filename, string currentDirectory)
        {

            try
            {
                // Append mode creates an empty file when none exists and leaves an existing file's
                // contents untouched. The writer is closed straight away, so no handle stays open.
                FileStream fs = new FileStream(filename, FileMode.Append, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);

                sw.Close();

            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
            }

        }
        //---------------------------------------------------------------
        //Create button colors
        //---------------------------------------------------------------
        public static LinearGradientBrush CreateButtonGradient(byte r1, byte g1, byte b1, byte r2, byte g2, byte b2, byte r3, byte g3, byte b3)
        {
            // The start and end points share x = 0.5, so the colour changes only from top to
            // bottom. The stops at 0, 0.2 and 1 put the second colour near the top, then blend it
            // into the third colour over the remaining 80 percent of the height.
            LinearGradientBrush brush = new LinearGradientBrush();

            brush.StartPoint = new System.Windows.Point(0.5, 0);
            brush.EndPoint = new System.Windows.Point(0.5, 1.0);

            GradientStop gs1 = new GradientStop();
            gs1.Color = Color.FromRgb(r1, g1, b1); //light color
            gs1.Offset = 0.0;
            brush.GradientStops.Add(gs1);

            GradientStop gs2 = new GradientStop();
            gs2.Color = Color.FromRgb(r2, g2, b2); //dark color
            gs2.Offset = 0.2;
            brush.GradientStops.Add(gs2);

            GradientStop gs3 = new GradientStop();
            gs3.Color = Color.FromRgb(r3, g3, b3);  // light color
            gs3.Offset = 1.0;
            brush.GradientStops.Add(gs3);

            return brush;
        }
        public static LinearGradientBrush CreateButtonGradient(byte r1, byte g1, byte b1, byte r2, byte g2, byte b2)
        {
            // Two-stop version: blends evenly from the first colour at the top to the second at
            // the bottom.
            LinearGradientBrush brush = new LinearGradientBrush();

            brush.StartPoint = new System.Windows.Point(0.5, 0);
            brush.EndPoint = new System.Windows.Point(0.5, 1.0);

            GradientStop gs1 = new GradientStop();
            gs1.Color = Color.FromRgb(r1, g1, b1); //light color
            gs1.Offset = 0.0;
            brush.GradientStops.Add(gs1);

            GradientStop gs2 = new GradientStop();
            gs2.Color = Color.FromRgb(r2, g2, b2); //dark color
            gs2.Offset = 1.0;
            brush.GradientStops.Add(gs2);

            return brush;
        }

        public static LinearGradientBrush CreateButtonGradient(byte r, byte g, byte b)
        {
            // Single-colour version: the top is fixed at DimGray and fades to the given colour at
            // the bottom, so (255, 255, 255) gives a grey-to-white fade.
            LinearGradientBrush brush = new LinearGradientBrush();

            brush.StartPoint = new System.Windows.Point(0.5, 0);
            brush.EndPoint = new System.Windows.Point(0.5, 1.0);

            GradientStop gs1 = new GradientStop();
            gs1.Color = Colors.DimGray; //dark color
            gs1.Offset = 0.0;
            brush.GradientStops.Add(gs1);

            GradientStop gs3 = new GradientStop();
            gs3.Color = Color.FromRgb(r, g, b);   // light color
            gs3.Offset = 1.0;
            brush.GradientStops.Add(gs3);

            return brush;
        }
    }
}
