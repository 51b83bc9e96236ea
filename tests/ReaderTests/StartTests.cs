/*
 * Exercises the instances window from start to exit. Each test starts a FormInstances against its
 * own temporary XML file and waits until its instance windows are open and idle. It then drives
 * their controls by private name through Ui. The first test edits one window, closes the main
 * window, and starts again against the same file to check that each edited setting is read back.
 * The second test opens a second window and checks the delete question on close for both answers.
 * It then checks that exit asks nothing and leaves only the kept name in the file.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using dummyReader;
using Telerik.WinControls.UI;
using Xunit;

namespace ReaderTests
{
    /// <summary>The main window restores, opens, saves and deletes instances.</summary>
    public class StartTests
    {
        /// <summary>
        /// xUnit builds a new StartTests for each test, so every test gets a file that does not
        /// exist yet. Both Start calls within one test share it.
        /// </summary>
        private readonly string instancesFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");

        public StartTests()
        {
            // Lets the loading workers report back to this thread when PumpUntil runs the message
            // queue.
            Ui.Begin();
        }

        private FormInstances Start()
        {
            // Cleared so that closing a window in the test takes the normal path with the delete
            // question, not the path FormTest.Dispose uses.
            Globals.exit = false;
            FormInstances main = new FormInstances(instancesFile);
            main.Show();
            // Waits for at least one instance window and for every open one to finish
            // bgWorkerLoading, so the test never touches controls while loading still runs.
            Ui.PumpUntil(() => Ui.Open<FormMain>().Count > 0 && Ui.Open<FormMain>().All(f => !Ui.Get<System.ComponentModel.BackgroundWorker>(f, "bgWorkerLoading").IsBusy));
            return main;
        }

        [Fact]
        public void SavedInstancesComeBackWithTheirSettingsAtTheNextStart()
        {
            FormInstances main = Start();
            FormMain form = Ui.Open<FormMain>().Single();
            Ui.Get<TextBox>(form, "textBoxInstance").Text = "East feed";
            Ui.Get<TextBox>(form, "textBoxMysqlServer").Text = "db.example";
            Ui.Get<TextBox>(form, "textBoxMysqlDatabase").Text = "schedules";
            Ui.Get<TextBox>(form, "textBoxMysqlUserid").Text = "reader";
            Ui.Get<TextBox>(form, "textBoxMysqlPassword").Text = "secret";
            Ui.Get<NumericUpDown>(form, "numericUpDownMySQLPort").Value = 3307;
            Ui.Get<TextBox>(form, "textBoxChannel").Text = "East 1";
            Ui.Get<RadCheckBox>(form, "radCheckBoxIgnoreRatingsBugs").Checked = false;
            Ui.Get<RadCheckBox>(form, "radCheckBoxConvertFromUTC").Checked = false;
            // Closing the main window must also save and close the instance window, as the next
            // assertion checks.
            main.Close();
            Assert.Empty(Ui.Open<FormMain>());

            // Same instancesFile as before, so this start has to restore what the first close
            // wrote.
            main = Start();
            form = Ui.Open<FormMain>().Single();
            // The window caption follows the restored instance name.
            Assert.Equal("East feed", form.Text);
            Assert.Equal("East feed", Ui.Get<TextBox>(form, "textBoxInstance").Text);
            Assert.Equal("db.example", Ui.Get<TextBox>(form, "textBoxMysqlServer").Text);
            Assert.Equal("schedules", Ui.Get<TextBox>(form, "textBoxMysqlDatabase").Text);
            Assert.Equal("reader", Ui.Get<TextBox>(form, "textBoxMysqlUserid").Text);
            Assert.Equal("secret", Ui.Get<TextBox>(form, "textBoxMysqlPassword").Text);
            Assert.Equal(3307, Ui.Get<NumericUpDown>(form, "numericUpDownMySQLPort").Value);
            Assert.Equal("East 1", Ui.Get<TextBox>(form, "textBoxChannel").Text);
            Assert.False(Ui.Get<RadCheckBox>(form, "radCheckBoxIgnoreRatingsBugs").Checked);
            Assert.False(Ui.Get<RadCheckBox>(form, "radCheckBoxConvertFromUTC").Checked);
            main.Close();
        }

        [Fact]
        public void ExitSavesEveryOpenInstanceWithoutAskingAndADeletedOneIsGone()
        {
            FormInstances main = Start();
            // Adds a second instance window next to the one restored at start.
            Ui.Get<Button>(main, "buttonNewInstance").PerformClick();
            Ui.PumpUntil(() => Ui.Open<FormMain>().Count == 2);
            FormMain kept = Ui.Open<FormMain>()[0];
            FormMain deleted = Ui.Open<FormMain>()[1];
            // The fields are set directly so the two instances are told apart by name in the saved
            // file.
            kept.instance = "kept";
            deleted.instance = "deleted";

            using (MessageBoxes boxes = new MessageBoxes())
            {
                boxes.Answer = DialogResult.No;
                // Answered No, so the window must stay open after exactly one question.
                deleted.Close();
                Assert.Equal(new[] { "Are you sure you want to delete this instance?" }, boxes.Texts);
                Assert.Equal(2, Ui.Open<FormMain>().Count);

                boxes.Answer = DialogResult.Yes;
                // Answered Yes, so the window is removed and only the kept one remains.
                deleted.Close();
                Assert.Equal(new[] { kept }, Ui.Open<FormMain>());

                main.Close();
                // Still two texts, so closing the main window asked no further question.
                Assert.Equal(2, boxes.Texts.Count);
            }

            Assert.Empty(Ui.Open<FormMain>());
            // Reads every name element in the saved file; only the kept instance may be listed.
            Assert.Equal(new[] { "kept" }, XDocument.Load(instancesFile).Descendants("name").Select(n => n.Value));
        }
    }
}
