/*
 * Reads the sample schedule file into the test database and checks what lands in the channel,
 * asset and schedule tables. Each test resets the tables, opens a window with chosen settings and
 * runs the datafeed worker. The queries print times as hh:mm:ss and join rows to asset names, so
 * the asserted strings do not depend on dates or IDs. The cases cover reading twice, rating bugs
 * kept or ignored, UTC conversion, a content group, unreadable files and an unreachable database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using dummyReader;
using Xunit;

namespace ReaderTests
{
    /// <summary>Schedule files written to the tables, and the rules that reading rests on.</summary>
    public class ScheduleTests : FormTest
    {
        /// <summary>
        /// The sample file is expected beside the test binaries, in a data folder.
        /// </summary>
        static readonly string schedule = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "schedule.xml");
        /// <summary>
        /// %T prints only the time part, so rows compare the same whatever the date.
        /// </summary>
        const string Segments = "SELECT DATE_FORMAT(start, '%T'), DATE_FORMAT(end, '%T'), sourceID FROM channel_segment_schedule ORDER BY start";
        const string Masters = "SELECT a.name, DATE_FORMAT(m.start, '%T'), DATE_FORMAT(m.end, '%T'), m.sourceID FROM named_asset_schedule_master m JOIN named_asset a ON a.ID = m.namedAssetID ORDER BY m.start";
        /// <summary>
        /// A detail row is listed only when a master row matches it on all five conditions: master
        /// ID, channel, asset, start and end.
        /// </summary>
        const string Details = "SELECT a.name, DATE_FORMAT(d.start, '%T'), DATE_FORMAT(d.end, '%T') FROM named_asset_schedule d JOIN named_asset_schedule_master m ON m.ID = d.msID AND m.channelID = d.channelID AND m.namedAssetID = d.namedAssetID AND m.start = d.start AND m.end = d.end JOIN named_asset a ON a.ID = d.namedAssetID ORDER BY d.start";

        private void Read(Instance instance, params string[] filenames)
        {
            // Each call opens a new window, so a test calls this once and uses Db.Read for any
            // later read.
            form = Db.Open(instance);
            Db.Read(form, filenames);
        }

        [Fact]
        public void AScheduleFileIsWrittenToTheTablesAndReadingItAgainReplacesItsWindow()
        {
            Db.Reset();
            Read(Db.Instance(), schedule);

            // Single proves that the read made exactly one data source row.
            string source = Db.Query("SELECT ID FROM data_source").Single();
            Assert.EndsWith("Schedule(s) successfully read", Ui.Get<TextBox>(form, "textBoxStatus").Text);
            // The default Global group leaves hubID NULL.
            Assert.Equal(new[] { "Circle|NULL" }, Db.Query("SELECT name, hubID FROM channel"));
            Assert.Equal(new[] { "10:00:00|10:30:00|" + source, "11:00:00|11:30:00|" + source }, Db.Query(Segments));
            // Each asset's description equals its name.
            Assert.Equal(new[] { "BUG1|BUG1|NULL", "BUG2|BUG2|NULL" }, Db.Query("SELECT name, description, hubID FROM named_asset ORDER BY name"));
            List<string> masters = new List<string> { "BUG1|10:05:00|10:05:30|" + source, "BUG2|11:01:00|11:29:30|" + source };
            Assert.Equal(masters, Db.Query(Masters));
            Assert.Equal(new[] { "BUG1|10:05:00|10:05:30", "BUG2|11:01:00|11:29:30" }, Db.Query(Details));
            // The log records each file as it is read.
            Assert.Contains(": Reading schedule: " + schedule, Ui.ErrorLog());

            // Reading the same file again replaces the rows of its time window: counts stay the
            // same and the masters are unchanged.
            Db.Read(form, schedule);

            Assert.Single(Db.Query("SELECT ID FROM channel"));
            Assert.Equal(2, Db.Query(Segments).Count);
            Assert.Equal(2, Db.Query("SELECT ID FROM named_asset").Count);
            Assert.Equal(masters, Db.Query(Masters));
            Assert.Equal(2, Db.Query(Details).Count);
        }

        [Fact]
        public void RatingBugsAreWrittenOnlyWhenNotIgnored()
        {
            Db.Reset();
            Instance instance = Db.Instance();
            // With rating bugs kept, TVPG appears as a detail from 10:00:00 to 10:00:15, ahead of
            // the two bugs.
            instance.ignoreRatingsBugs = false;
            Read(instance, schedule);

            Assert.Equal(new[] { "TVPG|10:00:00|10:00:15", "BUG1|10:05:00|10:05:30", "BUG2|11:01:00|11:29:30" }, Db.Query(Details));
        }

        [Fact]
        public void ALogoEventWithoutATitleIsNoRatingBug()
        {
            Db.Reset();
            string untitled = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // Removes the title from the logo event; the default settings here still ignore rating
            // bugs.
            File.WriteAllText(untitled, File.ReadAllText(schedule).Replace("<EventTitle>Station bug</EventTitle>", ""));
            Read(Db.Instance(), untitled);

            // Only the two bugs remain.
            Assert.Equal(new[] { "BUG1|10:05:00|10:05:30", "BUG2|11:01:00|11:29:30" }, Db.Query(Details));
        }

        [Fact]
        public void TimesAreConvertedFromUtcOnlyWhenAsked()
        {
            string zone = Environment.GetEnvironmentVariable("TZ");
            // TZ sets the local zone used for conversion, and ClearCachedData makes TimeZoneInfo
            // pick up the change.
            Environment.SetEnvironmentVariable("TZ", "America/New_York");
            TimeZoneInfo.ClearCachedData();
            try
            {
                Db.Reset();
                Instance instance = Db.Instance();
                instance.convertFromUTC = true;
                Read(instance, schedule);
                // 10:00 UTC becomes 06:00, since the sample's dates fall in New York daylight
                // time, four hours behind UTC.
                Assert.Equal(new[] { "06:00:00", "07:00:00" }, Db.Query(Segments).Select(row => row.Split('|')[0]));
                Assert.Equal(new[] { "BUG1|06:05:00|06:05:30", "BUG2|07:01:00|07:29:30" }, Db.Query(Details));

                Db.Read(form, schedule);
                // A second converted read still replaces the same window instead of adding rows.
                Assert.Equal(2, Db.Query(Segments).Count);
            }
            finally
            {
                // Restores the previous zone; a null value removes TZ again.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void AChosenContentGroupOwnsTheChannelAndTheAssetsItWrites()
        {
            Db.Reset("East", "West");
            Read(Db.Instance("West"), schedule);

            // Hub IDs come from the reset, so the West ID is looked up instead of assumed.
            string west = Db.Query("SELECT ID FROM sr_users_hub WHERE hub_name = 'West'").Single();
            // The channel and both assets all carry the West hub's ID.
            Assert.Equal(new[] { "Circle|" + west }, Db.Query("SELECT name, hubID FROM channel"));
            Assert.Equal(new[] { "BUG1|" + west, "BUG2|" + west }, Db.Query("SELECT name, hubID FROM named_asset ORDER BY name"));
            Assert.Equal(2, Db.Query(Segments).Count);
        }

        [Fact]
        public void FilesThatCannotBeReadLeaveTheTablesAsTheyWere()
        {
            Db.Reset();
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string missing = Path.Combine(folder, "missing.xml");
            string text = Path.Combine(folder, "schedule.txt");
            File.Copy(schedule, text);
            // A message with no schedule data in it.
            string noSchedule = Path.Combine(folder, "empty.xml");
            File.WriteAllText(noSchedule, "<BxfMessage xmlns=\"http://smpte-ra.org/schemas/2021/2008/BXF\"><BxfData /></BxfMessage>");

            // All three files are handed over in one read.
            Read(Db.Instance(), missing, text, noSchedule);

            foreach (string table in new[] { "channel", "named_asset", "channel_segment_schedule", "named_asset_schedule_master", "named_asset_schedule" })
            {
                // None of the schedule tables gain rows.
                Assert.Empty(Db.Query("SELECT * FROM " + table));
            }
            string log = Ui.ErrorLog();
            // The missing and the non-XML files are logged by name; the empty message has no log
            // check here.
            Assert.Contains(missing + ": File does not exist", log);
            Assert.Contains(text + ": File is not of type xml", log);
        }

        [Fact]
        public void WhenTheDatabaseCannotBeReachedTheStatusSaysSo()
        {
            Db.Reset();
            Instance instance = Db.Instance();
            // A wrong password makes the database check fail before any reading.
            instance.MySQLPassword = "wrong";
            Read(instance, schedule);

            // The status ends with the connection failure and not with the success text.
            Assert.EndsWith("Could not connect to database.", Ui.Get<TextBox>(form, "textBoxStatus").Text);
        }
    }
}
