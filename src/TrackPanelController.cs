/*
 * Scans a directory on a background worker and raises OnPanelLoaded once for each panel entry, in
 * this order: up one level, new track, each subdirectory and each *.xml track file, which is
 * loaded through TrackFile. GetTrackPanelCollection saves the path and starts a new worker only
 * when none is busy. The worker thread runs the scan, so OnPanelLoaded handlers are called off the
 * thread that asked for the scan. The first exception during the scan, including one from a
 * handler, is logged and stops the remaining entries.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace ColorTrack
{
    public class TrackPanelController
    {
        #region Data Members

        private ArrayList TrackPanelCollection;
        private string _defaultDirectory;
        #endregion Data Members
        #region Events
        public event EventHandler<SenderEventArgs> OnUpdateDirectoryList;
        public event EventHandler<PanelEventArgs> OnPanelLoaded;
        #endregion Events

        #region Constructors
        public TrackPanelController(string defaultDirectory)
            {
                _defaultDirectory = defaultDirectory;
            }
        #endregion Constructors

        #region Public Methods
        public void UpdateDefaultDirectory(string defaultDirectory)
        {
            _defaultDirectory = defaultDirectory;
        }

       
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// A null path keeps the last directory used, so a refresh can pass null to rescan it.
        /// </summary>
        private ArrayList ExecuteGetTrackPanelCollection(string path)
        {

            if (path != null)
            {
                _defaultDirectory = path;
            }
            TrackPanelCollection = new ArrayList();
            try
            {
                TrackPanelData tpd1 = new TrackPanelData(TrackPanelButtonType.UpOneLevel);
                // OnPanelLoaded is invoked without a null check; with no subscriber the scan stops
                // here and the error is logged.
                OnPanelLoaded(this, new PanelEventArgs(tpd1));

                TrackPanelData tpd2 = new TrackPanelData(TrackPanelButtonType.NewTrack);
                OnPanelLoaded(this, new PanelEventArgs(tpd2));

                // Subdirectories come before files; each directory panel carries the full path
                // that GetDirectories returns.
                string[] dirs = Directory.GetDirectories(_defaultDirectory);
                int i;

                for (i = 0; i < dirs.Length; i++)
                {
                    TrackPanelData tpd = new TrackPanelData(TrackPanelButtonType.Directory, dirs[i]);
                    OnPanelLoaded(this, new PanelEventArgs(tpd));
                }


                string[] files = Directory.GetFiles(_defaultDirectory, "*.xml");
                for (int k = 0; k < files.Length; k++)
                {
                    TrackFile tf = new TrackFile();
                    tf.fileName = files[k];

                    // Every XML file in the directory is fully loaded to build its panel, so large
                    // folders slow the scan.
                    DataSet dataset = tf.LoadXML(files[k]);
                    TrackPanelData tpd = new TrackPanelData(dataset, TrackPanelButtonType.Track, files[k]);
                    OnPanelLoaded(this, new PanelEventArgs(tpd));
                }

            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0096:" + e.Message);
            }
            return TrackPanelCollection;
        }

      private string _path;
        

        /// <summary>
        /// _path is stored even when a worker is busy and the request is dropped, so the stored
        /// path can differ from the directory that was scanned last.
        /// </summary>
        public void GetTrackPanelCollection(string path)
        {
            _path = path;
            if (_bw != null)
                {
               
                if (!(_bw.IsBusy ))
                    {
                        StartBackgroundWorker();
                    }
                }
                else
                {
                    StartBackgroundWorker();
                    
                }

        }

        BackgroundWorker _bw;

        /// <summary>
        /// A new worker is created for each scan and replaces the reference to the old one.
        /// </summary>
        private void StartBackgroundWorker()
        {
            _bw = new BackgroundWorker();
            _bw.WorkerReportsProgress = false;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            _bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
              _bw.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a thread-pool thread; ExecuteGetTrackPanelCollection reads _path once at its
        /// start.
        /// </summary>
        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            ExecuteGetTrackPanelCollection(_path);
        }
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        private void CancelWork()
        {
            if (_bw != null)
            {
               _bw.CancelAsync();
            }

        }
        #endregion Private Methods

    }
}
