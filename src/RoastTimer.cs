/*
 * Keeps roast time with a stopwatch and reports it in two ways. A thread-pool timer refreshes a
 * label every 100 ms through the main window's dispatcher, and a one-second DispatcherTimer raises
 * TimerTickedOneSecInterval with the formatted time and a running second count. _countSec is the
 * shared counter: Start zeroes it, each one-second event advances it, and SynchronizeTimes raises
 * extra events until it passes the stopwatch's whole seconds. setLabel must be called before
 * Start, because the 100 ms callback uses the label and window it stores.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

namespace ColorTrack
{

    class RoastTimer
    {

        private DispatcherTimer _dispatcherTimer;

        private DispatcherTimer _dispatcherTimer2;

        private Stopwatch _stopWatchTimer = new Stopwatch();

        public event EventHandler<SenderEventArgs> TimerTicked;

        public event EventHandler<SenderEventArgs> TimerTickedOneSecInterval;

        private DateTime dateTime;

        /// <summary>
        /// Number carried by the next one-second event; it advances once per event raised, not once
        /// per timer tick.
        /// </summary>
        private int _countSec;

        public RoastTimer()
        {
            try
            {

                _dispatcherTimer = new DispatcherTimer();
                _dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                _dispatcherTimer2 = new DispatcherTimer();
                _dispatcherTimer2.Tick += new EventHandler(dispatcherTimer2_Tick);
                _dispatcherTimer2.Interval = new TimeSpan(0, 0, 0, 1, 0);


            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0080:" + e.Message);
            }

        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        { }

        /// <summary>
        /// Without subscribers the count still advances, so it stays aligned with elapsed time.
        /// </summary>
        private void dispatcherTimer2_Tick(object sender, EventArgs e)
        {

            try
            {
                if (TimerTickedOneSecInterval != null)
                {
                    TimerTickedOneSecInterval(this, new SenderEventArgs(GetElapsedTime(), (double)_countSec));
                    _countSec++;
                    SynchronizeTimes();
                }
                else
                {
                    _countSec++;
                }
            }
            catch (Exception ee)
            {
                Utilities.WriteToLog("0082:" + ee.Message);
            }     
        }

        /// <summary>
        /// DispatcherTimer ticks can arrive late, so the counter may trail the stopwatch. Example:
        /// _countSec is 3 and the stopwatch reads 5.3 s. The tick raises 3 and moves to 4, then
        /// this loop raises 4 and 5 and stops at 6. Every catch-up event carries the current time
        /// string.
        /// </summary>
        private void SynchronizeTimes()
        {
            // attempt to recover any lost or stale plot points
            TimeSpan ts = _stopWatchTimer.Elapsed;

            try
            {
                int sec = (int)ts.TotalSeconds;

                while (_countSec <= (int)ts.TotalSeconds)
                {
                    TimerTickedOneSecInterval(this, new SenderEventArgs(GetElapsedTime(), (double)_countSec));
                    _countSec++;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0083:" + e.Message);
            }
        }

        public string GetElapsedTime()
        {
            try
            {
                TimeSpan ts = _stopWatchTimer.Elapsed;
                // The date part is fixed, so only the time fields matter. The "mm:ss.f" format
                // drops hours and keeps tenths; for example, 1:02:03.456 shows as "02:03.4".
                dateTime = new DateTime(1980, 1, 1, ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);

                return dateTime.ToString("mm:ss.f");
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0084:" + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns only the seconds component of the count, from 0 to 59. A count of 125 gives 5
        /// here, while GetElapsedTimeMin gives 2.
        /// </summary>
        public double GetElapsedTimeSec()
        {
            TimeSpan ts = new TimeSpan(0, 0, _countSec);
            return ts.Seconds;
        }


        public double GetElapsedTimeMin()
        {
            TimeSpan ts = new TimeSpan(0, 0, _countSec);
            return ts.Minutes;
        }



        /// <summary>
        /// Zeroes the counter, then starts the label timer, the stopwatch and the one-second timer.
        /// The stopwatch is not reset here, so it continues from where Stop left it unless Reset
        /// ran in between.
        /// </summary>
        public void Start()
        {
            try
            {
                _countSec = 0;
                ThreadTimerStart();
                _stopWatchTimer.Start();
                _dispatcherTimer2.Start();
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0085:" + e.Message);
            }
        }

        public void Stop()
        {
            try
            {
                ThreadTimerStop();
                _stopWatchTimer.Stop();
                _dispatcherTimer2.Stop();
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0086:" + e.Message);
            }

        }

        /// <summary>
        /// Zeroes the stopwatch and shows "00:00.0" through TimerTicked. The one-second count is
        /// cleared by the next Start, not here.
        /// </summary>
        public void Reset()
        {
            try
            {

                _stopWatchTimer.Stop();
                _stopWatchTimer.Reset();

                if (TimerTicked != null)
                    TimerTicked(this, new SenderEventArgs("00:00.0"));
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0087:" + e.Message);
            }
        }

        Label _label;
        MainWindow _mainWindow;

        internal void setLabel(Label roastTimer1 ,MainWindow mainWindow)
        {
           _label = roastTimer1;
           _mainWindow = mainWindow;
        }
         
        public void ThreadTimerStart()
        {
            AutoResetEvent autoEvent = new AutoResetEvent(false);
            
            TimerCallback timerDelegate = new TimerCallback(ThreadTimerCallback);

             // A due time of 0 fires the first callback at once, then every 100 ms on a
             // thread-pool thread.
             threadTimer = new Timer(timerDelegate, autoEvent, 0, 100);
        }

        public void ThreadTimerStop()
        {
            threadTimer.Dispose();
        }
      
        public void ThreadTimerCallback(Object stateInfo)
        {
            AutoResetEvent autoEvent = (AutoResetEvent)stateInfo; 
            // The label can only be changed on the UI thread, so the update is queued on the
            // window's dispatcher at Send, its highest priority.
            _mainWindow.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new ThreadStart(delegate
            {
                   _label.Content = GetElapsedTime();
            }));            
        }


       private System.Threading.Timer threadTimer;
    }
}
