/*
 * Chooses the visual template for a track-panel entry from its button type. It looks up one of
 * four named templates in the main window's resources, and any type not tested explicitly gets the
 * plain template.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ColorTrack
{
    public class DataPointsTemplateSelector : DataTemplateSelector
    {
        //-------------------------------------------------------
        // -DataTemplateSelector to handle which template (button look)
        //  to use
        //-------------------------------------------------------
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // The item must be a TrackPanelDisplayInfo. Any other type throws here and is
                // handled by the catch.
                TrackPanelDisplayInfo r = (TrackPanelDisplayInfo)item;
                TrackPanelButtonType t = r.trackPanelButtonType;
                Window window = Application.Current.MainWindow;

                // FindResource throws when a key cannot be found, so a missing template also ends
                // in the catch.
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
            // The message is logged with a fixed code prefix. Returning null means this selector
            // supplies no template for the item.
            Utilities.WriteToLog("0023:" + ex.Message);
            return null;
            }
        }
    }
}
