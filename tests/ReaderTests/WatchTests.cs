/*
 * Checks that a schedule file moved into the watched playlists folder is read on its own. The test
 * resets the database, opens an instance window, and drops in a copy of the sample schedule. It
 * then pumps until the status box reports success and counts the rows written to two tables.
 * FormTest closes the window afterwards.
 */
using System;
using System.IO;
using System.Windows.Forms;
using dummyReader;
using Xunit;

namespace ReaderTests
{
    /// <summary>A schedule file that arrives in the watched folder is read without the dialog.</summary>
    public class WatchTests : FormTest
    {
        [Fact]
        public void AFileArrivingInTheWatchedFolderIsWrittenToTheTables()
        {
            Db.Reset();
            form = Db.Open(Db.Instance());
            string folder = Path.GetFullPath("playlists");
            // Copied outside the folder first, so the file enters the watched folder already
            // complete under its final name.
            string arriving = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "schedule.xml"), arriving);
            string dropped = Path.Combine(folder, Path.GetFileName(arriving));

            File.Move(arriving, dropped);
            try
            {
                TextBox status = Ui.Get<TextBox>(form, "textBoxStatus");
                // Runs the message queue, with a 30 second limit, until the status reports a
                // finished read.
                Ui.PumpUntil(() => status.Text.EndsWith("Schedule(s) successfully read"), 30);
                Assert.Equal(2, Db.Query("SELECT ID FROM channel_segment_schedule").Count);
                Assert.Equal(2, Db.Query("SELECT ID FROM named_asset_schedule").Count);
            }
            finally
            {
                // Removed even on failure, so later runs do not find it in the folder.
                File.Delete(dropped);
            }
        }
    }
}
