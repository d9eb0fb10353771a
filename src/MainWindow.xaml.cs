using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using Forms = System.Windows.Forms;
using System.Threading;

namespace ColorTrack
{
	public partial class MainWindow : Window
	{
        /// <summary>
        /// Column positions inside DataRow.ItemArray. Detail is column 0 of both metadata tables,
        /// PermValue is column 1 of PermDetails and Data is column 2 of ColorTrackMetaData.
        /// InitializeTrack, InitializeBaselineMetaData, UpdatePermData and GetFieldListFromDataSet
        /// all index by these, so the column order in the XML must match.
        /// </summary>
        public enum ItemArray
        {
            Detail = 0,
            PermValue = 1,
            Data = 2
        }
        private ChartController _chartController;
        /// <summary>
        /// True from StartDataAcqRoastTimer until StopDataAcqRoastTimer. The Start/Stop button,
        /// Manual Start, Manual Stop and the auto-start completion all branch on it.
        /// </summary>
        private Boolean _roastTimer1Started = false;
        private Boolean _roastTimer2Started = false;
        /// <summary>
        /// Follows the same start/stop lifetime. OpenFile, NewTrack, ClearBaseline and the track
        /// double-click check it to refuse their work, or to end the roast first.
        /// </summary>
        private Boolean _StartRecording = false;
        private ThermocoupleForm _thermocoupleSettingsForm;
        private AddGasForm _addGasForm;
        private AddAirForm _addAirForm;
        private Options _OptionsForm;
        private TemperatureController _temperatureController;
        /// <summary>
        /// Read from user settings at start-up and saved back on close. It is also passed to every
        /// WriteToLog call, and the open dialog starts in it.
        /// </summary>
        private string _DefaultDirectory = "";
        /// <summary>
        /// The folder the track list browses. Both save paths write into it, and directory
        /// navigation moves it.
        /// </summary>
        private string _CurrentDirectory = "";
        private string _thermoCoupleSelection = "USB-9211A";
        private RoastTimer _roastTimer1 = new RoastTimer();
        private RoastTimer _roastTimer2 = new RoastTimer();
        /// <summary>
        /// The latest laser reading, rounded to one decimal. laserNumberChanged writes it on the UI
        /// thread and both background workers poll it. A worker that runs before any reading has
        /// arrived sees the starting 100.0.
        /// </summary>
        private double _laserNumber = 100.0;
        /// <summary>
        /// Working list of the current track's details, bound to dataGrid1. Rows from PermDetails
        /// come first, each marked permanent and with PermanentName equal to its detail text; the
        /// ColorTrackMetaData rows follow.
        /// </summary>
        private ObservableCollection<MetaData> _MetaDataCollection = new ObservableCollection<MetaData>();
        /// <summary>
        /// Same shape for the baseline track, bound to DataGridBaselineMetaData.
        /// </summary>
        private ObservableCollection<MetaData> _MetaDataCollectionBaseline = new ObservableCollection<MetaData>();
        ObservableCollection<ObservableCollection<MetaData>> _FileList = new ObservableCollection<ObservableCollection<MetaData>>();
        private TrackPanelController _trackPanelController;
        /// <summary>
        /// Items of the track list box. DisplayFilesList clears it, and the entries are then added
        /// one at a time through the dispatcher.
        /// </summary>
        private ObservableCollection<TrackPanelDisplayInfo> TrackPanelCollection = new ObservableCollection<TrackPanelDisplayInfo>();
        /// <summary>
        /// Decides whether AskToSaveChanges prompts. Edits in either grid and a roast start set it;
        /// every save and every answered prompt clears it.
        /// </summary>
        private bool _IsCurrentTrackChanged;
        private bool _IsDataPointsChanged;
        private bool _IsDetailsChanged;
        private bool _baselineLoaded;
        /// <summary>
        /// True after a file is opened or a roast is saved at stop, and false only after NewTrack.
        /// While true, every start path refuses, because a start clears the chart table that holds
        /// the loaded points.
        /// </summary>
        private bool _fileLoaded;

        /// <summary>
        /// Raised with "start" and "stop" around a roast. It is raised without a null check, so the
        /// subscription made in InitializeTemperatureController must be in place before any roast.
        /// </summary>
        public event EventHandler<SenderEventArgs> OnStartRecording;

        /// <summary>
        /// The current track's ColorTrackMetaData table. InitializeTrack takes it from
        /// trackFileTables, and SaveXML writes it out together with dataTablePermanentMetaData, the
        /// PermDetails table.
        /// </summary>
        DataTable dataTableMetaData;
        DataTable dataTablePermanentMetaData;
        DataSet trackFileTables;

        DataSet _CurrentTrackDataSet;

        /// <summary>
        /// Baseline counterparts, filled by InitializeBaselineMetaData and emptied by
        /// ClearBaseline.
        /// </summary>
        DataTable dtMetaDataBaseline;
        DataTable dtPermMetaDataBaseline;
        DataSet dsFileTablesBaseline;

        /// <summary>
        /// _bwStarter waits for the laser to reach the auto-start trigger and _bwStopper waits for
        /// it to cross back. A new worker is created each time one is armed.
        /// </summary>
        private BackgroundWorker _bwStarter;
        private BackgroundWorker _bwStopper;

