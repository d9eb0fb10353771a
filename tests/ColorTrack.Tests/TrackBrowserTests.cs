/*
 * Tests the track browser: the controller that raises a panel for each entry of a folder, the
 * search filter and the two sorters. The filter and sorter tests build their panel data by hand.
 * The folder test works on a real temp folder that holds a subfolder, a saved roast and an XML
 * file that is not a track.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ColorTrack.Tests
{
    public class TrackBrowserTests
    {
        [Fact]
        public void GetTrackPanelCollectionRaisesUpOneLevelNewTrackFoldersThenFiles()
        {
            string dir = Roast.TempPath();
            Directory.CreateDirectory(Path.Combine(dir, "Kenya"));
            Roast.Save(Roast.Record(2.0), Path.Combine(dir, "roast.xml"));
            // other.xml is valid XML without a PermDetails table, and the asserts show it still
            // gets a Track panel.
            File.WriteAllText(Path.Combine(dir, "other.xml"), "<settings><port>COM3</port></settings>");
            List<TrackPanelData> panels = new List<TrackPanelData>();
            ManualResetEvent allRaised = new ManualResetEvent(false);
            TrackPanelController controller = new TrackPanelController(dir);
            controller.OnPanelLoaded += (s, e) =>
            {
                panels.Add(e.trackPanelData);
                if (panels.Count == 5)
                    allRaised.Set();
            };

            // Panels arrive through events, possibly after the call returns, so the test waits up
            // to 5 s for all five.
            controller.GetTrackPanelCollection(dir);

            Assert.True(allRaised.WaitOne(5000));
            Assert.Equal(new[] { "UpOneLevel", "NewTrack", "Directory", "Track", "Track" },
                panels.Select(p => p.trackPanelButton.ToString()));
            Assert.Equal(Path.Combine(dir, "Kenya"), panels[2].directoryName);
            // The two files may come in either order, so they are looked up by name.
            Dictionary<string, TrackPanelData> files = panels.Skip(3).ToDictionary(p => Path.GetFileName(p.filename));
            Assert.NotNull(files["roast.xml"].fileList.Tables["PermDetails"]);
            Assert.Null(files["other.xml"].fileList.Tables["PermDetails"]);
        }

        [Fact]
        public void SearchKeepsNewTrackAndFindsTracksByDetailsAndFoldersByTheirLastName()
        {
            // The search text is upper case while the names are not, so matching must ignore case.
            TrackPanelFilter filter = new TrackPanelFilter("KENYA");

            Assert.True(filter.FilterItem(new TrackPanelDisplayInfo { trackPanelButtonType = TrackPanelButtonType.UpOneLevel }));
            Assert.True(filter.FilterItem(new TrackPanelDisplayInfo { trackPanelButtonType = TrackPanelButtonType.NewTrack }));
            Assert.True(filter.FilterItem(Track("Kenya AA", "2026-01-15 08:00:00", "a.xml")));
            Assert.False(filter.FilterItem(Track("Brazil", "2026-01-15 08:00:00", "b.xml")));
            // Only the last folder name counts: tracks/Kenya matches and kenya/Brazil does not.
            Assert.True(filter.FilterItem(Folder(Path.Combine("tracks", "Kenya"))));
            Assert.False(filter.FilterItem(Folder(Path.Combine("kenya", "Brazil"))));
        }

        [Fact]
        public void SortersPutButtonsAndFoldersFirstThenTracksByDateOrByName()
        {
            TrackPanelDisplayInfo up = new TrackPanelDisplayInfo { trackPanelButtonType = TrackPanelButtonType.UpOneLevel };
            TrackPanelDisplayInfo newTrack = new TrackPanelDisplayInfo { trackPanelButtonType = TrackPanelButtonType.NewTrack };
            TrackPanelDisplayInfo folderA = Folder("A"), folderZ = Folder("Z");
            TrackPanelDisplayInfo kenya = Track("Kenya", "2026-01-15 08:00:00", "k.xml");
            TrackPanelDisplayInfo brazil = Track("Brazil", "2026-03-01 08:00:00", "b.xml");
            ArrayList panels = new ArrayList { brazil, folderZ, kenya, up, folderA, newTrack };

            // Both sorters put UpOneLevel, NewTrack and the folders (A before Z) ahead of the
            // tracks. By date the earlier Kenya track leads; by name Brazil does.
            panels.Sort(new SortTrackPanelDate());
            Assert.Equal(new[] { up, newTrack, folderA, folderZ, kenya, brazil }, panels.Cast<TrackPanelDisplayInfo>());
            panels.Sort(new SortTrackPanelABC());
            Assert.Equal(new[] { up, newTrack, folderA, folderZ, brazil, kenya }, panels.Cast<TrackPanelDisplayInfo>());
        }

        private static TrackPanelDisplayInfo Track(string roastName, string date, string file)
        {
            // value1 and value2 carry the roast name and date that the filter and sorters are seen
            // to use.
            return new TrackPanelDisplayInfo { trackPanelButtonType = TrackPanelButtonType.Track, parsedFilename = file, value1 = roastName, value2 = date, value3 = "12:30.0" };
        }

        private static TrackPanelDisplayInfo Folder(string directoryName)
        {
            return new TrackPanelDisplayInfo { trackPanelButtonType = TrackPanelButtonType.Directory, directoryName = directoryName };
        }
    }
}
