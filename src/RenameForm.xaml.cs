/*
 * Asks the user for a new name for a directory or a track file and applies it on disk. The
 * constructor splits the given path into a parent part and a last name, and puts that name in the
 * text box. The OK handler joins the parent part with the old name and with the typed name, then
 * moves the directory or file. DialogResult is true only when the move succeeds, and the new full
 * path is then in a public property for the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;

namespace ColorTrack
{
    /// <summary>
    /// Interaction logic for RenameForm.xaml
    /// </summary>
    public partial class RenameForm : Window
    {
        /// <summary>
        /// Set once in the constructor; it picks the branch used in both the constructor and the OK
        /// handler.
        /// </summary>
        private TrackPanelButtonType _buttonType;

        public string filePath { get; set; }
        public string directoryPath { get; set; }
        public string oldFileName { get; set; }
        public string oldDirectoryName { get; set; }
        /// <summary>
        /// Only the OK handler sets these two, from the parent part and the typed text.
        /// </summary>
        public string newFileNameFullPath { get; set; }
        public string newDirectoryNameFullPath { get; set; }

        public event EventHandler<SenderEventArgs> OnAddGas;
        public RenameForm(TrackPanelButtonType buttonType, string oldName)
        {
            InitializeComponent();
            _buttonType = buttonType;

            if (_buttonType == TrackPanelButtonType.Directory)
            {
                // For example, "C:\Music\Rock" splits into "C:", "Music" and "Rock". That gives
                // directoryPath "C:\Music\" and oldDirectoryName "Rock".
                string[] s = oldName.Split(System.IO.Path.DirectorySeparatorChar);
                directoryPath = "";
                for (int i = 0; i < s.Length - 1; i++)
                    directoryPath += s[i] + "\\";

                if (s.Length > 0)
                {
                    oldDirectoryName = s[s.Length - 1];
                    textBox1.Text = oldDirectoryName;
                }
                else
                {
                    MessageBox.Show("Error with directory name: " + oldName, "Error");
                    this.Close();
                }
            }
            else if (_buttonType == TrackPanelButtonType.Track)
            {
                // Tracks are split with the Path helpers, not by hand like directories.
                filePath = System.IO.Path.GetDirectoryName(oldName);
                oldFileName = System.IO.Path.GetFileName(oldName);
                textBox1.Text = oldFileName;
            }
            else
            {
                MessageBox.Show("Cannot Rename.", "Message");
                this.Close();
            }
        }


        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            string s = textBox1.Text;

            try
            {
                if (_buttonType == TrackPanelButtonType.Directory)
                {
                    // Rename the directory.
                    newDirectoryNameFullPath = directoryPath + "\\" + s;
                    string old = directoryPath + "\\" + oldDirectoryName;
                    Directory.Move(old, newDirectoryNameFullPath);
                }
                else if (_buttonType == TrackPanelButtonType.Track)
                {
                    newFileNameFullPath = filePath + "\\" + s;
                    string old = filePath + "\\" + oldFileName;
                    System.IO.File.Move(old, newFileNameFullPath);
                }
                // Reached only if the move did not throw.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                // Failures are shown to the user and close the dialog as cancelled, so the caller
                // keeps the old name.
                MessageBox.Show(ex.Message, "Error");
                this.DialogResult = false;
            }
            finally
            {
                this.Close();
            }
        }

        /// <summary>
        /// Gives the box focus on load so the user can type at once.
        /// </summary>
        private void textBox1_Loaded(object sender, RoutedEventArgs e)
        {
            textBox1.Focus();
        }
    }
}
