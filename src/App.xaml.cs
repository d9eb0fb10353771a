/*
 * Starts the WPF application by showing a splash image and then creating, initializing and running
 * the App instance.
 */
using System;
using System.Windows;

namespace ColorTrack
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        [STAThread]
        public static void Main()
        {
            System.Windows.SplashScreen splashScreen = new System.Windows.SplashScreen("images/about.jpg");           
            // Passing true makes the splash close automatically once the application has finished
            // loading.
            splashScreen.Show(true);

            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