        /// <summary>
        /// The order here matters. Settings load before the controls so that _DefaultDirectory is
        /// known. The chart controller is built before the temperature controller, because the
        /// temperature controller subscribes chart handlers. The template file is extracted before
        /// NewTrack reads it. Any exception skips the rest of the setup and only shows its message.
        /// </summary>
        public MainWindow()
        {
            try
            {
                License license = new License();

                if (license.KeyExpired())
                {
                    MessageBox.Show("30-day Trial Expired. Call 555-0100 or email info@vendor.example", "Trial Expired", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    CloseApplication();
                }

                LoadSavedSettings();
                InitializeComponent();
                InitializeChart();
                InitializeTemperatureController();
                SetTimerColors();
                // The selected entry in the track list is highlighted in black instead of the
                // system highlight colour.
                SolidColorBrush mySolidColorBrushRed = new SolidColorBrush(Colors.Black);
                this.listBoxColorTracks.Resources[System.Windows.SystemColors.HighlightBrushKey] = mySolidColorBrushRed;

                //add laser number realtime update
                _chartController.ColorChanged += new System.EventHandler<SenderEventArgs>(laserNumberChanged);
                 //add realtime liveupdate of MetaData
                _chartController.OnDataPointAdded += new System.EventHandler<SenderEventArgs>(_chartController_OnDataPointAdded);
                //set baseline laser adjusted readings
                _chartController.OnLaserBaselineReading += new EventHandler<SenderEventArgs>(this._chartController_OnLaserBaselineReading);
                // Ambient temperature and humidity readings from the chart controller feed the
                // ambientTemp and Humidity labels.
                _chartController.OnTempBaselineReading += new EventHandler<SenderEventArgs>(_chartController_OnTempBaselineReading);
                _chartController.OnAmbientTempReading += new EventHandler<SenderEventArgs>(_chartController_OnAmbientTempReading);
                _chartController.OnHumidityReading += new EventHandler<SenderEventArgs> (_chartController_OnHumidityReading);

                // Limits the details grid to its Detail and Value columns; see
                // MyDataGrid_AutoGeneratingColumn.
                this.dataGrid1.AutoGeneratingColumn += new EventHandler<System.Windows.Controls.DataGridAutoGeneratingColumnEventArgs>(this.MyDataGrid_AutoGeneratingColumn);

                // The folder must exist before the panel controller is handed it.
                CreateColorTracksDirectory();

                _trackPanelController = new TrackPanelController(_DefaultDirectory);
                _trackPanelController.OnPanelLoaded += _trackPanelController_OnPanelLoaded;
                // Browsing and the chart controller both start in the saved default folder.
                this._CurrentDirectory = _DefaultDirectory;
                _chartController.currentDirectory = this._CurrentDirectory;

                this.dataGrid1.HeadersVisibility = System.Windows.Controls.DataGridHeadersVisibility.Column;
                this.TrackTableDataGrid.HeadersVisibility = System.Windows.Controls.DataGridHeadersVisibility.Column;

                listBoxColorTracks.ItemsSource = TrackPanelCollection;

                this._roastTimer1.TimerTicked += new System.EventHandler<SenderEventArgs>(this.OnTimer1Ticked);
                // The main timer's one-second tick goes straight to the chart controller instead
                // of through this window.
                this._roastTimer1.TimerTickedOneSecInterval += new System.EventHandler<SenderEventArgs>(this._chartController.OnTimerTickOneSecInterval);

                this.DataGridBaselineMetaData.AutoGeneratingColumn += new EventHandler<System.Windows.Controls.DataGridAutoGeneratingColumnEventArgs>(this.DataGridBaselineMetaData_AutoGeneratingColumn);

                this.DataGridBaselineMetaData.HeadersVisibility = System.Windows.Controls.DataGridHeadersVisibility.Column;

                LaserReadingAdjustments.SetLaserToBaselineAdjustments();

                _roastTimer1.setLabel(roastTimer1, this);
                _roastTimer2.setLabel(timer2, this);

                // Writes DefaultTrackFile.xml into the working directory from the embedded
                // resource, but only when that file is not already there. Every new track loads it
                // as its template.
                GetEmbeddedXml("DefaultTrackFile.xml");

                // The window opens with a blank track built from the template.
                NewTrack();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        public void CopyDefaultTrackFile()
        {
        }

        /// <summary>
        /// Copies the embedded template to disk by loading it as XML and saving the document, so
        /// the file on disk is the re-serialized document, not the raw resource bytes. The output
        /// name is fixed, whatever fileName is passed. A null stream means the file already exists,
        /// and nothing is written.
        /// </summary>
        public void GetEmbeddedXml(string fileName)
        {
            Stream stream = GetEmbeddedFile(fileName);
            if (stream != null)
            {
                XmlTextReader r = new XmlTextReader(stream);
                XmlDocument doc = new XmlDocument();
                doc.Load(r);
                r.Close();
                doc.Save("DefaultTrackFile.xml");
            }
        }

        /// <summary>
        /// Returns the resource stream only when DefaultTrackFile.xml is absent from the working
        /// directory, and null when it is present, so an existing template is never replaced.
        /// Manifest resource names carry the namespace as a prefix, hence the prefix before the
        /// file name. An absent resource, or any other failure, surfaces as a new Exception
        /// carrying only the message, which the constructor's catch shows.
        /// </summary>
        public Stream GetEmbeddedFile(string fileName)
        {
            try
            {
                Assembly a = Assembly.GetAssembly(this.GetType());

                if (!File.Exists("DefaultTrackFile.xml"))
                {
                    Stream stream = a.GetManifestResourceStream("ColorTrack." + fileName);
                    if (stream == null)
                    {
                        throw new Exception("Could not locate embedded resource '" + fileName + "' in assembly '" + a.FullName + "'");

                    }

                    return stream;
                }

                return null;
                
            }
            catch (Exception ex)
            {
                 throw new Exception(ex.Message);
            } 
        }

        /// <summary>
        /// The reading is shown as delivered. HumidityUnits supplies the suffix that
        /// StartDataAcqRoastTimer records along with it.
        /// </summary>
        void _chartController_OnHumidityReading(object sender, SenderEventArgs e)
        {
            HumidityValue.Content = e.iMsg.ToString();
        }

        /// <summary>
        /// The reading arrives in Celsius. It is shown as is, or converted when the temperature
        /// controller is set to Fahrenheit, and the units label changes to match. Any other unit
        /// setting leaves both labels untouched, and a value that does not parse is only logged.
        /// </summary>
        void _chartController_OnAmbientTempReading(object sender, SenderEventArgs e)
        {
            try
            {
                if (_temperatureController._thermoUnits == ThermocoupleForm.ThermoUnits.Celsius)
                {
                    ambientTempValue.Content = e.iMsg.ToString();
                    ambientTempUnits.Content = "°C";
                }
                double temp;
                if (_temperatureController._thermoUnits == ThermocoupleForm.ThermoUnits.Fahrenheit)
                {
                    temp = Utilities.TempConverter(Double.Parse(e.iMsg.ToString()), Utilities.TempUnits.Celsius, Utilities.TempUnits.Fahrenheit);
                    ambientTempValue.Content = temp.ToString();
                    ambientTempUnits.Content = "°F";
                }
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0028:" + ex.Message, _DefaultDirectory);
            }          
        }

        /// <summary>
        /// e.defaultValues selects the case. When it is set, msg and msg2 carry the baseline drum
        /// and exhaust temperatures, shown to one decimal; otherwise both baseline labels are
        /// hidden. Both values are parsed before any label changes, so a parse failure is logged
        /// and leaves the labels as they were.
        /// </summary>
        void _chartController_OnTempBaselineReading(object sender, SenderEventArgs e)
        {
            try
            {
                if (e.defaultValues)
                {
                    double temp1 = Double.Parse(e.msg);
                    double temp2 = Double.Parse(e.msg2);

                    drumTemp1Baseline.Visibility = Visibility.Visible;
                    drumTemp1Baseline.Content = string.Format("{0:0.0}", temp1);
                    exhaustTemp1Baseline.Visibility = Visibility.Visible;
                    exhaustTemp1Baseline.Content = string.Format("{0:0.0}", temp2);
                }
                else
                {
                    drumTemp1Baseline.Visibility = Visibility.Hidden;
                    exhaustTemp1Baseline.Visibility = Visibility.Hidden;
                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0029:" + ex.Message, _DefaultDirectory);
            }          
        }

        /// <summary>
        /// A num of 1 means msg holds a baseline laser value to show; any other num hides the
        /// baseline label.
        /// </summary>
        void _chartController_OnLaserBaselineReading(object sender, SenderEventArgs e)
        {
            try
            {
                if (e.num == 1)
                {
                    double laser = Double.Parse(e.msg);
                    laserNumber1Baseline.Visibility = Visibility.Visible;
                    laserNumber1Baseline.Content = string.Format("{0:0.0}", laser);
                }
                else
                {
                    laserNumber1Baseline.Visibility = Visibility.Hidden;
                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0030:" + ex.Message, _DefaultDirectory);
            }         
        }

        /// <summary>
        /// ElapsedTime and BaseElapsedTime get template columns from the window resources that show
        /// the time as the chart's time axis does, for example 0:05. Other columns keep the generated defaults.
        /// </summary>
        private void TrackTableDataGrid_AutoGeneratingColumn(object sender, System.Windows.Controls.DataGridAutoGeneratingColumnEventArgs e)
        {
            //ElapsedTime column font style (elapsed times as m:ss)
            try
            {
                // Assigning e.Column swaps the generated text column for the template column.
                // FindResource throws when the key is absent; that exception is caught and logged,
                // and the default column stays.
                if (e.PropertyName == "ElapsedTime")
                {
                    System.Windows.Controls.DataGridTemplateColumn elapsedTimeColumn = new System.Windows.Controls.DataGridTemplateColumn();
                    elapsedTimeColumn.Header = e.PropertyName;
                    elapsedTimeColumn.CellTemplate = this.FindResource("ElapsedTimeCell") as DataTemplate;
                    e.Column = elapsedTimeColumn;
                }
                if (e.PropertyName == "BaseElapsedTime")
                {
                    System.Windows.Controls.DataGridTemplateColumn baseElapsedTimeColumn = new System.Windows.Controls.DataGridTemplateColumn();
                    baseElapsedTimeColumn.Header = e.PropertyName;
                    baseElapsedTimeColumn.CellTemplate = this.FindResource("BaseElapsedTimeCell") as DataTemplate;
                    e.Column = baseElapsedTimeColumn;
                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0032:" + ex.Message, _DefaultDirectory);
            }        
        }

        /// <summary>
        /// Shows only Detail and Value, under baseline headers. Every other generated column stays
        /// in the grid but hidden.
        /// </summary>
        private void DataGridBaselineMetaData_AutoGeneratingColumn(object sender, System.Windows.Controls.DataGridAutoGeneratingColumnEventArgs e)
        {
            //MetaData Detail and Value columns header text and widths
            try
            {
                if (e.PropertyName == "Detail")
                {
                    e.Column.Header = "Baseline Detail(s)";
                    e.Column.Width = 165;
                    e.Column.CellStyle = this.FindResource("DataGridBoldCellStyle") as Style;
                }
                else if (e.PropertyName == "Value")
                {
                    e.Column.Header = "Baseline Value";
                    e.Column.Width = 167;
                }
                else
                {
                    e.Column.Visibility = Visibility.Hidden;
                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0033:" + ex.Message, _DefaultDirectory);
            }         
        }

        /// <summary>
        /// Same layout rule for the current track's grid. The Detail header text set here is also
        /// what dataGrid1_BeginningEdit compares against to lock the names of permanent details.
        /// </summary>
        private void MyDataGrid_AutoGeneratingColumn(object sender, System.Windows.Controls.DataGridAutoGeneratingColumnEventArgs e)
        {
            //hide permanent columns and change width of visible columns
            try
            {
                if (e.PropertyName == "Detail")
                {
                    e.Column.Header = "Detail(s)";
                    e.Column.Width = 165;
                    e.Column.CellStyle = this.FindResource("DataGridBoldCellStyle") as Style;
                }
                else if (e.PropertyName == "Value")
                {
                    e.Column.Width = 167;
                }
                else
                {
                    // Every property other than Detail and Value becomes a hidden column.
                    e.Column.Visibility = Visibility.Hidden;
                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0034:" + ex.Message, _DefaultDirectory);
            }         
        }

         //setup thermocouple readings (under lasernumber)

        private void InitializeTemperatureController()
        {
            try
            {
                _temperatureController = new TemperatureController();
                _temperatureController.TemperatureReadingCompleted += new EventHandler<ReadingCompletedEventArgs>(_chartController.OnThermoReadingCompleted);
                _temperatureController.TemperatureReadingCompleted += new EventHandler<ReadingCompletedEventArgs>(this.temperatureController_TemperatureReadingCompleted);
                InitializeThermocoupleSettingsForm();
                OnStartRecording += _chartController.OnStartRecording;
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0035:" + ex.Message, _DefaultDirectory);
            }    
        }

        /// <summary>
        /// Only the border of the main timer button gets a gradient here; its fill is set later by
        /// the started and stopped style methods.
        /// </summary>
        private void SetTimerColors()
        {
            LinearGradientBrush b1 = CreateButtonGradient(75, 0, 0);
            roastTimerButton1.BorderBrush = b1;

            ChangeButton2ColorBlack();
        }

        /// <summary>
        /// Saves the default folder after the window is gone; Window_Closing has already stopped
        /// acquisition.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// Must run before InitializeTemperatureController, and before any handler that touches
        /// _chartController.
        /// </summary>
        public void InitializeChart()
        {
            _chartController = new ChartController(chartCtrl, _roastTimer1);
        }

        /// <summary>
        /// Shows the two averaged readings to one decimal, and takes their captions from the
        /// reading itself.
        /// </summary>
        private void temperatureController_TemperatureReadingCompleted(object sender, ReadingCompletedEventArgs e)
        {
            drumTemp1.Content = string.Format("{0:0.0}", e.ReadingAvg1);
            exhaustTemp1.Content = string.Format("{0:0.0}", e.ReadingAvg2);
            drumTempLbl.Content = e.Label1;
            exhaustTempLbl.Content = e.Label2;
        }

        //update real time label lasernumber
        public void laserNumberChanged(object sender, SenderEventArgs e)
        {
            try
            {
                Double laser = Double.Parse(e.msg);
                laserNumber1.Content = string.Format("{0:0.0}", laser);
                laser = Math.Round(laser, 1);
                Interlocked.Exchange(ref _laserNumber, laser);
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0036:" + ex.Message, _DefaultDirectory);
            }           
        }

        //update control and label for roast timer
        public void OnTimer1Ticked(object sender, SenderEventArgs e)
        {
            roastTimer1.Content = e.msg;
            _chartController.elapsedTime = e.num;
        }

        public void OnTimer2Ticked(object sender, SenderEventArgs e)
        {
            timer2.Content = e.msg;
        }

        //update realtime MetaData display
        public void _chartController_OnDataPointAdded(object sender, SenderEventArgs e)
        {
        }

        #region methods
        /// <summary>
        /// Detaching and reattaching the source makes the list box rebuild its items for the new
        /// size. The filter and sort live on the collection's default view, so they survive the
        /// rebind.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                UpdateFontSize();

                listBoxColorTracks.ItemsSource = null; 
                listBoxColorTracks.ItemsSource = TrackPanelCollection; 
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0038:" + ex.Message, _DefaultDirectory);
            }         
        }

        /// <summary>
        /// Maximizing is the only state change that refits the fonts here; other size changes reach
        /// UpdateFontSize through Window_SizeChanged.
        /// </summary>
        private void Window_StateChanged(object sender, SenderEventArgs e)
        {
            WindowState w = WindowState;
            if(w == WindowState.Maximized)
            {
                UpdateFontSize();
            }
        }

        /// <summary>
        /// Font sizes scale with height plus width, but the floors are all or nothing: if any size
        /// falls below its floor of 65, 65, 85 or 18, all four reset to their floors. At 1600 by
        /// 900 the sum is 2500, which gives 92.5, 92.5, 112.8 and 26.4. At a sum of 1850 the laser
        /// size would be 68.45, but the timer size is 1750 times .047, or 82.25, which is below 85,
        /// so every size drops to its floor and the laser size falls to 65.
        /// </summary>
        private void UpdateFontSize()
        {
            double laserRatio = (this.ActualHeight + this.ActualWidth) * .037;
            double tempRatio = (this.ActualHeight + this.ActualWidth) * .037;
            double timerRatio = (this.ActualHeight + this.ActualWidth - 100) * .047;
            double tempUnitsRatio = (this.ActualHeight + this.ActualWidth - 100) * .011;

            // The timer floor is the first one reached: below a sum of about 1908.5 the timer size
            // is under 85, and the floors apply.
            if (laserRatio < 65 || tempRatio < 65 || timerRatio < 85 || tempUnitsRatio < 18)
            {
                laserRatio = 65;
                tempRatio = 65;
                timerRatio = 85;
                tempUnitsRatio = 18;
            }

            laserNumber1.FontSize = laserRatio;
            drumTemp1.FontSize = tempRatio;
            exhaustTemp1.FontSize = tempRatio;
            roastTimer1.FontSize = timerRatio;
            timer2.FontSize = timerRatio;
            ambientTempLabel.FontSize = tempUnitsRatio;
            ambientTempValue.FontSize = tempUnitsRatio;
            ambientTempUnits.FontSize = tempUnitsRatio;
            HumidityLabel.FontSize = tempUnitsRatio;
            HumidityValue.FontSize = tempUnitsRatio;
            HumidityUnits.FontSize = tempUnitsRatio;
        }
        
        /// <summary>
        /// Start arms the auto-start watcher and shows the started look at once, although recording
        /// begins only when bw_RunWorkerCompleted finds the trigger reached. Stop cancels the
        /// auto-stop watcher before stopping and saving the roast.
        /// </summary>
        private void roastTimerButton1_Click(object sender, RoutedEventArgs e)
        {
            if (_roastTimer1Started == false) //start
            {
                // While an auto start is already waiting, a second one is not armed.
                if (_bwStarter != null && _bwStarter.IsBusy)
                {
                    return;
                }
                // An opened or already saved track must be replaced with a new one before
                // recording, because a start clears the chart table.
                if (_fileLoaded == true)
                {
                    MessageBox.Show("Please create a new track first", "Error");
                    return;
                }

                StartBackgroundWorkerStarter();

                ChangeButton1ToStartedStyle();
            }
            else //stop
            {
                CancelWorkStopper();
                StopDataAcqRoastTimer();
            }
        }

        /// <summary>
        /// Stops both timers, copies their displayed times into the RoastTime and Timer2 details,
        /// tells the chart controller to stop recording, and then saves the track. The times are
        /// read from the labels after the timers stop, so the saved values match what was last
        /// shown.
        /// </summary>
        private void StopDataAcqRoastTimer()
        {
            try
            {
                _roastTimer1.Stop();
                _roastTimer2.Stop();
                String totalRoastTime = roastTimer1.Content.ToString();
                String timer2Time = timer2.Content.ToString();
                _roastTimer1Started = false;
                _StartRecording = false;
                this.SetPermDataValue("RoastTime", totalRoastTime);
                this.SetPermDataValue("Timer2", timer2Time);
                // Needs the chart controller's subscription from InitializeTemperatureController;
                // without it this call throws, and the exception is logged before the save runs.
                OnStartRecording(this, new SenderEventArgs("stop"));
                SaveFileAfterStop();
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0039:" + ex.Message, _DefaultDirectory);
            }         
        }

        /// <summary>
        /// Resets both timers and the chart table, starts the main timer and raises "start". It
        /// then records ambient temperature, humidity and the start time as permanent details. All
        /// series are made visible first, so a roast never starts with hidden lines. Ambient and
        /// humidity are copied from the labels together with their unit text; for example, 21.5 and
        /// °C become 21.5°C.
        /// </summary>
        private void StartDataAcqRoastTimer()
        {
            try{
            //set start count for help message
            Properties.Settings.Default.StartCount++;

            ResetChartCheckBoxes();

            _roastTimer2.Stop();
            _roastTimer2.Reset();
            _roastTimer1.Reset();
            _roastTimer2Started = false;
            ChangeButton2ColorBlack();
            _chartController.ClearTable();
            _roastTimer1.Start();
            _roastTimer1Started = true;
            ChangeButton1ToStartedStyle();
            _StartRecording = true;
            SetChangeFlags(true, _IsDataPointsChanged, _IsDetailsChanged);
            OnStartRecording(this, new SenderEventArgs("start"));
            _IsDataPointsChanged = true;
            SetPermDataValue("AmbientTemp", ambientTempValue.Content.ToString() + ambientTempUnits.Content.ToString());
            SetPermDataValue("Humidity", HumidityValue.Content.ToString() + HumidityUnits.Content.ToString());
            // The start time is stored as year-month-day followed by a 24-hour time.
            SetPermDataValue("Date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));   
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0040:" + ex.Message, _DefaultDirectory);
            }      
        }

        /// <summary>
        /// Setting IsChecked to true raises Checked only for boxes that were cleared, and those
        /// handlers unhide series 0 to 9.
        /// </summary>
        private void ResetChartCheckBoxes()
        {
            checkBox1.IsChecked = true;
            checkBox2.IsChecked = true;
            checkBox3.IsChecked = true;
            checkBox4.IsChecked = true;
            checkBox5.IsChecked = true;
            checkBox6.IsChecked = true;
            checkBox7.IsChecked = true;
            checkBox8.IsChecked = true;
            checkBox9.IsChecked = true;
            checkBox10.IsChecked = true;
        }

        /// <summary>
        /// Names the file from the RoastName detail, or "Untitled Roast " when that detail is
        /// blank, followed directly by the time and date in HH.mm.ss MM-dd-yyyy form, inside the
        /// current folder. The details go back into the tables in the same order as in
        /// SaveColorTrackFile: permanent values first, then the rebuilt metadata rows, then the
        /// "empty" markers. Afterwards the file counts as loaded, so the next start needs a new
        /// track.
        /// </summary>
        private void SaveFileAfterStop()
        {
            String filPath = "";
            String tempName = (GetPermDataValue("RoastName") != "") ? GetPermDataValue("RoastName") : "Untitled Roast ";
            String fileName = DateTime.Now.ToString("HH.mm.ss MM-dd-yyyy");
            filPath = _CurrentDirectory + "\\" + tempName + fileName + ".xml";

            try
            {
                foreach (MetaData m in _MetaDataCollection)
                {
                    if (m.Permanent == true)
                    {
                        UpdatePermData(m);
                    }
                }
                AddOrUpdateMetaData(_MetaDataCollection);
                SubstituteEmptyStrings();
                SetChangeFlags(false, false, false);
                _chartController.SaveXML(dataTablePermanentMetaData, dataTableMetaData, filPath);
                DisplayFilesList(_CurrentDirectory);
                this.Title = "ColorTrack-Realtime  " + System.IO.Path.GetFileName(filPath);
                _fileLoaded = true;
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0041:" + ex.Message, _DefaultDirectory);
            }         
        }

        /// <summary>
        /// Writes blank values as the marker "empty", which the loaders turn back into blanks.
        /// DBNull cells convert to "" through ToString, so they get the marker too. Column 2 of the
        /// metadata rows and column 1 of the permanent rows are the value positions named by
        /// ItemArray.Data and ItemArray.PermValue. A value typed as the word empty reads back as
        /// blank.
        /// </summary>
        void SubstituteEmptyStrings()
        {
            for (int i = 0; i < dataTableMetaData.Rows.Count; i++)
            {
                string test = (dataTableMetaData.Rows[i].ItemArray[2]).ToString();
                if (test == "")
                {
                    DataRow dr = dataTableMetaData.Rows[i];
                    dr[2] = "empty";
                }
            }

            for (int i = 0; i < dataTablePermanentMetaData.Rows.Count; i++)
            {
                string test = (dataTablePermanentMetaData.Rows[i].ItemArray[1]).ToString();
                if (test == "")
                {
                    DataRow dr = dataTablePermanentMetaData.Rows[i];
                    dr[1] = "empty";
                }
            }
        }

        /// <summary>
        /// Sets only the first row whose PermanentName equals the name. An unknown name changes
        /// nothing, and the grid is refreshed in either case.
        /// </summary>
        private void SetPermDataValue(string MetaDataName, string value)
        {
            try
            {
                foreach (MetaData m in _MetaDataCollection)
                {
                    if (m.PermanentName == MetaDataName)
                    {
                        m.Value = value;
                        break;
                    }
                }

                this.dataGrid1.Items.Refresh();
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0042:" + ex.Message, _DefaultDirectory);
            }         
        }

        /// <summary>
        /// Same as SetPermDataValue, but matches on the visible Detail text, so it can also reach
        /// non-permanent rows.
        /// </summary>
        private void SetMetaDataValue(string MetaDataName, string value)
        {
            try
            {
                foreach (MetaData m in _MetaDataCollection)
                {
                    if (m.Detail == MetaDataName)
                    {
                        m.Value = value;
                        break;
                    }
                }

                this.dataGrid1.Items.Refresh();
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0043:" + ex.Message, _DefaultDirectory);
            }         
        }

        /// <summary>
        /// Returns "" both for an absent name and after a logged failure, so a caller cannot tell
        /// an absent detail from a blank one. SaveFileAfterStop relies on "" to choose the untitled
        /// name.
        /// </summary>
        private string GetPermDataValue(string MetaDataName)
        {
            try
            {
                foreach (MetaData m in _MetaDataCollection)
                {
                    if (m.PermanentName == MetaDataName)
                    {
                        return m.Value;
                    }
                }
                return "";
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0044:" + ex.Message, _DefaultDirectory);
                return "";
            }         
        }

        /// <summary>
        /// Detail-text counterpart of GetPermDataValue, with the same "" result when nothing
        /// matches.
        /// </summary>
        private string GetMetaDataValue(string MetaDataName)
        {
            try
            {
                foreach (MetaData m in _MetaDataCollection)
                {
                    if (m.Detail == MetaDataName)
                    {
                        return m.Value;
                    }
                }

                return "";
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0045:" + ex.Message, _DefaultDirectory);
                return "";
            }         
        }

        /// <summary>
        /// Started look: red button, timer label visible and the text label transparent. OpenFile
        /// also uses it to show a file's saved roast time.
        /// </summary>
        private void ChangeButton1ToStartedStyle()
        {
            try
            {
                ChangeButton1ColorRed();

                roastTimer1.Opacity = 1;

                label1.Opacity = 0;
                label1.Content = "Stop";
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0046:" + ex.Message, _DefaultDirectory);
            }           
        }
        /// <summary>
        /// Stopped look: black button, the Start text visible and the timer label transparent.
        /// </summary>
        private void ChangeButton1ToStoppedStyle()
        {
            try
            {
                ChangeButton1ColorBlack();

                label1.Content = "Start";
                roastTimer1.Opacity = 0;
                label1.Opacity = 1;
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0047:" + ex.Message, _DefaultDirectory);
            }          
        }

        /// <summary>
        /// Vertical gradient from DimGray at the top edge to the given colour at the bottom, in
        /// coordinates relative to the element.
        /// </summary>
        private static LinearGradientBrush CreateButtonGradient(byte r, byte g, byte b)
        {
            LinearGradientBrush myBrush = new LinearGradientBrush();
            myBrush.StartPoint = new Point(0.5, 0);
            myBrush.EndPoint = new Point(0.5, 1);
            // Create a color object 
            GradientStop gs1 = new GradientStop();
            gs1.Color = Colors.DimGray;
            gs1.Offset = 0.00;
            // Add the GradientStop to the collection. 
            myBrush.GradientStops.Add(gs1);
            GradientStop gs2 = new GradientStop();
            gs2.Color = Color.FromRgb(r, g, b);
            gs2.Offset = 1.0;
            // Add the GradientStop to the collection. 
            myBrush.GradientStops.Add(gs2);
            return myBrush;
        }

        #region roasttimer control events

        private void roastTimerButton1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }        

        /// <summary>
        /// Toggles the second timer. Removing the handler before adding it keeps exactly one
        /// subscription however often the timer is restarted, because removing a handler that is
        /// not attached does nothing. Stopping here does not call Reset; the right-click handler
        /// does.
        /// </summary>
        private void timer2Button2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_roastTimer2Started == false)
                {
                    _roastTimer2.TimerTicked -= OnTimer2Ticked;
                    _roastTimer2.TimerTicked += new System.EventHandler<SenderEventArgs>(OnTimer2Ticked);
                    _roastTimer2.Start();
                    _roastTimer2Started = true;
                    ChangeButton2ColorYellow();
                }
                else
                {
                    _roastTimer2.Stop();
                    _roastTimer2Started = false;
                    ChangeButton2ColorBlack();
                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0049:" + ex.Message, _DefaultDirectory);
            }           
        }

        /// <summary>
        /// Puts the same gradient on both the fill and the border of the second timer button.
        /// </summary>
        private void ChangeButton2Color()
        {
            LinearGradientBrush myBrush = CreateButtonGradient(184, 134, 11);
            timer2Button2.Background = myBrush;
            timer2Button2.BorderBrush = myBrush;
        }

        /// <summary>
        /// Right-click stops and resets the second timer and restores its black look.
        /// </summary>
        private void timer2Button2_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            _roastTimer2.Stop();
            _roastTimer2.Reset();
            _roastTimer2Started = false;
            ChangeButton2ColorBlack();
        }

        #endregion
        #region menu file

        //exit
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            CloseApplication();
        }

        /// <summary>
        /// Shutdown runs again in finally, so the application shuts down even when stopping
        /// acquisition throws.
        /// </summary>
        private void CloseApplication()
        {
            try
            {
                StopAllDataAcq();
                Application.Current.Shutdown();
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0050:" + ex.Message, _DefaultDirectory);            
            }
            finally
            {
                Application.Current.Shutdown();
            }
        }
        //bring up thermo settings dialog
        private void ThermocoupleSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A fresh form is built from the controller's current settings each time, so the
                // dialog opens showing the settings in force.
                InitializeThermocoupleSettingsForm();
                _thermocoupleSettingsForm.ShowDialog();
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0051:" + ex.Message, _DefaultDirectory);
            }           
        }

