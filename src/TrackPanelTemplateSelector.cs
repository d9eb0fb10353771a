/*
 * Maps a track-panel entry to one of four data templates in the main window's resources according
 * to its button type. Any type not named gets the plain template.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace ColorTrack
{
    public class TrackPanelTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // A non-TrackPanelDisplayInfo item fails this cast, and a missing key makes
                // FindResource throw. Both go to the catch.
                TrackPanelDisplayInfo r = (TrackPanelDisplayInfo)item;
                TrackPanelButtonType t = r.trackPanelButtonType;
                Window window = Application.Current.MainWindow;

                if (t == TrackPanelButtonType.UpOneLevel)
                    return (DataTemplate)window.FindResource("TrackPanelDataTemplateUpOneLevel");
                else if (t == TrackPanelButtonType.NewTrack)
                    return (DataTemplate)window.FindResource("TrackPanelDataTemplateNewTrack");
                else if ((t == TrackPanelButtonType.Directory)) 
                    return (DataTemplate)window.FindResource("TrackPanelDataTemplateDirectory");
                else
                    return (DataTemplate)window.FindResource("TrackPanelDataTemplate");
            }
            catch (Exception ex)
            {
                // Logged with its own code prefix. Returning null leaves the item without a
                // template from this selector.
                Utilities.WriteToLog("0098:" + ex.Message);
                return null;
            }
        }
    }
}
