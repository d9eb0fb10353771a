/*
 * Dialog that creates one new subfolder inside a parent folder passed to its constructor. OK trims
 * and checks the typed name, creates the folder and closes with a true DialogResult. Cancel closes
 * with false, so the caller can tell from ShowDialog whether a folder now exists.
 */
using System;
using System.Windows;
using System.IO;

namespace ColorTrack
{
    /// <summary>
    /// Interaction logic for NewFolderForm.xaml
    /// </summary>
    public partial class NewFolderForm : Window
    {
        private string _parentDirectory;

        public NewFolderForm(string parentDirectory)
        {
            InitializeComponent();
            _parentDirectory = parentDirectory;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Creates the named folder inside the folder being browsed. A failure is shown and the
        /// dialog stays open for another name.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Trimming means a name made only of spaces counts as empty and is rejected.
            string s = textBox1.Text.Trim();

            try
            {
                if (s == "")
                {
                    throw new Exception("Please enter a folder name.");
                }
                string newDirectory = System.IO.Path.Combine(_parentDirectory, s);
                if (Directory.Exists(newDirectory))
                {
                    throw new Exception("A folder named " + s + " already exists.");
                }
                // Any failure here, such as a bad character in the name or denied access, reaches
                // the same message box, and the dialog stays open.
                Directory.CreateDirectory(newDirectory);
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
            }
        }

        private void textBox1_Loaded(object sender, RoutedEventArgs e)
        {
            textBox1.Focus();
        }
    }
}