        /// <summary>
        /// Creates the settings form from the temperature controller's device name, units and COM
        /// port. It then passes the form to the controller's UpdateThermoForm and saves the
        /// controller's settings.
        /// </summary>
        private void InitializeThermocoupleSettingsForm()
        {
            try
            {
                string currentSelection = _temperatureController.GetDeviceName();
                ThermocoupleForm.ThermoUnits thermoUnits = _temperatureController.GetTypeOfUnits();
                string currentPort = _temperatureController.GetComPort();
                _thermocoupleSettingsForm = new ThermocoupleForm(currentSelection, thermoUnits, currentPort);
                _temperatureController.UpdateThermoForm(_thermocoupleSettingsForm);
                _temperatureController.SaveSettings();
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0052:" + ex.Message, _DefaultDirectory);
            }     
        }

        /// <summary>
        /// Stops acquisition before the window closes. A failure is logged and does not cancel the
        /// close.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                StopAllDataAcq();
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0225:" + ex.Message, _DefaultDirectory);
            }
        }

        /// <summary>
        /// Chart acquisition stops before the temperature controller does.
        /// </summary>
        private void StopAllDataAcq()
        {
            _chartController.StopDataAcq();
            _temperatureController.Stop();
        }

        /// <summary>
        /// Restarts both sources in the reverse order of stopping: the temperature controller stops
        /// first and starts last.
        /// </summary>
        private void MenuItemResetProbes_Click(object sender, RoutedEventArgs e)
        {
            _temperatureController.Stop();
            _chartController.StopDataAcq();
            _chartController.StartDataAcq(1);
            _temperatureController.Start();
        }

        //bring up laser settings form
        private void MenuItemLaserSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LaserForm laserSettingsForm = new LaserForm();
                laserSettingsForm.ShowDialog();
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0053:" + ex.Message, _DefaultDirectory);
            }           
        }
        #endregion

        #region Tabs

        private void MenuItemRefreshFiles_Click(object sender, RoutedEventArgs e)
        {
            DisplayFilesList(_CurrentDirectory);
        }
        private void MenuItemClearBaseline_Click(object sender, RoutedEventArgs e)
        {
            ClearBaseline();
        }
        #region track table
        private void TrackTableTab_GotFocus(object sender, RoutedEventArgs e)
        {
        }


        #endregion

        #region Track Details
        /// <summary>
        /// A null table empties the grid; otherwise the grid binds to the table's default view.
        /// </summary>
        private void LoadTrackTableDataGrid(DataTable dataPoints)
        {
            try
            {
                if (dataPoints == null)
                {
                    TrackTableDataGrid.ItemsSource = null;
                    return;
                }
                TrackTableDataGrid.ItemsSource = dataPoints.DefaultView;
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0054:" + ex.Message, _DefaultDirectory);
            }          
        }

        /// <summary>
        /// Each time the details tab loads, the track is replaced by a blank one. Before that, any
        /// roast in progress is stopped and saved, and the save prompt runs.
        /// </summary>
        private void DetailsTab_Loaded(object sender, RoutedEventArgs e)
        {
            NewTrack();
        }

        /// <summary>
        /// Prompts only when the current track is marked as changed, using a Windows Forms message
        /// box. Yes saves through SaveColorTrackFile. Either answer clears all three flags, so the
        /// prompt is not repeated for the same changes.
        /// </summary>
        private void AskToSaveChanges()
        {
            try
            {
                if (_IsCurrentTrackChanged == true)
                {
                    System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show("Do you want to save changes?", "Save Changes", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                    if (dr == System.Windows.Forms.DialogResult.Yes)
                    {
                        SaveColorTrackFile();
                    }
                    SetChangeFlags(false, false, false);
                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0055:" + ex.Message, _DefaultDirectory);
            }           
        }

        /// <summary>
        /// Ends any roast first, which saves it and sets _fileLoaded, and only then clears
        /// _fileLoaded, so a start is possible afterwards. The template is read without its values,
        /// so every detail starts blank. When the template has a DataPoints table, the chart and
        /// grid get the fresh table from InitializeTable instead of the template's points.
        /// </summary>
        private void NewTrack()
        {
            try
            {
                CheckAndStopIfRecording();
                HideBaselineNumbers();
                _fileLoaded = false;
                _roastTimer1.Reset();
                _roastTimer2.Reset();
                AskToSaveChanges(); 
                string track = "ColorTrack-Realtime";
                string file = "DefaultTrackFile.xml";
                _CurrentTrackDataSet = InitializeTrack(track, file, false);
                if (_CurrentTrackDataSet.Tables["DataPoints"] != null)
                {
                    DataTable emptyDataPoints = _chartController.InitializeTable();
                    _chartController.LoadNewFileDataPoints(emptyDataPoints);
                    LoadTrackTableDataGrid(emptyDataPoints);
                }

                else
                {
                    LoadTrackTableDataGrid(null);
                }
                _baselineLoaded = false;
                ChangeButton1ToStoppedStyle();
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0056:" + ex.Message, _DefaultDirectory);
            }          
        }

        private void HideBaselineNumbers()
        {
            laserNumber1Baseline.Visibility = Visibility.Hidden;
            drumTemp1Baseline.Visibility = Visibility.Hidden;
            exhaustTemp1Baseline.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Like NewTrack, but it prompts whenever points have changed or the title names a file,
        /// and does nothing when neither holds. It neither stops a roast nor resets the timers.
        /// </summary>
        private void NewTrackStartClick()
        {
            try
            {
                if (_IsDataPointsChanged == true || Title != "ColorTrack-Realtime")
                {
                    System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show("Do you want to save changes?", "Save Changes", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                    if (dr == System.Windows.Forms.DialogResult.Yes)
                    {
                        SaveColorTrackFile();
                    }
                    SetChangeFlags(false, false, false);
                    string track = "ColorTrack-Realtime";
                    string file = "DefaultTrackFile.xml";

                    _CurrentTrackDataSet = InitializeTrack(track, file, false);
                    _baselineLoaded = false;
                    if (_CurrentTrackDataSet.Tables["DataPoints"] != null)
                    {
                        DataTable emptyDataPoints = _chartController.InitializeTable();
                        _chartController.LoadNewFileDataPoints(emptyDataPoints);
                        LoadTrackTableDataGrid(emptyDataPoints);
                    }

                    else
                    {
                        LoadTrackTableDataGrid(null);
                    }
                }
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0057:" + ex.Message, _DefaultDirectory);
            }           
        }

        /// <summary>
        /// Stopping also saves the roast, through SaveFileAfterStop.
        /// </summary>
        private void CheckAndStopIfRecording()
        {
            if (_StartRecording == true)
            {
                StopDataAcqRoastTimer();
            }
        }

        private void SetChangeFlags(bool currentTrack, bool datapoints, bool details)
        {
            _IsCurrentTrackChanged = currentTrack;
            _IsDataPointsChanged = datapoints;
            _IsDetailsChanged = details;
        }

        /// <summary>
        /// Refuses while a roast is recording. Otherwise it loads the file with its values, hands
        /// its DataPoints table to the chart and the grid, and restores the saved roast time into
        /// the timer label. It also marks the file as loaded, so a start needs a new track first.
        /// The title has one space after the prefix, and GetCurrentFileName later turns it back
        /// into a path in the current folder.
        /// </summary>
        private void OpenFile(string filename)
        {
            try
            {
                if (_StartRecording == false)
                {
                    HideBaselineNumbers();
                    CheckAndStopIfRecording();

                _CurrentTrackDataSet = null;
                string track = "ColorTrack-Realtime " + System.IO.Path.GetFileName(filename);

                _CurrentTrackDataSet = InitializeTrack(track, filename, true);
                if (_CurrentTrackDataSet.Tables["DataPoints"] != null)
                {
                    _chartController.LoadNewFileDataPoints(_CurrentTrackDataSet.Tables["DataPoints"]);
                    LoadTrackTableDataGrid(_CurrentTrackDataSet.Tables["DataPoints"]);
                }
                // Only the current-track flag is cleared; the other two keep their values.
                SetChangeFlags(false, _IsDataPointsChanged, _IsDetailsChanged);
                _baselineLoaded = false;
                roastTimer1.Content = GetPermDataValue("RoastTime");
                // A blank saved roast time shows as 00:00.0.
                roastTimer1.Content = ((string)roastTimer1.Content == "") ? "00:00.0" : roastTimer1.Content;
                ChangeButton1ToStartedStyle();
                _fileLoaded = true;
                CheckAxis();
                }
                else
                {
                    MessageBox.Show("Cannot open file while recording", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0058:" + ex.Message, _DefaultDirectory);
            }           
        }

        private void CheckAxis()
        {
            _chartController.InitializeChart();
        }

        /// <summary>
        /// Loads the file through the chart controller, then rebuilds _MetaDataCollection with the
        /// PermDetails rows first and the ColorTrackMetaData rows after. It binds the collection to
        /// dataGrid1, clears the chart table and sets the title. With readValues false every value
        /// is blank, as for a new track; with readValues true the stored values come in and "empty"
        /// becomes blank again. When the file lacks either table, the collection stays empty and
        /// the title is left as it was. When LoadXML throws, the failure is logged and the previous
        /// DataSet is returned.
        /// </summary>
        private DataSet InitializeTrack(string title, string file, bool readValues)
        {
            try
            {
                if (dataTableMetaData != null && dataTablePermanentMetaData != null)
                {
                    dataTableMetaData.Clear();
                    dataTablePermanentMetaData.Clear();
                }
                _MetaDataCollection.Clear();
                trackFileTables = _chartController.LoadXML(file);
                dataTableMetaData = trackFileTables.Tables["ColorTrackMetaData"];
                dataTablePermanentMetaData = trackFileTables.Tables["PermDetails"];
                if (dataTableMetaData != null && dataTablePermanentMetaData != null)
                {
                    for (int i = 0; i < dataTablePermanentMetaData.Rows.Count; i++)
                    {
                        string value = "";
                        // The casts need string cells. A DBNull cell throws, and the failure is
                        // logged, leaving the collection only partly built.
                        string detail = (string)dataTablePermanentMetaData.Rows[i].ItemArray[(int)ItemArray.Detail];
                        if (readValues == true)
                        {
                            value = (string)dataTablePermanentMetaData.Rows[i].ItemArray[(int)ItemArray.PermValue];
                            value = (value == "empty") ? "" : value;
                        }
                        _MetaDataCollection.Add(new MetaData(detail, value, true, detail));
                    }



                    for (int i = 0; i < dataTableMetaData.Rows.Count; i++)
                    {
                        string value = "";
                        string detail = (string)dataTableMetaData.Rows[i].ItemArray[(int)ItemArray.Detail];
                        if (readValues == true)
                        {
                            value = (string)dataTableMetaData.Rows[i].ItemArray[(int)ItemArray.Data];
                            value = (value == "empty") ? "" : value;
                        }
                        
                        _MetaDataCollection.Add(new MetaData(detail, value));
                    }

                    dataGrid1.ItemsSource = _MetaDataCollection;
                    _chartController.ClearTable();
                    this.Title = title;

                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0059:" + ex.Message, _DefaultDirectory);
            }

            return trackFileTables;
        }

        /// <summary>
        /// Refused during a roast. Otherwise it drops the fixed axis, unchecks Full View, and
        /// empties the baseline collection, the baseline tables and the chart's baseline points. It
        /// then rebinds the data points grid to the chart's current table.
        /// </summary>
        private void ClearBaseline()
        {
            if (_StartRecording == false)
            {
                _chartController.RemoveFixedAxis();
                // When the item was checked, unchecking it also raises MenuItemFullView_Unchecked.
                MenuItemFullView.IsChecked = false;
                

                if (_MetaDataCollectionBaseline != null)
                {
                    _MetaDataCollectionBaseline.Clear();
                }
                if (dtMetaDataBaseline != null)
                {
                    dtMetaDataBaseline.Clear();
                }
                if (dtPermMetaDataBaseline != null)
                {
                    dtPermMetaDataBaseline.Clear();
                }
                if (dsFileTablesBaseline != null)
                {
                    dsFileTablesBaseline.Clear();
                }
                _chartController.ClearBaseLineDataPoints();
                ReloadTrackTableDataGridSource();

                _baselineLoaded = false;
            }

            else
            {
                MessageBox.Show("Cannot change baseline during roast.", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        /// <summary>
        /// Baseline twin of InitializeTrack. It loads the file, rebuilds
        /// _MetaDataCollectionBaseline in the same permanent-then-metadata order and binds it to
        /// DataGridBaselineMetaData. It has no catch, so a load failure reaches
        /// useAsBaselineItem_Click, which shows it.
        /// </summary>
        private DataSet InitializeBaselineMetaData(string title, string file, bool readValues)
        {
            if (dtMetaDataBaseline != null || dtPermMetaDataBaseline != null)
            {
                dtMetaDataBaseline.Clear();
                dtPermMetaDataBaseline.Clear();
            }
            _MetaDataCollectionBaseline.Clear();
            dsFileTablesBaseline = _chartController.LoadXML(file);
            dtMetaDataBaseline = dsFileTablesBaseline.Tables["ColorTrackMetaData"];
            dtPermMetaDataBaseline = dsFileTablesBaseline.Tables["PermDetails"];
            if (dtMetaDataBaseline != null && dtPermMetaDataBaseline != null)
            {


                for (int i = 0; i < dtPermMetaDataBaseline.Rows.Count; i++)
                {
                    string value = "";
                    string detail = (string)dtPermMetaDataBaseline.Rows[i].ItemArray[(int)ItemArray.Detail];
                    if (readValues == true)
                    {
                        value = (string)dtPermMetaDataBaseline.Rows[i].ItemArray[(int)ItemArray.PermValue];
                        value = (value == "empty") ? "" : value;
                    }
                    _MetaDataCollectionBaseline.Add(new MetaData(detail, value, true, detail));
                }



                for (int i = 0; i < dtMetaDataBaseline.Rows.Count; i++)
                {
                    string value = "";
                    string detail = (string)dtMetaDataBaseline.Rows[i].ItemArray[(int)ItemArray.Detail];
                    if (readValues == true)
                    {
                        value = (string)dtMetaDataBaseline.Rows[i].ItemArray[(int)ItemArray.Data];
                        value = (value == "empty") ? "" : value;
                    }
                   
                    _MetaDataCollectionBaseline.Add(new MetaData(detail, value));
                }

              DataGridBaselineMetaData.ItemsSource = _MetaDataCollectionBaseline;
             }

            return dsFileTablesBaseline;

        }

        #endregion

        #region file operations
        private void button2_Click_1(object sender, RoutedEventArgs e)
        {
            OpenFileDialogWindow();
        }

        /// <summary>
        /// Adds a blank, non-permanent detail row. It reaches the table only when
        /// AddOrUpdateMetaData runs at the next save.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            _MetaDataCollection.Add(new MetaData("", ""));        
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// The current file path is recovered from the window title. A title of
        /// "ColorTrack-Realtime Kenya.xml" yields _CurrentDirectory + "\Kenya.xml". The trim also
        /// removes the extra space left by the two-space title that SaveFileAfterStop sets. Any
        /// change to the title format must keep the "ColorTrack-Realtime " prefix. The bare title
        /// of a new track names no file and yields "".
        /// </summary>
        private string GetCurrentFileName()
        {
            if (Title == "ColorTrack-Realtime") return "";
            string CurrentFile = Title;
            CurrentFile = CurrentFile.Replace("ColorTrack-Realtime ", "");
            CurrentFile = CurrentFile.Trim();
            CurrentFile = _CurrentDirectory + "\\" + CurrentFile;
            return CurrentFile;
        }

        /// <summary>
        /// Saves over the file named in the title. When the title names no file, it saves to a new
        /// Untitled_ColorTrack file stamped with the time and date. Permanent values are copied
        /// into PermDetails, the metadata table is rebuilt from the collection, blanks become
        /// "empty", the flags are cleared, and the chart controller writes both tables along with
        /// the points. Unlike the save at stop, it leaves _fileLoaded unchanged.
        /// </summary>
        private void SaveColorTrackFile()
        {
            string filepath = GetCurrentFileName();

            if (filepath == "")
            {
                filepath = _CurrentDirectory + "\\Untitled_ColorTrack" + DateTime.Now.ToString("HH.mm.ss MM-dd-yyyy") + ".xml";
            }

            try
            {
                foreach (MetaData m in _MetaDataCollection)
                {
                    if (m.Permanent == true)
                    {
                        UpdatePermData(m);
                    }
                }
                AddOrUpdateMetaData(_MetaDataCollection);
                SubstituteEmptyStrings();
                SetChangeFlags(false, false, false);
                _chartController.SaveXML(dataTablePermanentMetaData, dataTableMetaData, filepath);
                DisplayFilesList(_CurrentDirectory);
                this.Title = "ColorTrack-Realtime " + System.IO.Path.GetFileName(filepath);

            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0060:" + ex.Message, _DefaultDirectory);
            }          
        }

        /// <summary>
        /// Writes the value into every PermDetails row whose detail equals PermanentName, so
        /// duplicate rows all receive it. A name with no matching row changes nothing.
        /// </summary>
        private void UpdatePermData(MetaData data)
        {
            try
            {
                for (int i = 0; i < dataTablePermanentMetaData.Rows.Count; i++)
                {
                    if ((string)dataTablePermanentMetaData.Rows[i].ItemArray[(int)ItemArray.Detail] == data.PermanentName)
                    {
                        DataRow dr = dataTablePermanentMetaData.Rows[i];
                        dr[(int)ItemArray.PermValue] = data.Value;
                    }
                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0061:" + ex.Message, _DefaultDirectory);
            }         
        }

        /// <summary>
        /// Rebuilds the metadata table from scratch in collection order, so the rows match the grid
        /// exactly after rows are deleted or added there. The name and ColorTrackMetaData_Text
        /// columns must exist; data and units are blanked only when the file has them. A failure
        /// partway through is logged and leaves the table with the rows added so far.
        /// </summary>
        private void AddOrUpdateMetaData(ObservableCollection<MetaData> collection)
        {
            try
            {
                dataTableMetaData.Clear();
                foreach (MetaData data in collection)
                {
                    if (data.Permanent == false)
                    {
                        DataRow row = dataTableMetaData.NewRow();
                        row["name"] = data.Detail;
                        if(dataTableMetaData.Columns.Contains("data"))
                        row["data"] = "";
                        if (dataTableMetaData.Columns.Contains("units"))
                            row["units"] = "";
                        row["ColorTrackMetaData_Text"] = data.Value;
                        dataTableMetaData.Rows.Add(row);
                    }
                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0062:" + ex.Message, _DefaultDirectory);
            }         
        }

        private bool InCollection(ObservableCollection<MetaData> collection, string Detail)
        {
            foreach (MetaData data in collection)
            {
                if (data.Detail == Detail)
                {
                    return true;
                }
            }

            return false;
        }




        /// <summary>
        /// Asks to save first. It then shows a single-selection dialog that starts in the default
        /// folder rather than the current one, and opens the chosen file. The data points flag is
        /// set afterwards whether or not a file was opened.
        /// </summary>
        public void OpenFileDialogWindow()
        {
            AskToSaveChanges();

            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "ColorTrack Files(*.xml)|*.xml|All files (*.*)|*.*";
            dlg.CheckFileExists = true;
            dlg.Multiselect = false;
            dlg.Title = "Open ColorTrack-Realtime Files";
            dlg.InitialDirectory = _DefaultDirectory;

            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string[] files = dlg.FileNames;
                string[] sfiles = dlg.SafeFileNames;
                // SafeFileNames is checked only for being non-empty; the full path comes from
                // FileNames.
                if (sfiles.Length > 0)
                {
                    OpenFile(files[0]);
                }
                

            }
            SetChangeFlags(_IsCurrentTrackChanged, true, _IsDetailsChanged);
        }



        #endregion

        #endregion

        #region other menu ops

        private void New_Click(object sender, RoutedEventArgs e)
        {
            NewTrack();
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialogWindow();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            SaveColorTrackFile();
        }

        /// <summary>
        /// Creates the saved default folder when it is absent; a failure is only logged.
        /// </summary>
        private void CreateColorTracksDirectory()
        {
            try
            {
                if (!System.IO.Directory.Exists(_DefaultDirectory))
                {
                    System.IO.Directory.CreateDirectory(_DefaultDirectory);
                }
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0063:" + ex.Message, _DefaultDirectory);
            }              
        }

        //save the settings
        public void SaveSettings()
        {
            Properties.Settings.Default.DefaultTrackDirectory = _DefaultDirectory;
            // Save writes every user setting, including the start count raised in
            // StartDataAcqRoastTimer.
            Properties.Settings.Default.Save();
        }

        public void LoadSavedSettings()
        {
            _DefaultDirectory = Properties.Settings.Default.DefaultTrackDirectory;
        }

        //bring up color settings dialog and display current settings
        private void ColorTrackSettings_Click(object sender, RoutedEventArgs e)
        {
            // A new Options dialog is created for each use, with both of its events wired before
            // it is shown modally.
            _OptionsForm = new Options(_DefaultDirectory);
            _OptionsForm.OnChangeDefaultDirectory += new System.EventHandler<SenderEventArgs>(OnChangeDefaultDirectory);
            _OptionsForm.OnChangeAxisMaxValues += new System.EventHandler<SenderEventArgs>(this._OptionsForm_OnChangeAxisMaxValues);
            _OptionsForm.ShowDialog();
        }

        /// <summary>
        /// New axis maxima take effect only while Full View is on. The fixed axis is then removed
        /// and set again, with e.num as the laser maximum and e.num2 as the temperature maximum.
        /// </summary>
        void _OptionsForm_OnChangeAxisMaxValues(object sender, SenderEventArgs e)
        {
            float laser = (float)e.num;
            float temp = (float)e.num2;
            if (MenuItemFullView.IsChecked)
            {
                _chartController.RemoveFixedAxis();
                _chartController.SetFixedAxis(laser, temp);
            }
        }

        /// <summary>
        /// Changes the default folder and the panel controller's folder, but not _CurrentDirectory,
        /// and it does not reload the list.
        /// </summary>
        private void OnChangeDefaultDirectory(object sender, SenderEventArgs e)
        {

            _DefaultDirectory = e.msg;
            _trackPanelController.UpdateDefaultDirectory(_DefaultDirectory);

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        #endregion
        /// <summary>
        /// Empties the list, then asks the panel controller to enumerate path. The entries arrive
        /// one at a time through _trackPanelController_OnPanelLoaded and are added on the
        /// dispatcher.
        /// </summary>
        private void DisplayFilesList(string path)
        {
            TrackPanelCollection.Clear();
            _trackPanelController.GetTrackPanelCollection(path);
        }

        /// <summary>
        /// Builds a track entry from the file's DataSet. It returns null, which leaves the file out
        /// of the list, when the file lacks the ColorTrackMetaData or PermDetails table. The first
        /// three PermDetails rows supply the labels from column 0 and the values from column 1,
        /// with DBNull shown as n/a; with fewer than three rows these fields stay unset. The
        /// incoming trackPanel argument is replaced and never read.
        /// </summary>
        private TrackPanelDisplayInfo SetupPanelDataTrack(TrackPanelDisplayInfo trackPanel,  TrackPanelData trackPanelData)
        {
            DataSet importedData = trackPanelData.fileList;
            trackPanel = new TrackPanelDisplayInfo();
            trackPanel.trackPanelButtonType = TrackPanelButtonType.Track;
            try
            {
                DataTable permDetails = importedData.Tables["PermDetails"];

                if (this.GetFieldListFromDataSet(importedData) != null && permDetails != null)
                {
                    trackPanel.fieldList = this.GetFieldListFromDataSet(importedData);
                    trackPanel.filename = trackPanelData.filename;
                    trackPanel.parsedFilename = Path.GetFileName(trackPanelData.filename);
                    //set track info labels and values
                    if (permDetails.Rows.Count >= 3)
                    {
                        trackPanel.field1 = (permDetails.Rows[0].ItemArray[0] != DBNull.Value) ? permDetails.Rows[0].ItemArray[0].ToString() : "n/a";
                        trackPanel.field2 = (permDetails.Rows[1].ItemArray[0] != DBNull.Value) ? permDetails.Rows[1].ItemArray[0].ToString() : "n/a";
                        trackPanel.field3 = (permDetails.Rows[2].ItemArray[0] != DBNull.Value) ? permDetails.Rows[2].ItemArray[0].ToString() : "n/a";

                        if (permDetails.Rows[0].ItemArray.Length >= 2 && permDetails.Rows[1].ItemArray.Length >= 2 && permDetails.Rows[2].ItemArray.Length >= 2)
                        {
                            trackPanel.value1 = (permDetails.Rows[0].ItemArray[1] != DBNull.Value) ? permDetails.Rows[0].ItemArray[1].ToString() : "n/a";
                            trackPanel.value2 = (permDetails.Rows[1].ItemArray[1] != DBNull.Value) ? permDetails.Rows[1].ItemArray[1].ToString() : "n/a";
                            trackPanel.value3 = (permDetails.Rows[2].ItemArray[1] != DBNull.Value) ? permDetails.Rows[2].ItemArray[1].ToString() : "n/a";
                        }
                    }
                }
                else
                {
                    trackPanel = null;
                }
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0064:" + ex.Message, _DefaultDirectory);
            }         

            return trackPanel;
        }

        /// <summary>
        /// The button name is the last path segment: C:\Tracks\Spring gives Spring, and a path
        /// ending in a separator gives an empty name.
        /// </summary>
        private static TrackPanelDisplayInfo SetupPanelDataDirectory(TrackPanelDisplayInfo trackPanel, TrackPanelData trackPanelData)
        {
            trackPanel = new TrackPanelDisplayInfo();
            string directoryFullName = trackPanelData.directoryName;
            string[] dirParams = directoryFullName.Split(Path.DirectorySeparatorChar);
            if (dirParams.Length > 0)
            {
                trackPanel.ButtonName = dirParams[dirParams.Length - 1];
            }
            else
            {
                trackPanel.ButtonName = "n/a";
            }

            trackPanel.trackPanelButtonType = TrackPanelButtonType.Directory;
            trackPanel.directoryName = trackPanelData.directoryName;
            return trackPanel;
        }

        private static TrackPanelDisplayInfo SetupPanelDataNewTrack(TrackPanelDisplayInfo trackPanel)
        {
            return new TrackPanelDisplayInfo { ButtonName = "New Track", trackPanelButtonType = TrackPanelButtonType.NewTrack };
        }

        private static TrackPanelDisplayInfo SetupPanelDataUpOneLevel(TrackPanelDisplayInfo trackPanel)
        {
            return new TrackPanelDisplayInfo { ButtonName = "Up One Level", trackPanelButtonType = TrackPanelButtonType.UpOneLevel };
        }

        /// <summary>
        /// Lists the ColorTrackMetaData rows as detail and value pairs. A row with fewer than three
        /// columns gets the value "empty", and stored "empty" markers are kept rather than turned
        /// into blanks. Returns null when the table is absent or reading it fails.
        /// </summary>
        private ObservableCollection<MetaData> GetFieldListFromDataSet(DataSet ds)
        {
            ObservableCollection<MetaData> trackPanelFields = new ObservableCollection<MetaData>();
            DataTable dataTable = null;

            try
            {
                dataTable = ds.Tables["ColorTrackMetaData"];
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0065:" + ex.Message, _DefaultDirectory);
            }

            if (dataTable == null)
            {
                return null;
            }

            try
            {
                if (dataTable.TableName == "ColorTrackMetaData")
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        string detail = dataTable.Rows[i].ItemArray[(int)ItemArray.Detail].ToString();
                        string value = "empty";

                        if (dataTable.Rows[i].ItemArray.Length >= 3)
                        {
                            value = dataTable.Rows[i].ItemArray[(int)ItemArray.Data].ToString();
                        }
                        MetaData md = new MetaData(detail, value);
                        trackPanelFields.Add(md);
                    }

                    return trackPanelFields;
                }
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0066:" + ex.Message, _DefaultDirectory);
            }         

            return null;
        }

        /// <summary>
        /// Dispatches on the selected entry's type; a double-click with nothing selected does
        /// nothing.
        /// </summary>
        private void listBoxColorTracks_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TrackPanelDisplayInfo selectedItem = listBoxColorTracks.SelectedItem as TrackPanelDisplayInfo;
            
            if(selectedItem == null){return;}

            if (selectedItem.trackPanelButtonType == TrackPanelButtonType.UpOneLevel)
            {
                ProcessDblClkUpOneLevel();
            }
            else if(selectedItem.trackPanelButtonType == TrackPanelButtonType.NewTrack)
            {
                ProcessDblClkNewTrack();
            }
            else if (selectedItem.trackPanelButtonType == TrackPanelButtonType.Directory)
            {
                ProcessDblClkDirectory(selectedItem);
            }
            else if(selectedItem.trackPanelButtonType == TrackPanelButtonType.Track)
            {
                ProcessDblClkTrack(selectedItem);
            }
        }

        private void ProcessDblClkNewTrack()
        {
            NewTrack();
        }

        /// <summary>
        /// The save prompt and the new title are skipped during a roast, and OpenFile then refuses
        /// to open.
        /// </summary>
        private void ProcessDblClkTrack(TrackPanelDisplayInfo selectedItem)
        {
            if (_StartRecording == false)
            {
                AskToSaveChanges();
            }
            string filename = selectedItem.filename;
            string filenameParsed = Path.GetFileName(filename);
            if (_StartRecording == false)
                this.Title = "ColorTrack-Realtime " + System.IO.Path.GetFileName(filenameParsed);
            OpenFile(filename);
        }

        /// <summary>
        /// Moves browsing into the directory. _DefaultDirectory is untouched, so the default folder
        /// saved on close does not follow navigation.
        /// </summary>
        private void ProcessDblClkDirectory(TrackPanelDisplayInfo selectedItem)
        {
            string directory = selectedItem.directoryName;
            if (directory != null)
            {
                this._CurrentDirectory = directory;
                _trackPanelController.UpdateDefaultDirectory(_CurrentDirectory);
                DisplayFilesList(_CurrentDirectory);

            }
        }

        /// <summary>
        /// At a root folder GetParent returns null, and browsing stays where it is.
        /// </summary>
        private void ProcessDblClkUpOneLevel()
        {
            try
            {
                DirectoryInfo upOneLevel = System.IO.Directory.GetParent(_CurrentDirectory);
                if (upOneLevel != null)
                {
                    this._CurrentDirectory = upOneLevel.FullName;
                    this._trackPanelController.UpdateDefaultDirectory(_CurrentDirectory);
                    DisplayFilesList(_CurrentDirectory);
                }

            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog(ex.Message);
            }         
        }

        /// <summary>
        /// Any edit in the details grid marks the track and its details as changed.
        /// </summary>
        private void dataGrid1_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            SetChangeFlags(true, _IsDataPointsChanged, true);
        }
        /// <summary>
        /// Any edit in the points grid marks the track and its points as changed.
        /// </summary>
        private void TrackTableDataGrid_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            SetChangeFlags(true, true, _IsDetailsChanged);
        }

        /// <summary>
        /// handle panel load event raised by trackPanelController
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">continue processing panel data into custom structure for databinding to listboxItem control</param>
        void _trackPanelController_OnPanelLoaded(object sender, PanelEventArgs e)
        {
            TrackPanelDisplayInfo trackPanel = null;
            TrackPanelData trackPanelData = e.trackPanelData;
            if (trackPanelData.trackPanelButton == TrackPanelButtonType.UpOneLevel)
            {
                trackPanel = SetupPanelDataUpOneLevel(trackPanel);
            }
            else if (trackPanelData.trackPanelButton == TrackPanelButtonType.NewTrack)
            {
                trackPanel = SetupPanelDataNewTrack(trackPanel);
            }
            else if (trackPanelData.trackPanelButton == TrackPanelButtonType.Directory)
            {
                trackPanel = SetupPanelDataDirectory(trackPanel, trackPanelData);
            }
            else if (trackPanelData.trackPanelButton == TrackPanelButtonType.Track)
            {
                trackPanel = SetupPanelDataTrack(trackPanel, trackPanelData);
            }

            // Entries that could not be built come back as null and are skipped.
            if (trackPanel != null)
            {
                AddPanelToListBox(trackPanel);
            }
        }

        /// <summary>
        /// BeginInvoke queues the add on the window's dispatcher, so panel events raised off the UI
        /// thread still change TrackPanelCollection, which is bound to the list box, only on the UI
        /// thread.
        /// </summary>
        private void AddPanelToListBox(TrackPanelDisplayInfo trackPanel)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                    () =>
                    {
                        TrackPanelCollection.Add(trackPanel);
                        AddContextMenuToPanel();
                    }));
        }

        /// <summary>
        /// Builds a new menu and assigns it to the whole list box each time an entry is added. The
        /// single menu acts on whichever entry is selected.
        /// </summary>
        private void AddContextMenuToPanel()
        {
            try
            {
                ContextMenu cm = new ContextMenu();

                //default foreground for context menu is white
                cm.Foreground = System.Windows.Media.Brushes.Black;

                MenuItem mi1 = new MenuItem();
                mi1.Header = "Delete";
                mi1.Click += new RoutedEventHandler(deleteItem_Click);
                cm.Items.Add(mi1);

                MenuItem mi2 = new MenuItem();
                mi2.Header = "Rename";
                mi2.Click += new RoutedEventHandler(renameItem_Click);
                cm.Items.Add(mi2);

                //add use as baseline context menu to real time tab control
                MenuItem mi3 = new MenuItem();
                mi3.Header = "Use as baseline";
                mi3.Click += new RoutedEventHandler(useAsBaselineItem_Click);
                cm.Items.Add(mi3);

                listBoxColorTracks.ContextMenu = cm;
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0067:" + ex.Message, _DefaultDirectory);
            }         
        }

        /// <summary>
        /// Loads the selected track as the baseline. Axes are reset and any old baseline is cleared
        /// before the new details and points load. The grid is then rebound, the fixed axis is set
        /// from the saved maxima, and Full View is checked, which raises its Checked handler. New
        /// Track and Up One Level entries are ignored. With nothing selected, the null reference is
        /// caught, shown and logged.
        /// </summary>
        void useAsBaselineItem_Click(object sender, RoutedEventArgs e)
        {
            TrackPanelDisplayInfo selectedPanel = listBoxColorTracks.SelectedItem as TrackPanelDisplayInfo;

            try
            {
                if (selectedPanel.trackPanelButtonType != TrackPanelButtonType.NewTrack && selectedPanel.trackPanelButtonType != TrackPanelButtonType.UpOneLevel)
                {
                    //reset axis to default values 
                    _chartController.InitializeChart();
                    ClearBaseline();
                    _chartController.ClearEmptyDataPointsTableRows();
                    DataSet baselineData = InitializeBaselineMetaData("", selectedPanel.filename, true);
                    _chartController.LoadBaseLineDataPoints(baselineData.Tables["DataPoints"]);
                    ReloadTrackTableDataGridSource();

                    _baselineLoaded = true;
                    _chartController.SetFixedAxis(Properties.Settings.Default.MaxLaser, Properties.Settings.Default.MaxTemp);
                    MenuItemFullView.IsChecked = true;
                    _chartController.AddAxisY2ToThermoSeries();

                }
            }
            
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
                Utilities.WriteToLog("0068:" + ex.Message, _DefaultDirectory);
            }         
        }

        /// <summary>
        /// Renaming a directory updates its entry and reloads the list. Renaming a track updates
        /// the entry's path and shown name in place and refreshes the items without reloading. In
        /// both cases the dialog supplies the new full path.
        /// </summary>
        private void renameItem_Click(object sender, RoutedEventArgs e)
        {
            TrackPanelDisplayInfo selectedPanel = listBoxColorTracks.SelectedItem as TrackPanelDisplayInfo;
            TrackPanelDisplayInfo trackPanel = FindTrackPanel(selectedPanel);

            try
            {
                if (selectedPanel.trackPanelButtonType != TrackPanelButtonType.NewTrack && selectedPanel.trackPanelButtonType != TrackPanelButtonType.UpOneLevel)
                {
                    if (selectedPanel.trackPanelButtonType == TrackPanelButtonType.Directory)
                    {
                        RenameForm newDirectoryName = new RenameForm(selectedPanel.trackPanelButtonType, selectedPanel.directoryName);
                        bool? newDirName = newDirectoryName.ShowDialog();
                        if (newDirName != null && newDirName == true)
                        {
                            trackPanel.directoryName = newDirectoryName.newDirectoryNameFullPath;
                            DisplayFilesList(_CurrentDirectory);
                        }
                    }
                    else if (selectedPanel.trackPanelButtonType == TrackPanelButtonType.Track)
                    {
                        RenameForm newFileName = new RenameForm(selectedPanel.trackPanelButtonType, selectedPanel.filename);
                        bool? nameChanged = newFileName.ShowDialog();
                        if (nameChanged != null && nameChanged == true)
                        {
                            trackPanel.filename = newFileName.newFileNameFullPath;
                            trackPanel.parsedFilename = Path.GetFileName(newFileName.newFileNameFullPath);
                            listBoxColorTracks.Items.Refresh();
                        }
                    }
                }
            }
            
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
                Utilities.WriteToLog("0069:" + ex.Message, _DefaultDirectory);
            }          
        }

        /// <summary>
        /// Deletes the selected directory or track from disk and only then removes its entry, so a
        /// failed delete leaves the entry in place and shows the error. Directory.Delete without
        /// the recursive flag throws for a folder that is not empty.
        /// </summary>
        private void deleteItem_Click(object sender, RoutedEventArgs e)
        {
            TrackPanelDisplayInfo selectedPanel = listBoxColorTracks.SelectedItem as TrackPanelDisplayInfo;
            TrackPanelDisplayInfo trackPanel = FindTrackPanel(selectedPanel);

            try
            {
                if (selectedPanel.trackPanelButtonType != TrackPanelButtonType.NewTrack && selectedPanel.trackPanelButtonType != TrackPanelButtonType.UpOneLevel)
                {
                    if (selectedPanel.trackPanelButtonType == TrackPanelButtonType.Directory)
                    {
                        System.IO.Directory.Delete(selectedPanel.directoryName);
                        TrackPanelCollection.Remove(trackPanel);
                    }
                    if (selectedPanel.trackPanelButtonType == TrackPanelButtonType.Track)
                    {
                        System.IO.File.Delete(selectedPanel.filename);
                        TrackPanelCollection.Remove(trackPanel);
                    }
                }
            }
            
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
                Utilities.WriteToLog("0070:" + ex.Message, _DefaultDirectory);
            }         
        }
        /// <summary>
        /// Looks up the selected entry in TrackPanelCollection by == comparison; returns null when
        /// it is not there.
        /// </summary>
        private TrackPanelDisplayInfo FindTrackPanel(TrackPanelDisplayInfo selectedPanel)
        {
            foreach (TrackPanelDisplayInfo trackPanel in this.TrackPanelCollection)
            {
                if (trackPanel == selectedPanel)
                {
                    return trackPanel;
                }
            }

            return null;
        }
        /// <summary>
        /// Places the dialog so that its bottom-right corner meets the main window's bottom-right
        /// corner. It passes the dialog the main timer's elapsed minutes and seconds, and routes
        /// its OnAddGas event straight to the chart controller.
        /// </summary>
        private void AddGasButton_Click(object sender, RoutedEventArgs e)
        {
            double _mainWindowBottom = this.Top + this.Height;
            double _mainWindowRight = this.Left + this.Width;
            double _elapsedMin = _roastTimer1.GetElapsedTimeMin();
            double _elapsedSec = _roastTimer1.GetElapsedTimeSec();
            _addGasForm = new AddGasForm(_elapsedMin, _elapsedSec);
            _addGasForm.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            _addGasForm.Top = _mainWindowBottom - _addGasForm.Height;
            _addGasForm.Left = _mainWindowRight - _addGasForm.Width;
            _addGasForm.OnAddGas += new System.EventHandler<SenderEventArgs>(_chartController.OnAddGasNumber);
            _addGasForm.ShowDialog();
        }

        /// <summary>
        /// Air counterpart of AddGasButton_Click, with OnAddAir routed to the chart controller.
        /// </summary>
        private void AddAirButton_Click(object sender, RoutedEventArgs e)
        {
            double _mainWindowBottom = this.Top + this.Height;
            double _mainWindowRight = this.Left + this.Width;
            double _elapsedMin = _roastTimer1.GetElapsedTimeMin();
            double _elapsedSec = _roastTimer1.GetElapsedTimeSec();
            _addAirForm = new AddAirForm(_elapsedMin, _elapsedSec);
            _addAirForm.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            _addAirForm.Top = _mainWindowBottom - _addAirForm.Height;
            _addAirForm.Left = _mainWindowRight - _addAirForm.Width;
            _addAirForm.OnAddAir += new System.EventHandler<SenderEventArgs>(_chartController.OnAddAirNumber);
            _addAirForm.ShowDialog();
        }

        /// <summary>
        /// The selected cells are copied first, because removing rows changes SelectedCells during
        /// the loop. When several cells belong to one row, the row is removed once and the later
        /// Remove calls find nothing. Permanent rows can be removed here as well.
        /// </summary>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            IList<System.Windows.Controls.DataGridCellInfo> info = new List<System.Windows.Controls.DataGridCellInfo>(dataGrid1.SelectedCells);
            if (info != null)
            {
                foreach (System.Windows.Controls.DataGridCellInfo cell in info)
                {
                    MetaData first = cell.Item as MetaData;
                    _MetaDataCollection.Remove(first);
                }
            }
        }

        /// <summary>
        /// The list is reloaded after the dialog closes, whatever its result.
        /// </summary>
        private void newFolderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NewFolderForm newFolder = new NewFolderForm(_CurrentDirectory);
                newFolder.ShowDialog();
                DisplayFilesList(_CurrentDirectory);
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0071:" + ex.Message, _DefaultDirectory);
            }          
        }

        /// <summary>
        /// Each keystroke puts a new filter, built from the text, on the list's default view, which
        /// filters again at once.
        /// </summary>
        private void TextBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sortString = TextBoxSearch.Text;
            ListCollectionView poitems = CollectionViewSource.GetDefaultView(listBoxColorTracks.ItemsSource) as ListCollectionView;
            if (poitems != null)
            {
                TrackPanelFilter filter = new TrackPanelFilter(sortString);
                poitems.Filter = filter.FilterItem;
            }
        }

        /// <summary>
        /// Checkbox n shows or hides chart series n minus 1. The null check covers Checked or
        /// Unchecked events raised before InitializeChart has run.
        /// </summary>
        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.UnHideSeries(0);                
            }            
        }

        private void checkBox1_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.HideSeries(0);
                
            }
        }

        private void checkBox2_Checked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.UnHideSeries(1);
            }
        }

        private void checkBox2_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.HideSeries(1);
            }
        }

        private void checkBox3_Checked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.UnHideSeries(2);
            }
        }

        private void checkBox3_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.HideSeries(2);
            }
        }

        private void checkBox4_Checked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.UnHideSeries(3);
            }
        }

        private void checkBox4_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.HideSeries(3);
            }
        }

        private void checkBox5_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.HideSeries(4);
            }
        }

        private void checkBox5_Checked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.UnHideSeries(4);
            }
        }

        private void checkBox6_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.HideSeries(5);
            }
        }

        private void checkBox6_Checked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.UnHideSeries(5);
            }
        }

        private void checkBox7_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.HideSeries(6);
            }
        }

        private void checkBox7_Checked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.UnHideSeries(6);
            }
        }

        private void checkBox8_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.HideSeries(7);
            }
        }

        private void checkBox8_Checked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.UnHideSeries(7);
            }
        }

        private void checkBox9_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.HideSeries(8);
            }
        }

        private void checkBox9_Checked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.UnHideSeries(8);
            }
        }

        private void checkBox10_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.HideSeries(9);
            }
        }

        private void checkBox10_Checked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.UnHideSeries(9);
            }
        }

        /// <summary>
        /// Enables only as many series checkboxes as the chart has series: with four series, boxes
        /// 1 to 4 are enabled and boxes 5 to 10 are disabled.
        /// </summary>
        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
          
            checkBox1.IsEnabled = false;
            checkBox2.IsEnabled = false;
            checkBox3.IsEnabled = false;
            checkBox4.IsEnabled = false;
            checkBox5.IsEnabled = false;
            checkBox6.IsEnabled = false;
            checkBox7.IsEnabled = false;
            checkBox8.IsEnabled = false;
            checkBox9.IsEnabled = false;
            checkBox10.IsEnabled = false;

            if (this.chartCtrl.Series.Count >= 1)
                checkBox1.IsEnabled = true;
            if (this.chartCtrl.Series.Count >= 2)
                checkBox2.IsEnabled = true;
            if (this.chartCtrl.Series.Count >= 3)
                checkBox3.IsEnabled = true;
            if (this.chartCtrl.Series.Count >= 4)
                checkBox4.IsEnabled = true;
            if (this.chartCtrl.Series.Count >= 5)
                checkBox5.IsEnabled = true;
            if (this.chartCtrl.Series.Count >= 6)
                checkBox6.IsEnabled = true;
            if (this.chartCtrl.Series.Count >= 7)
                checkBox7.IsEnabled = true;
            if (this.chartCtrl.Series.Count >= 8)
                checkBox8.IsEnabled = true;
            if (this.chartCtrl.Series.Count >= 9)
                checkBox9.IsEnabled = true;
            if (this.chartCtrl.Series.Count >= 10)
                checkBox10.IsEnabled = true;
        }

        /// <summary>
        /// Items.Refresh throws while an edit or add transaction is open, so the refresh runs only
        /// when neither is open.
        /// </summary>
        private void TrackTableDataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            IEditableCollectionView items = TrackTableDataGrid.Items;
            if (!items.IsEditingItem && !items.IsAddingNew)
                TrackTableDataGrid.Items.Refresh(); 
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
   
        }

        /// <summary>
        /// Clearing ItemsSource first forces the grid to rebind to the chart controller's current
        /// table, even when the view object is the same.
        /// </summary>
        private void ReloadTrackTableDataGridSource()
        {            
            try
            {
                TrackTableDataGrid.ItemsSource = null;
                TrackTableDataGrid.ItemsSource = _chartController.GetTable().DefaultView;
            }
            
            catch (Exception ex)
            {
                Utilities.WriteToLog("0072:" + ex.Message, _DefaultDirectory);
            }         
        }

        /// <summary>
        /// Sorting goes through CustomSort on the list's default view. Unchecking either sort box
        /// removes any custom sort and restores the collection's own order.
        /// </summary>
        private void dateCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(listBoxColorTracks.ItemsSource);
                view.CustomSort = new SortTrackPanelDate();
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0073:" + ex.Message, _DefaultDirectory);
            }         
        }

        private void dateCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {           
            try
            {
                ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(listBoxColorTracks.ItemsSource);
                view.CustomSort = null;
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0074:" + ex.Message, _DefaultDirectory);
            }          
        }

        private void abcCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(listBoxColorTracks.ItemsSource);
                view.CustomSort = new SortTrackPanelABC();
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0073:" + ex.Message, _DefaultDirectory);
            } 
        }

        private void abcCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(listBoxColorTracks.ItemsSource);
                view.CustomSort = null;
            }

            catch (Exception ex)
            {
                Utilities.WriteToLog("0074:" + ex.Message, _DefaultDirectory);
            }   
        }

        /// <summary>
        /// A new worker is created each time one is armed, with cancellation enabled so that
        /// CancelWorkStarter can end the wait.
        /// </summary>
        private void StartBackgroundWorkerStarter()
        {
            _bwStarter = new BackgroundWorker();
            _bwStarter.WorkerReportsProgress = false;
            _bwStarter.WorkerSupportsCancellation = true;
            _bwStarter.DoWork += bw_DoWork;
            _bwStarter.RunWorkerCompleted += bw_RunWorkerCompleted;
            _bwStarter.RunWorkerAsync();
        }

        /// <summary>
        /// Polls _laserNumber every 10 milliseconds until the reading reaches the auto-start
        /// trigger from the configured side, checking for cancellation on each pass. With
        /// StartStopAbove set it waits while the reading is above the trigger, so a trigger of 60
        /// starts the roast once the reading is 60 or less; otherwise it waits while the reading is
        /// below the trigger. A reading already on the start side returns at once: with
        /// StartStopAbove off, a trigger of 50 and the initial 100, the roast starts immediately.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            double _tempLaserNumber = _laserNumber;
            double autoStart = Properties.Settings.Default.StartStopTrigger;
            Boolean autoStartAbove = Properties.Settings.Default.StartStopAbove;
            if (autoStartAbove == true)
            {           
                while (_tempLaserNumber > autoStart)
                {
                    if (_bwStarter.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return;
                    }
                    Thread.Sleep(10);
                    _tempLaserNumber = _laserNumber;
                }
            }
            else
            {
                while (_tempLaserNumber < autoStart)
                {
                    if (_bwStarter.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return;
                    }
                    Thread.Sleep(10);
                    _tempLaserNumber = _laserNumber;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread, because the worker was started from it. A completed wait starts
        /// recording and arms the stopper; a cancelled wait shows a notice.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {

                MessageBox.Show("Auto start cancelled", "Message", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                // A Manual Start that cancelled the wait keeps the started look.
                if (_roastTimer1Started == false)
                    ChangeButton1ToStoppedStyle();               
            }
            else
            {
                StartDataAcqRoastTimer();
                StartBackgroundWorkerStopper();
            }
        }

        /// <summary>
        /// Only requests cancellation. The worker notices on its next pass, and
        /// bw_RunWorkerCompleted handles the outcome.
        /// </summary>
        private void CancelWorkStarter()
        {
            if (_bwStarter != null)
            {
                _bwStarter.CancelAsync();
            }

        }

        /// <summary>
        /// Armed only after an auto start, so a roast begun with Manual Start has no auto stop.
        /// </summary>
        private void StartBackgroundWorkerStopper()
        {
            _bwStopper = new BackgroundWorker();
            _bwStopper.WorkerReportsProgress = false;
            _bwStopper.WorkerSupportsCancellation = true;
            _bwStopper.DoWork += bw_DoWorkStopper;
            _bwStopper.RunWorkerCompleted += bw_RunWorkerStopperCompleted;
            _bwStopper.RunWorkerAsync();
        }

        /// <summary>
        /// no error handling
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_DoWorkStopper(object sender, DoWorkEventArgs e)
        {

            // Mirror of bw_DoWork with the comparisons flipped. With StartStopAbove set it waits
            // while the reading is at or below the trigger, so a roast that started when the
            // reading fell to 60 ends once the reading rises above 60; otherwise the roast ends
            // when the reading drops below the trigger.
            double _tempLaserNumber = _laserNumber;
            double autoStop = Properties.Settings.Default.StartStopTrigger;
            Boolean autoStopAbove = Properties.Settings.Default.StartStopAbove;
            if (autoStopAbove == true)
            {
                while (_tempLaserNumber <= autoStop)
                {
                    if (_bwStopper.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return;
                    }
                    Thread.Sleep(10);
                    _tempLaserNumber = _laserNumber;
                }
            }
            else
            {
                while (_tempLaserNumber >= autoStop)
                {
                    if (_bwStopper.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return;
                    }
                    Thread.Sleep(10);
                    _tempLaserNumber = _laserNumber;
                }
            }
        }

        /// <summary>
        /// A completed wait stops and saves the roast. A cancelled wait, such as one ended by the
        /// Stop button, only shows a notice.
        /// </summary>
        private void bw_RunWorkerStopperCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                MessageBox.Show("Auto stop cancelled", "Message", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                StopDataAcqRoastTimer();
            }
        }

        private void CancelWorkStopper()
        {
            if (_bwStopper != null)
            {
                _bwStopper.CancelAsync();
            }
        }



        /// <summary>
        /// Cancels only a pending auto start; an auto-stop watcher keeps running.
        /// </summary>
        private void MenuItemCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelWorkStarter();   
            
        }

        /// <summary>
        /// Starts recording at once without waiting for the trigger. It refuses when a file is
        /// loaded, and only reports when a roast is already running.
        /// </summary>
        private void ManualStart_Click(object sender, RoutedEventArgs e)
        {
            if (_roastTimer1Started == false) //start
            {
                if (_fileLoaded == true)
                {
                    MessageBox.Show("Please create a new track first", "Error");
                    return;
                }

                // A waiting auto start is cancelled, so it cannot start the roast a second time.
                CancelWorkStarter();
                StartDataAcqRoastTimer();
            }
            else
            {
                MessageBox.Show("Roast started, use Manual Stop", "Message", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Stops and saves the roast only when one is running.
        /// </summary>
        private void ManualStop_Click(object sender, RoutedEventArgs e)
        {
            if (_roastTimer1Started != false)
            {
                StopDataAcqRoastTimer();
            }
            else
            {
                MessageBox.Show("Roast not started", "Message", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Once the tabs load, the list shows the default folder and both reading sources start.
        /// </summary>
        private void tabControl1_Loaded(object sender, RoutedEventArgs e)
        {
            DisplayFilesList(_DefaultDirectory);
            _chartController.StartDataAcq(1);
            _temperatureController.Start();
        }

        /// <summary>
        /// Blocks editing of a permanent row's Detail column by matching the header text set in
        /// MyDataGrid_AutoGeneratingColumn, so renaming that header would lift the lock. Values of
        /// permanent rows stay editable.
        /// </summary>
        private void dataGrid1_BeginningEdit(object sender, System.Windows.Controls.DataGridBeginningEditEventArgs e)
        {
            MetaData md = e.Row.Item as MetaData;
            string header_ = e.Column.Header.ToString();
            if (md.Permanent == true && header_ == "Detail(s)")
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Brushes come from the window resources; FindResource throws when a key is absent.
        /// </summary>
        private void ChangeButton1ColorRed()
        {
            LinearGradientBrush myBrush = (LinearGradientBrush)this.FindResource("RedButtonBase");
            LinearGradientBrush myBrush1 = (LinearGradientBrush)this.FindResource("RedButtonShine");
            roastTimerButton1.Background = myBrush;
            roastTimerButton1.BorderBrush = myBrush1;
        }

        private void ChangeButton1ColorBlack()
        {
            LinearGradientBrush myBrush = (LinearGradientBrush)this.FindResource("BlackButtonBase");
            LinearGradientBrush myBrush1 = (LinearGradientBrush)this.FindResource("BlackButtonShine");
            roastTimerButton1.Background = myBrush;
            roastTimerButton1.BorderBrush = myBrush1;
        }

        private void ChangeButton2ColorYellow()
        {
            LinearGradientBrush myBrush = (LinearGradientBrush)this.FindResource("YellowButtonBase");
            LinearGradientBrush myBrush1 = (LinearGradientBrush)this.FindResource("YellowButtonShine");
            timer2Button2.Background = myBrush;
            timer2Button2.BorderBrush = myBrush1;
        }

        private void ChangeButton2ColorBlack()
        {
            LinearGradientBrush myBrush = (LinearGradientBrush)this.FindResource("BlackButtonBase");
            LinearGradientBrush myBrush1 = (LinearGradientBrush)this.FindResource("BlackButtonShine");
            timer2Button2.Background = myBrush;
            timer2Button2.BorderBrush = myBrush1;
        }
        #endregion

        /// <summary>
        /// Removes the fixed axis and unchecks Full View; when the item was checked, the Unchecked
        /// handler then removes the axis as well.
        /// </summary>
        private void button2_Click_2(object sender, RoutedEventArgs e)
        {
            _chartController.RemoveFixedAxis();
            MenuItemFullView.IsChecked = false;
        }

        /// <summary>
        /// Fixed axes use the saved laser and temperature maxima. The null check covers the event
        /// firing before the chart controller exists.
        /// </summary>
        private void MenuItemFullView_Checked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.SetFixedAxis(Properties.Settings.Default.MaxLaser, Properties.Settings.Default.MaxTemp);
            }
        }

        private void MenuItemFullView_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_chartController != null)
            {
                _chartController.RemoveFixedAxis();
            }
        }

        private void button2_Click_3(object sender, RoutedEventArgs e)
        {
            _chartController.SetAllSeriesToAxisX();
        }



    }
}
