/*
 * Dialog that edits the default profile directory and the laser and temperature axis maxima. The
 * constructor fills the fields from the given directory and the application settings. OK validates
 * both numbers, writes them to the settings, and reports the directory and both maxima to
 * subscribers through two events before closing. Cancel just closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Forms;


namespace ColorTrack
{
    /// <summary>
    /// Interaction logic for Options.xaml
    /// </summary>
    public partial class Options : Window
    {



        private string _defaultDirectory;

        /// <summary>
        /// Raised by OK with the trimmed directory text. OkButton_Click invokes it directly, so a
        /// handler must be attached before the user presses OK.
        /// </summary>
        public event EventHandler<SenderEventArgs> OnChangeDefaultDirectory;

        private string _maxLaser;
        private string _maxTemp;

        public Options(string defaultDirectory)
        {
            InitializeComponent();
            _defaultDirectory = defaultDirectory;           
            textBox1.Text = _defaultDirectory;
            TextBoxMaxLaser.Text = Properties.Settings.Default.MaxLaser.ToString();
            TextBoxMaxTemp.Text = Properties.Settings.Default.MaxTemp.ToString();

        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialogWindow();
        }

        public void OpenFileDialogWindow()
        {
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();

            // On OK the chosen path is shown in normal type. On cancel the box gets a prompt in
            // light italic, replacing any path it held before.
            if (folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBox1.Text = folderBrowserDialog1.SelectedPath;
                textBox1.FontStyle = System.Windows.FontStyles.Normal;
                textBox1.FontWeight = System.Windows.FontWeights.Normal;
            }
            else // cancel
            {
                textBox1.Text = "Please Specify The Profile Path";
                textBox1.FontStyle = System.Windows.FontStyles.Italic;
                textBox1.FontWeight = System.Windows.FontWeights.Light;
            }


        }

        public event EventHandler<SenderEventArgs> OnChangeAxisMaxValues;

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            double maxLaser;
            // Both values are parsed before either setting is written, so an invalid entry leaves
            // the settings untouched and the window open for correction.
            if (!Double.TryParse(TextBoxMaxLaser.Text.Trim(), out maxLaser))
            {
                System.Windows.MessageBox.Show("Please enter a valid number", "Data Entry Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            double maxTemp;
            if (!Double.TryParse(TextBoxMaxTemp.Text.Trim(), out maxTemp))
            {
                System.Windows.MessageBox.Show("Please enter a valid number", "Data Entry Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            Properties.Settings.Default.MaxLaser = maxLaser;
            Properties.Settings.Default.MaxTemp = maxTemp;
            _defaultDirectory = textBox1.Text.Trim();            
            OnChangeDefaultDirectory(this, new SenderEventArgs(_defaultDirectory));

            // Raised after the directory event, with the parsed maxima; for example, entries of
            // "250" and "600" arrive as 250.0 and 600.0.
            OnChangeAxisMaxValues(this, new SenderEventArgs(maxLaser, maxTemp, true));

            Close();

        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
