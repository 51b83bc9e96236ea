/*
 * Checks that four signs of database health on an instance window move together: the dbOK flag,
 * the green or red status light, the retry timer and the content group list. They are exercised at
 * load, through Test Connection with good and bad passwords, and through the retry timer's tick
 * once the password is corrected.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using dummyReader;
using Xunit;

namespace ReaderTests
{
    /// <summary>The database check on load, Test Connection and the retry probe.</summary>
    public class ConnectionTests : FormTest
    {
        /// <summary>
        /// The light counts as green when its pixel at (8, 8) has a larger green than red
        /// component.
        /// </summary>
        private bool Green()
        {
            Color light = ((Bitmap)Ui.Get<PictureBox>(form, "pictureBoxDBStatus").Image).GetPixel(8, 8);
            return light.G > light.R;
        }

        /// <summary>
        /// The retry timer must run only while the database is down, and the content group list is
        /// usable only while it is up.
        /// </summary>
        private void AssertUp(bool up)
        {
            Assert.Equal(up, Ui.Get<bool>(form, "dbOK"));
            Assert.Equal(up, Green());
            Assert.Equal(!up, Ui.Get<Timer>(form, "timerTestDatabase").Enabled);
            Assert.Equal(up, Ui.Get<ComboBox>(form, "comboBoxContentGroup").Enabled);
        }

        [Fact]
        public void AtLoadTheGroupsAreGlobalAndTheHubsWithTheSavedOneSelected()
        {
            Db.Reset("West", "East");
            form = Db.Open(Db.Instance("West"));

            AssertUp(true);
            ComboBox groups = Ui.Get<ComboBox>(form, "comboBoxContentGroup");
            // Here the hubs West and East come back with Global among them, in alphabetical order:
            // East, Global, West.
            Assert.Equal(new object[] { "East", "Global", "West" }, groups.Items.Cast<object>());
            Assert.Equal("West", groups.Text);
            // A nonzero dataSourceID shows that the load also obtained a data source row.
            Assert.NotEqual(0, Ui.Get<int>(form, "dataSourceID"));
        }

        [Fact]
        public void TestConnectionSetsTheLightAndTheRetryTimer()
        {
            Db.Reset();
            Instance instance = Db.Instance();
            instance.MySQLPassword = "wrong";
            form = Db.Open(instance);
            AssertUp(false);

            using (MessageBoxes boxes = new MessageBoxes())
            {
                Ui.Get<TextBox>(form, "textBoxMysqlPassword").Text = Db.Password;
                Ui.Call(form, "buttonTestDBConnect_Click", form, EventArgs.Empty);
                AssertUp(true);

                Ui.Get<TextBox>(form, "textBoxMysqlPassword").Text = "wrong";
                Ui.Call(form, "buttonTestDBConnect_Click", form, EventArgs.Empty);
                AssertUp(false);

                // A password holding a semicolon must still fail, with the same message as a plain
                // wrong password.
                Ui.Get<TextBox>(form, "textBoxMysqlPassword").Text = "wrong;password";
                Ui.Call(form, "buttonTestDBConnect_Click", form, EventArgs.Empty);

                // Each press shows one box, so there are three texts, in press order.
                Assert.Equal(new[] { "Successful connection to database.", "Could not connect to database.", "Could not connect to database." }, boxes.Texts);
            }
        }

        [Fact]
        public void TheRetryProbeTurnsTheLightGreenOnceTheDatabaseAnswers()
        {
            Db.Reset("East");
            Instance instance = Db.Instance();
            instance.MySQLPassword = "wrong";
            form = Db.Open(instance);
            AssertUp(false);

            Ui.Get<TextBox>(form, "textBoxMysqlPassword").Text = Db.Password;
            // The tick handler is called directly instead of waiting for the timer, and the test
            // then waits until dbOK turns true before it checks.
            Ui.Call(form, "timerTestDatabase_Tick", form, EventArgs.Empty);
            Ui.PumpUntil(() => Ui.Get<bool>(form, "dbOK"));

            AssertUp(true);
            // Two items: the hub East plus Global.
            Assert.Equal(2, Ui.Get<ComboBox>(form, "comboBoxContentGroup").Items.Count);
        }
    }
}
