/*
 * Reads broadcast schedule files in SMPTE BXF XML and writes their program segments and logo
 * assets into a MySQL schedule database, from a WinForms window that also holds one instance's
 * connection settings. Files arrive through a folder watcher on the playlists directory or a
 * multi-select file dialog. Both start bgWorkerDatafeed, whose DoWork opens a fresh connection and
 * hands the file list to ReadFeed. ReadFeed parses each file into Segment and Asset lists,
 * resolves channel and asset-name IDs, then deletes the rows inside the schedule window and
 * inserts the parsed ones in one transaction. A second connection pair, used for status checks at
 * load, on a five-minute retry timer and from the test button, fills the content-group list and
 * the source ID, while lock-guarded properties share the settings with worker threads.
 */
using BLSoft;
using MySql.Data.MySqlClient;
using ReaderUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using static ReaderUtils.SourceTracking;


namespace dummyReader
{
    /// <summary>
    /// One window per instance: the Setup page edits connection, channel, content-group and option
    /// settings, the Run page starts imports and shows status, and the picture box below the pages
    /// shows whether the last database check succeeded.
    /// </summary>
    public class FormMain : Form
    {
        #region CONSTANTS

        const string MYSQL_DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        #endregion

        #region INSTANCE SETTINGS

        /// <summary>
        /// Hub names shown in the content-group combo, mapped to their hub IDs; "Global" maps to
        /// null, which ReadFeed turns into hubID IS NULL filters. ToggleDBStatus rebuilds it on
        /// each successful check.
        /// </summary>
        private Dictionary<string, int?> contentGroups = new Dictionary<string, int?>();
        /// <summary>
        /// True only while FormMain_Load copies the settings into the controls, so the change
        /// handlers do not write the control values back into the settings during that copy.
        /// </summary>
        private bool ignoreEvents = false;
        /// <summary>
        /// Name of the selected content group; a name restored by Settings is selected again by
        /// ToggleDBStatus if it is still listed, otherwise "Global" is selected.
        /// </summary>
        private string contentGroup = "Global";
        /// <summary>
        /// Hub ID of the selected content group, set by comboBoxContentGroup_SelectedIndexChanged;
        /// null means the Global group, and ReadFeed then matches and inserts channel and
        /// named_asset rows that have no hub.
        /// </summary>
        private int? hubID;
        private string instanceName = string.Empty;
        private string originalInstanceName = string.Empty;
        /// <summary>
        /// Result of the last ToggleDBStatus call; it decides whether the retry timer runs and
        /// whether the combo and the feed timer are enabled.
        /// </summary>
        private bool dbOK;
        /// <summary>
        /// Import pair, used by backgroundWorkerDatafeed_DoWork and ReadFeed; it is kept apart from
        /// the GUI pair so status checks and imports run on separate connections.
        /// </summary>
        private MySqlConnection dbConn;
        /// <summary>
        /// Status-check pair, opened by the loading worker, the test worker and the test button;
        /// ToggleDBStatus runs its queries on it while it is still open.
        /// </summary>
        private MySqlConnection dbConnGUI;
        private MySqlCommand dbCommand;
        private MySqlCommand dbCommandGUI;
        /// <summary>
        /// Source ID looked up by ToggleDBStatus, 0 until then or when the lookup throws; ReadFeed
        /// writes it into sourceID columns and uses it to limit the segment and master deletes.
        /// </summary>
        private int dataSourceID;
        private string _MySQLServer = "localhost";
        /// <summary>
        /// The settings below are read by ConnectionString and ReadFeed on worker threads and
        /// written by UI handlers, so every get and set goes through the same lock object.
        /// </summary>
        private string MySQLServer
        {
            get { lock (locker) { return _MySQLServer; } }
            set { lock (locker) { _MySQLServer = value; } }
        }
        private string _MySQLUserid = "Updater";
        private string MySQLUserid
        {
            get { lock (locker) { return _MySQLUserid; } }
            set { lock (locker) { _MySQLUserid = value; } }
        }
        private string _MySQLPassword = "YOUR_MYSQL_PASSWORD";
        private string MySQLPassword
        {
            get { lock (locker) { return _MySQLPassword; } }
            set { lock (locker) { _MySQLPassword = value; } }
        }
        private string _DatabaseName = "superticker";
        private string DatabaseName
        {
            get { lock (locker) { return _DatabaseName; } }
            set { lock (locker) { _DatabaseName = value; } }
        }
        private int _MySQLPort = 3306;
        /// <summary>
        /// Cast to uint for the connection string; the port control limits the value to 0 through
        /// 65535.
        /// </summary>
        private int MySQLPort
        {
            get { lock (locker) { return _MySQLPort; } }
            set { lock (locker) { _MySQLPort = value; } }
        }
        private string _channel = "Circle";
        /// <summary>
        /// Channel name that ReadFeed looks up, or creates, in the channel table under the selected
        /// hub.
        /// </summary>
        private string channel
        {
            get { lock (locker) { return _channel; } }
            set { lock (locker) { _channel = value; } }
        }
        private string _directory = "playlists";
        /// <summary>
        /// A relative folder name, resolved against the process's current directory when
        /// FormMain_Load creates and watches it.
        /// </summary>
        private string directory
        {
            get { lock (locker) { return _directory; } }
            set { lock (locker) { _directory = value; } }
        }
        private bool _ignoreRatingsBugs = true;
        /// <summary>
        /// When true, LOGO events whose EventTitle contains "Rating Bug" are left out of the
        /// import.
        /// </summary>
        private bool ignoreRatingsBugs
        {
            get { lock (locker) { return _ignoreRatingsBugs; } }
            set { lock (locker) { _ignoreRatingsBugs = value; } }
        }
        private bool _convertFromUTC = true;
        /// <summary>
        /// When true, every time written to the database or used as a delete bound goes through
        /// ToLocalTime first, and the segment and asset log lines are written only in this mode.
        /// </summary>
        private bool convertFromUTC
        {
            get { lock (locker) { return _convertFromUTC; } }
            set { lock (locker) { _convertFromUTC = value; } }
        }
        /// <summary>
        /// Address handed to FlowConnect by radButtonGetDBInfo_Click; it is taken from the box only
        /// when that button is used with a non-empty box.
        /// </summary>
        private string flowURL = "localhost/chameleon";
        /// <summary>
        /// Status text written by the worker and by UI handlers and shown in textBoxStatus when an
        /// import completes; after several files it holds what the last file reaching a status
        /// assignment set, since files skipped in a catch leave it unchanged.
        /// </summary>
        private string errMsg = string.Empty;

        #endregion

        #region METHODS

        public FormMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the current settings into the controls, so Settings has to run before the form
        /// loads for restored values to appear in the boxes.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            originalInstanceName = Text;
            ignoreEvents = true;
            textBoxMysqlServer.Text = MySQLServer;
            textBoxMysqlDatabase.Text = DatabaseName;
            textBoxMysqlUserid.Text = MySQLUserid;
            textBoxMysqlPassword.Text = MySQLPassword;
            numericUpDownMySQLPort.Value = MySQLPort;
            textBoxChannel.Text = channel;
            radCheckBoxIgnoreRatingsBugs.Checked = ignoreRatingsBugs;
            radCheckBoxConvertFromUTC.Checked = convertFromUTC;
            ignoreEvents = false;

            // Empty connections and commands exist from here on, so later State checks and Close
            // calls have an object to act on even before DBInit or DBInitGUI has run.
            dbConn = new MySqlConnection();
            dbCommand = new MySqlCommand();

            dbConnGUI = new MySqlConnection();
            dbCommandGUI = new MySqlCommand();

            textBoxFlowURL.Text = flowURL;

            // Schedule files created or changed in the directory folder are read by OnChanged,
            // which writes to textBoxStatus, so the events are raised on the UI thread.
            Directory.CreateDirectory(directory);
            // Added to components so Dispose releases the watcher with the form; raising starts
            // only after both handlers are attached.
            FileSystemWatcher watcher = new FileSystemWatcher(directory);
            components.Add(watcher);
            watcher.SynchronizingObject = this;
            watcher.Created += new FileSystemEventHandler(OnChanged);
            watcher.Changed += new FileSystemEventHandler(OnChanged);
            watcher.EnableRaisingEvents = true;

            // Starts the first database check off the UI thread; its completion handler sets the
            // status light and, on failure, leaves the five-minute retry timer running.
            bgWorkerLoading.RunWorkerAsync();
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Snapshot of this form's settings in a new Instance, read through the locked properties;
        /// Settings applies such a snapshot back.
        /// </summary>
        public Instance GetInstance()
        {
            Instance instance = new Instance();
            instance.name = instanceName;
            instance.MySQLServer = MySQLServer;
            instance.MySQLUserid = MySQLUserid;
            instance.MySQLPassword = MySQLPassword;
            instance.MySQLPort = MySQLPort;
            instance.DatabaseName = DatabaseName;
            instance.flowURL = flowURL;
            instance.channel = channel;
            instance.ignoreRatingsBugs = ignoreRatingsBugs;
            instance.convertFromUTC = convertFromUTC;
            instance.contentGroup = contentGroup;
            return instance;
        }

        /// <summary>
        /// Writes an Instance back into the fields; only the name reaches a control here, through
        /// the instance property, so the other boxes show the values only when FormMain_Load runs
        /// afterwards.
        /// </summary>
        public void Settings(Instance instance)
        {
            this.instance = instance.name;
            MySQLServer = instance.MySQLServer;
            MySQLUserid = instance.MySQLUserid;
            MySQLPassword = instance.MySQLPassword;
            MySQLPort = instance.MySQLPort;
            DatabaseName = instance.DatabaseName;
            flowURL = instance.flowURL;
            channel = instance.channel;
            ignoreRatingsBugs = instance.ignoreRatingsBugs;
            convertFromUTC = instance.convertFromUTC;
            contentGroup = instance.contentGroup;
        }

        /// <summary>
        /// Write-only: sets the field, the name box and the window title in one chain; setting the
        /// box also raises textBoxInstance_TextChanged, which stores the same value again.
        /// </summary>
        public string instance
        {
            set
            {
                instanceName = textBoxInstance.Text = Text = value;
            }
        }

        /// <summary>
        /// The current settings as a connection string, shared by both connections. Connect
        /// Timeout is 30 seconds and Default Command Timeout is 60 seconds.
        /// </summary>
        private string ConnectionString()
        {
            // The builder escapes each value into the string, and utf8mb4 lets names read from
            // schedule files carry four-byte UTF-8 characters.
            return new MySqlConnectionStringBuilder { Server = MySQLServer, UserID = MySQLUserid, Password = MySQLPassword, Database = DatabaseName, Port = (uint)MySQLPort, ConnectionTimeout = 30, DefaultCommandTimeout = 60, CharacterSet = "utf8mb4" }.ConnectionString;
        }

        /// <summary>
        /// Builds a new connection on every call and rebinds the reused command to it.
        /// </summary>
        private void DBInit()
        {
            // A new connection object is built instead of reopening the old one, so settings
            // changed since the last run take effect.
            dbConn = new MySqlConnection(ConnectionString());
            dbCommand.CommandType = CommandType.Text;
            dbCommand.Connection = dbConn;
        }

        /// <summary>
        /// Opens the import connection unless it is already open; any failure, such as a wrong
        /// setting or a server not reached within the 30-second timeout, is logged and returned as
        /// false rather than thrown.
        /// </summary>
        private bool DBConnect()
        {
            try
            {
                if (dbConn.State != ConnectionState.Open)
                {
                    dbConn.Open();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": Error connecting to the database: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes the import connection, logging and returning false if Close throws;
        /// backgroundWorkerDatafeed_DoWork calls it from a finally block.
        /// </summary>
        public bool DBDisconnect()
        {
            try
            {
                dbConn.Close();
            }
            catch (Exception ex)
            {
                ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": Error disconnecting to the database: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The same as DBInit, but for the GUI connection pair.
        /// </summary>
        private void DBInitGUI()
        {
            dbConnGUI = new MySqlConnection(ConnectionString());
            dbCommandGUI.CommandType = CommandType.Text;
            dbCommandGUI.Connection = dbConnGUI;
        }

        /// <summary>
        /// Same as DBConnect for the GUI connection; the loading and test workers ignore its result
        /// and read dbConnGUI.State in their completion handlers instead.
        /// </summary>
        private bool DBConnectGUI()
        {
            try
            {
                if (dbConnGUI.State != ConnectionState.Open)
                {
                    dbConnGUI.Open();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": Error connecting to the database: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Callers close only after ToggleDBStatus(true) has run, because that method queries
        /// through this connection.
        /// </summary>
        public bool DBDisconnectGUI()
        {
            try
            {
                dbConnGUI.Close();
            }
            catch (Exception ex)
            {
                ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": Error disconnecting to the database: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on the UI thread after a check; with ok true it expects dbConnGUI to be open, since
        /// it looks up the source ID and reads the hub list through it.
        /// </summary>
        private void ToggleDBStatus(bool ok)
        {
            dbOK = ok;

            if (ok)
            {
                // Image 0 is keyed green_light.png and image 1 red_light.png in the designer's
                // image list.
                pictureBoxDBStatus.Image = imageListStatus.Images[0];

                // Reset first so a failed lookup leaves 0 rather than an ID from an earlier check.
                dataSourceID = 0;
                try
                {
                    SourceTracking sourceTracking = new SourceTracking(dbConnGUI, "");
                    // The returned ID is what ReadFeed writes into sourceID columns; an exception
                    // is logged and leaves it at 0.
                    dataSourceID = sourceTracking.GetSourceId("WideOrbit", "WO", SourceType.Flow, "https://www.wideorbit.com/", null);
                }
                catch (Exception ex)
                {
                    ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": " + ex.Message);
                }

                // Rebuilt on every successful check. A repeated hub name, or a hub named "Global",
                // is listed once, and the first ID wins. A failed query is logged and leaves the
                // groups read so far.
                comboBoxContentGroup.Items.Clear();
                contentGroups.Clear();
                // The combo is sorted, so "Global" is placed alphabetically among the hub names
                // and is not necessarily first.
                comboBoxContentGroup.Items.Add("Global");
                contentGroups.Add("Global", null);
                try
                {
                    // Reuses the GUI command that DBInitGUI bound to the open connection; the
                    // query takes no parameters.
                    dbCommandGUI.CommandText = "SELECT ID, hub_name FROM sr_users_hub";
                    using (MySqlDataReader rsHub = dbCommandGUI.ExecuteReader())
                    {
                        while (rsHub.Read())
                        {
                            string groupName = rsHub.GetString(1);
                            if (!contentGroups.ContainsKey(groupName))
                            {
                                contentGroups.Add(groupName, rsHub.GetInt32(0));
                                comboBoxContentGroup.Items.Add(groupName);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": " + ex.Message);
                }
                // Setting Text on the DropDownList combo selects the matching item and raises
                // SelectedIndexChanged, which updates contentGroup and hubID; if the saved group
                // matches no item, for example a hub since removed, the index stays below zero and
                // Global is selected instead.
                comboBoxContentGroup.Text = contentGroup;
                if (comboBoxContentGroup.SelectedIndex < 0)
                {
                    comboBoxContentGroup.Text = "Global";
                }
            }
            else
            {
                pictureBoxDBStatus.Image = imageListStatus.Images[1];
            }

            // The retry timer runs only while the last check failed; a success stops it and
            // enables group selection and the feed timer.
            timerTestDatabase.Enabled = !dbOK;
            comboBoxContentGroup.Enabled = dbOK;
            timerDatafeed.Enabled = dbOK;
        }

        /// <summary>
        /// Runs on the UI thread, so the form waits under a wait cursor for the connect attempt, up
        /// to the 30-second connect timeout.
        /// </summary>
        private void buttonTestDBConnect_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            // Copies every box, including the port, into the settings before building the
            // connection, so the test uses exactly what is shown.
            MySQLServer = textBoxMysqlServer.Text;
            DatabaseName = textBoxMysqlDatabase.Text;
            MySQLUserid = textBoxMysqlUserid.Text;
            MySQLPassword = textBoxMysqlPassword.Text;
            MySQLPort = (int)numericUpDownMySQLPort.Value;

            DBInitGUI();

            if (!DBConnectGUI())
            {
                ToggleDBStatus(false);
                MessageBox.Show("Could not connect to database.");
            }
            else
            {
                // ToggleDBStatus runs before the disconnect because it queries through this
                // still-open connection.
                ToggleDBStatus(true);
                MessageBox.Show("Successful connection to database.");
                DBDisconnectGUI();
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// A run that threw, for example because BeginTransaction or Commit failed, is logged and
        /// shown as a problem.
        /// </summary>
        private void backgroundWorkerDatafeed_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": " + e.Error.Message);
                errMsg = "Problems reading schedule";
            }

            // Runs on the UI thread, so it can write the box; errMsg is whatever the worker or the
            // error branch above left.
            textBoxStatus.Text = DateTime.Now.ToLongTimeString() + "  " + errMsg;
        }

        /// <summary>
        /// Runs off the UI thread with the file list as its argument. If the connection fails
        /// nothing is read, and errMsg says so. The connection is closed even when ReadFeed throws.
        /// </summary>
        private void backgroundWorkerDatafeed_DoWork(object sender, DoWorkEventArgs e)
        {
            // Both callers pass a string array: one path from OnChanged, or the dialog's whole
            // selection.
            string[] filenames = (string[])e.Argument;

            DBInit();

            if (DBConnect())
            {
                try
                {
                    ReadFeed(filenames);
                }
                finally
                {
                    DBDisconnect();
                }
            }
            else
            {
                errMsg = "Could not connect to database.";
            }
        }

        /// <summary>
        /// Processes files one at a time on the import connection; a problem with one file is
        /// logged and skips only that file. For each file it parses the BXF document into segments
        /// and assets, resolves the channel and asset-name IDs for the current hub, then in one
        /// transaction deletes the rows that start inside the schedule window and inserts the
        /// parsed ones.
        /// </summary>
        private void ReadFeed(string[] filenames)
        {
            foreach (string filename in filenames)
            {
                ErrorLog.Log(instanceName + ": Reading schedule: " + filename);

                // A watcher event can name a file that is already gone, and the dialog does not
                // check existence, so missing files are logged and skipped here.
                if (!File.Exists(filename))
                {
                    ErrorLog.Log(instanceName + ": " + filename + ": File does not exist");
                    continue;
                }

                // Lower-casing first makes the extension test case-insensitive, so ".XML" passes
                // too.
                if (!filename.ToLower().EndsWith(".xml"))
                {
                    ErrorLog.Log(instanceName + ": " + filename + ": File is not of type xml");
                    continue;
                }


                // Fresh lists for each file: fixed-length assets go to assets, open-ended ones to
                // emptyAssets until their OFF event, and both are merged before writing.
                List<Segment> segments = new List<Segment>();
                List<Asset> assets = new List<Asset>();
                List<Asset> emptyAssets = new List<Asset>();

                // MinValue marks a window bound as not read; the check after parsing relies on it.
                DateTime start = DateTime.MinValue;
                DateTime end = DateTime.MinValue;

                try
                {
                    
                    
                    // Holds the most recent Primary segment in document order and is carried
                    // across ScheduledEvents, since LOGO events take their start from it; before
                    // any Primary event it is a default Segment with both times at
                    // DateTime.MinValue.
                    Segment segment = new Segment();

                    // Trimmed before parsing so whitespace ahead of the XML declaration does not
                    // make Parse throw.
                    XDocument xDocument = XDocument.Parse(File.ReadAllText(filename).Trim());
                    XNamespace xnamespace = "http://smpte-ra.org/schemas/2021/2008/BXF";
                    // Every lookup is in the BXF namespace; a missing BxfMessage, BxfData or
                    // Schedule element makes the chain throw, and the catch below turns that into
                    // a logged skip.
                    XElement bxfSchedule = xDocument.Element(xnamespace + "BxfMessage").Element(xnamespace + "BxfData").Element(xnamespace + "Schedule");

                    // The XAttribute cast reads an XML dateTime and throws if the attribute is
                    // missing; a value ending in Z is UTC, and one without a zone is Unspecified,
                    // which ToLocalTime also treats as UTC.
                    start = (DateTime)bxfSchedule.Attribute("scheduleStart");
                    end = (DateTime)bxfSchedule.Attribute("scheduleEnd");

                    //get segments
                    foreach (XElement scheduledEvent in xDocument.Descendants(xnamespace + "ScheduledEvent"))
                    {
                        // Descendants rather than Elements, so EventData nested at any depth under
                        // the ScheduledEvent is read; eventType values other than the two below
                        // are ignored.
                        foreach (XElement eventData in scheduledEvent.Descendants(xnamespace + "EventData"))
                        {
                            var type = (string)eventData.Attribute("eventType");
                            if (type == "Primary")
                            {
                                // Only a primary event carrying a ProgramEvent with a
                                // SegmentNumber becomes a segment.
                                if (eventData.Element(xnamespace + "PrimaryEvent") != null && eventData.Element(xnamespace + "PrimaryEvent").Element(xnamespace + "ProgramEvent") != null && eventData.Element(xnamespace + "PrimaryEvent").Element(xnamespace + "ProgramEvent").Element(xnamespace + "SegmentNumber") != null)
                                {
                                    XElement startDateTime = eventData.Element(xnamespace + "StartDateTime").Element(xnamespace + "SmpteDateTime");
                                    string startDate = (string)startDateTime.Attribute("broadcastDate");
                                    string startTime = (string)startDateTime.Element(xnamespace + "SmpteTimeCode");
                                    string durationTime = string.Empty;
                                    if (eventData.Element(xnamespace + "LengthOption") != null)
                                    {
                                        durationTime = (string)eventData.Element(xnamespace + "LengthOption").Element(xnamespace + "Duration").Element(xnamespace + "SmpteDuration").Element(xnamespace + "SmpteTimeCode");
                                    }
                                    Segment currSegment = new Segment();
                                    // broadcastDate is an xs:date, read as year-month-day. The
                                    // time code is hours:minutes:seconds, with any frame field
                                    // after it ignored.
                                    string[] startDateParts = startDate.Split('-');
                                    string[] startTimeParts = startTime.Split(':');
                                    string[] durationTimeParts = durationTime.Split(':');
                                    int month = 0, day = 0, year = 0;
                                    // TryParse leaves 0 for a part that is not a number, and a
                                    // month or day of 0 makes the DateTime constructor below
                                    // throw, which skips the file.
                                    int.TryParse(startDateParts[0], out year);
                                    int.TryParse(startDateParts[1], out month);
                                    int.TryParse(startDateParts[2], out day);
                                    int hour = 0, minute = 0, second = 0;
                                    int.TryParse(startTimeParts[0], out hour);
                                    int.TryParse(startTimeParts[1], out minute);
                                    int.TryParse(startTimeParts[2], out second);
                                    int durationHour = 0, durationMinute = 0, durationSecond = 0;
                                    int.TryParse(durationTimeParts[0], out durationHour);
                                    int.TryParse(durationTimeParts[1], out durationMinute);
                                    int.TryParse(durationTimeParts[2], out durationSecond);

                                    // For time code 06:30:00:00 and duration 00:30:00:00, start is
                                    // 06:30:00 on the broadcast date, durInSec is 1800 and end is
                                    // 07:00:00; the value has Kind Unspecified.
                                    currSegment.start = new DateTime(year, month, day, hour, minute, second);
                                    int durInSec = (durationHour * 3600) + (durationMinute * 60) + durationSecond;
                                    currSegment.end = currSegment.start.AddSeconds(durInSec);
                                    // Remembered so the LOGO events that follow are placed
                                    // relative to this segment.
                                    segment = currSegment;
                                    segments.Add(currSegment);
                                }
                            }
                            else if (type == "NonPrimary")
                            {
                                // Only non-primary events named LOGO are read; every other
                                // secondary event is passed over.
                                if (eventData.Element(xnamespace + "NonPrimaryEvent") != null && eventData.Element(xnamespace + "NonPrimaryEvent").Element(xnamespace + "NonPrimaryEventName") != null && (string)eventData.Element(xnamespace + "NonPrimaryEvent").Element(xnamespace + "NonPrimaryEventName") == "LOGO")
                                {
                                    // With the option on, an event titled "Rating Bug" is
                                    // skipped, and one without an EventTitle is kept. Skipping
                                    // continues with the next EventData of the same
                                    // ScheduledEvent.
                                    if (ignoreRatingsBugs && ((string)eventData.Element(xnamespace + "EventTitle") ?? string.Empty).Contains("Rating Bug"))
                                    {
                                        continue;
                                    }
                                    string assetName = string.Empty;
                                    if (eventData.Element(xnamespace + "NonPrimaryEvent").Element(xnamespace + "Macros") != null)
                                    {
                                        bool isStart = true;
                                        bool hasDur = false;
                                        // assetName takes the first non-empty parameter value; OFF
                                        // marks the event as closing an open asset and DURATION
                                        // marks a fixed length. Scanning continues after the name
                                        // is found, so either flag can appear anywhere in the
                                        // list.
                                        foreach (XElement macroParam in eventData.Element(xnamespace + "NonPrimaryEvent").Element(xnamespace + "Macros").Descendants(xnamespace + "MacroParameterString"))
                                        {
                                            if (assetName.Length == 0)
                                            {
                                                assetName = (string)macroParam;
                                            }

                                            if ((string)macroParam == "OFF")
                                            {
                                                isStart = false;
                                                continue;
                                            }

                                            if ((string)macroParam == "DURATION")
                                            {
                                                hasDur = true;
                                                continue;
                                            }
                                        }

                                        // Offset in whole seconds from the current segment's
                                        // start, positive only when direction is exactly
                                        // "Positive"; anything else negates it. For 00:01:30:00
                                        // with direction Negative, offset is -90.
                                        int offset = 0;
                                        if (eventData.Element(xnamespace + "NonPrimaryEvent").Element(xnamespace + "Offset") != null)
                                        {
                                            bool isPositive = (string)eventData.Element(xnamespace + "NonPrimaryEvent").Element(xnamespace + "Offset").Attribute("direction") == "Positive";
                                            string[] offsetTimeParts = ((string)eventData.Element(xnamespace + "NonPrimaryEvent").Element(xnamespace + "Offset").Element(xnamespace + "OffsetTime").Element(xnamespace + "SmpteTimeCode")).Split(':');
                                            int hour = 0, minute = 0, second = 0;
                                            int.TryParse(offsetTimeParts[0], out hour);
                                            int.TryParse(offsetTimeParts[1], out minute);
                                            int.TryParse(offsetTimeParts[2], out second);
                                            offset = (hour * 3600) + (minute * 60) + second;
                                            if (!isPositive)
                                            {
                                                offset = -1 * offset;
                                            }
                                        }
                                        XElement startDateTime = eventData.Element(xnamespace + "StartDateTime").Element(xnamespace + "SmpteDateTime");
                                        string startDate = (string)startDateTime.Attribute("broadcastDate");
                                        string startTime = (string)startDateTime.Element(xnamespace + "SmpteTimeCode");
                                        // With DURATION the asset is complete within this one
                                        // event; if it has no LengthOption, nothing is added for
                                        // it.
                                        if (hasDur)
                                        {
                                            if (eventData.Element(xnamespace + "LengthOption") != null)
                                            {
                                                string[] durationTimeParts = ((string)eventData.Element(xnamespace + "LengthOption").Element(xnamespace + "Duration").Element(xnamespace + "SmpteDuration").Element(xnamespace + "SmpteTimeCode")).Split(':');
                                                int hour = 0, minute = 0, second = 0;
                                                int.TryParse(durationTimeParts[0], out hour);
                                                int.TryParse(durationTimeParts[1], out minute);
                                                int.TryParse(durationTimeParts[2], out second);
                                                int durInSec = (hour * 3600) + (minute * 60) + second;

                                                Asset asset = new Asset();
                                                asset.houseID = assetName;
                                                // Segment start 06:30:00, offset +10 and a 15-second
                                                // duration give an asset from 06:30:10 to 06:30:25.
                                                asset.start = segment.start.AddSeconds(offset);
                                                asset.end = asset.start.AddSeconds(durInSec);
                                                assets.Add(asset);
                                            }
                                        }
                                        else
                                        {
                                            // Without DURATION, an ON event opens an asset that
                                            // runs to the end of its segment, and a later OFF
                                            // event moves that end.
                                            if (isStart)
                                            {
                                                Asset asset = new Asset();
                                                asset.houseID = assetName;
                                                asset.start = segment.start.AddSeconds(offset);
                                                asset.end = segment.end;
                                                emptyAssets.Add(asset);
                                            }
                                            else
                                            {
                                                // An OFF event with no open asset is ignored;
                                                // otherwise, if the last opened asset ended with its
                                                // segment at 07:00:00, an OFF offset of -5 seconds
                                                // makes it end at 06:59:55.
                                                if (emptyAssets.Count > 0)
                                                {
                                                    // just an end asset - assuming it is the end for an open asset
                                                    emptyAssets[emptyAssets.Count - 1].end = emptyAssets[emptyAssets.Count - 1].end.AddSeconds(offset);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any parse error, including an index past the end of a split time code, logs
                    // and skips the whole file with nothing written for it.
                    ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": " + ex.Message);
                    continue;
                }

                // Reached only when parsing succeeded; a window bound still at DateTime.MinValue
                // stops the file's import and sets the problem status.
                if (start == DateTime.MinValue || end == DateTime.MinValue)
                {
                    errMsg = "Problems reading schedule";
                    continue;
                }

                int channelID = 0;

                try
                {
                    // Parameters are cleared once here and reused by the INSERT below, which
                    // depends on @name and, for a hub, @hubID still being on the command.
                    dbCommand.Parameters.Clear();
                    if (!hubID.HasValue)
                    {
                        dbCommand.CommandText = "SELECT id FROM channel WHERE name=@name AND hubID IS NULL";
                    }
                    else
                    {
                        dbCommand.CommandText = "SELECT id FROM channel WHERE name=@name AND hubID=@hubID";
                        dbCommand.Parameters.AddWithValue("@hubID", hubID.Value);
                    }
                    dbCommand.Parameters.AddWithValue("@name", channel);
                    // If several channels share the name under this hub, only the first returned
                    // row is used.
                    using (MySqlDataReader rsChannel = dbCommand.ExecuteReader())
                    {
                        if (rsChannel.Read())
                        {
                            channelID = rsChannel.GetInt32(0);
                        }
                    }

                    // No row matched, so the channel is created and its new auto-increment ID
                    // taken.
                    if (channelID == 0)
                    {
                        if (!hubID.HasValue)
                        {
                            dbCommand.CommandText = "INSERT INTO channel (name) VALUES (@name)";
                        }
                        else
                        {
                            dbCommand.CommandText = "INSERT INTO channel (name, hubID) VALUES (@name, @hubID)";
                        }
                        dbCommand.ExecuteNonQuery();
                       channelID = (int)dbCommand.LastInsertedId;                       
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": " + ex.Message);
                    continue;
                }

                // Zero here means neither the lookup nor the insert produced an ID, so the file is
                // skipped.
                if (channelID == 0)
                {
                    continue;
                }

                // Cache of existing asset names for this hub, keeping the first ID when a name
                // repeats; names inserted below are added to it, so a name repeated in the same
                // file is inserted only once.
                Dictionary<string, int> assetNames = new Dictionary<string, int>();

                try
                {
                    if (!hubID.HasValue)
                    {
                        dbCommand.CommandText = "SELECT ID, name FROM named_asset WHERE hubID IS NULL";
                    }
                    else
                    {
                        // The null case needs IS NULL instead, because a comparison with NULL
                        // matches no row in SQL.
                        dbCommand.CommandText = string.Format("SELECT ID, name FROM named_asset WHERE hubID={0}", hubID);
                    }
                    using (MySqlDataReader rsIdents = dbCommand.ExecuteReader())
                    {
                        while (rsIdents.Read())
                        {
                            int id = rsIdents.GetInt32(0);
                            string name = rsIdents.GetString(1);
                            if (!assetNames.ContainsKey(name))
                            {
                                assetNames.Add(name, id);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": " + ex.Message);
                    continue;
                }

                // Deletes and inserts for one file share this transaction; leaving the using block
                // without Commit, as the continue statements in the delete catches do, disposes it
                // and rolls that file's changes back.
                using (MySqlTransaction transaction = dbConn.BeginTransaction())
                {
                    try
                    {
                        // Removes the segments this source wrote earlier for this channel whose
                        // start falls in the half-open window from scheduleStart up to
                        // scheduleEnd, so re-reading a file replaces them instead of duplicating
                        // them.
                        dbCommand.CommandText = "DELETE FROM channel_segment_schedule WHERE channelID=@channelID AND start >= @start AND start < @end AND sourceID=@sourceID";
                        dbCommand.Parameters.Clear();
                        dbCommand.Parameters.AddWithValue("@channelID", channelID);
                        // The window bounds get the same conversion as the inserted rows, so the
                        // delete compares times in the same zone.
                        dbCommand.Parameters.AddWithValue("@start", convertFromUTC?start.ToLocalTime():start);
                        dbCommand.Parameters.AddWithValue("@end", convertFromUTC ? end.ToLocalTime() : end);
                        dbCommand.Parameters.AddWithValue("@sourceID", dataSourceID);
                        dbCommand.ExecuteNonQuery();

                    }
                    catch (Exception ex)
                    {
                        ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": " + ex.Message);
                        continue;
                    }

                    foreach (var segment in segments)
                    {
                        try
                        {
                            // Zero-length segments, such as one with a 00:00:00:00 duration, are
                            // not stored.
                            if (segment.start == segment.end)
                            {
                                continue;
                            }

                            if (convertFromUTC)
                            {
                                ErrorLog.Log(instanceName + ": Segment added: UTC Start Time: " + segment.start.ToString() + ", Local Start Time: " + segment.start.ToLocalTime().ToString());
                                ErrorLog.Log(instanceName + ": Segment added: UTC End Time: " + segment.end.ToString() + ", Local End Time: " + segment.end.ToLocalTime().ToString());
                            }
                            dbCommand.CommandText = "INSERT INTO channel_segment_schedule (channelID, start, end, sourceID) VALUES (@channelID, @start, @end, @sourceID)";
                            dbCommand.Parameters.Clear();
                            dbCommand.Parameters.AddWithValue("@channelID", channelID);
                            dbCommand.Parameters.AddWithValue("@start", convertFromUTC ? segment.start.ToLocalTime():segment.start);
                            dbCommand.Parameters.AddWithValue("@end", convertFromUTC ? segment.end.ToLocalTime() : segment.end);
                            dbCommand.Parameters.AddWithValue("@sourceID", dataSourceID);
                            dbCommand.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            // A failed insert is logged and the loop moves on; the other segments
                            // still commit with the transaction.
                            ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": " + ex.Message);
                        }
                    }

                    try
                    {
                        // Master rows are limited to this source, while the second delete filters
                        // only on channel and window, removing every named_asset_schedule row for
                        // the channel that starts inside it.
                        dbCommand.CommandText = "DELETE FROM named_asset_schedule_master WHERE channelID=@channelID AND start >= @start AND start < @end AND sourceID=@sourceID";
                        dbCommand.Parameters.Clear();
                        dbCommand.Parameters.AddWithValue("@channelID", channelID);
                        dbCommand.Parameters.AddWithValue("@start", convertFromUTC ? start.ToLocalTime() : start);
                        dbCommand.Parameters.AddWithValue("@end", convertFromUTC ? end.ToLocalTime() : end);
                        dbCommand.Parameters.AddWithValue("@sourceID", dataSourceID);
                        dbCommand.ExecuteNonQuery();
                        dbCommand.CommandText = "DELETE FROM named_asset_schedule WHERE channelID=@channelID AND start >= @start AND start < @end";
                        dbCommand.Parameters.Clear();
                        dbCommand.Parameters.AddWithValue("@channelID", channelID);
                        dbCommand.Parameters.AddWithValue("@start", convertFromUTC ? start.ToLocalTime() : start);
                        dbCommand.Parameters.AddWithValue("@end", convertFromUTC ? end.ToLocalTime() : end);
                        dbCommand.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": " + ex.Message);
                        continue;
                    }

                    // Open-ended assets are written after the fixed-length ones, with whatever end
                    // their OFF events left.
                    foreach (var emptyAsset in emptyAssets)
                    {
                        assets.Add(emptyAsset);
                    }

                    foreach (var asset in assets)
                    {
                        try
                        {
                            // Zero-length assets are skipped, including an open asset that an OFF
                            // offset moved back onto its own start.
                            if (asset.start == asset.end)
                            {
                                continue;
                            }

                            int namedAssetID = 0;

                            // An unknown name is inserted into named_asset with the name as its
                            // description, under the current hub when one is selected.
                            if (!assetNames.TryGetValue(asset.houseID, out namedAssetID))
                            {
                                dbCommand.Parameters.Clear();
                                if (!hubID.HasValue)
                                {
                                    dbCommand.CommandText = "INSERT INTO named_asset (name, description) VALUES (@name, @description)";
                                }
                                else
                                {
                                    dbCommand.CommandText = "INSERT INTO named_asset (name, description, hubID) VALUES (@name, @description, @hubID)";
                                    dbCommand.Parameters.AddWithValue("@hubID", hubID.Value);
                                }
                                dbCommand.Parameters.AddWithValue("@name", asset.houseID);
                                dbCommand.Parameters.AddWithValue("@description", asset.houseID);
                                dbCommand.ExecuteNonQuery();
                                namedAssetID = (int)dbCommand.LastInsertedId;
                                assetNames.Add(asset.houseID, namedAssetID);
                            }

                            if (convertFromUTC)
                            {
                                ErrorLog.Log(instanceName + ": Asset added: " + asset.houseID + ", UTC Time: " + asset.start.ToString() + ", Local Time: " + asset.start.ToLocalTime().ToString());
                            }

                            dbCommand.CommandText = "INSERT INTO named_asset_schedule_master (channelID, namedAssetID, start, end, lastModifiedUserDate, sourceID) VALUES (@channelID, @namedAssetID, @start, @end, @lastModified, @sourceID)";
                            dbCommand.Parameters.Clear();
                            dbCommand.Parameters.AddWithValue("@channelID", channelID);
                            dbCommand.Parameters.AddWithValue("@namedAssetID", namedAssetID);
                            dbCommand.Parameters.AddWithValue("@start", convertFromUTC ? asset.start.ToLocalTime() : asset.start);
                            dbCommand.Parameters.AddWithValue("@end", convertFromUTC ? asset.end.ToLocalTime() : asset.end);
                            // lastModifiedUserDate is the local time of the import and is never
                            // converted.
                            dbCommand.Parameters.AddWithValue("@lastModified", DateTime.Now);
                            dbCommand.Parameters.AddWithValue("@sourceID", dataSourceID);
                            dbCommand.ExecuteNonQuery();
                            // The master row's new ID links the named_asset_schedule row to it
                            // through msID, so this insert has to follow the master insert on the
                            // same command.
                            int msID = (int)dbCommand.LastInsertedId;
                            dbCommand.CommandText = "INSERT INTO named_asset_schedule (channelID, namedAssetID, start, end, msID) VALUES (@channelID, @namedAssetID, @start, @end, @msID)";
                            dbCommand.Parameters.Clear();
                            dbCommand.Parameters.AddWithValue("@channelID", channelID);
                            dbCommand.Parameters.AddWithValue("@namedAssetID", namedAssetID);
                            dbCommand.Parameters.AddWithValue("@start", convertFromUTC ? asset.start.ToLocalTime() : asset.start);
                            dbCommand.Parameters.AddWithValue("@end", convertFromUTC ? asset.end.ToLocalTime() : asset.end);
                            dbCommand.Parameters.AddWithValue("@msID", msID);
                            dbCommand.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            // A failure is logged and the loop continues; anything this asset
                            // already inserted stays in the transaction and commits with the rest.
                            ErrorLog.Log(ErrorLogType.ERROR, instanceName + ": " + ex.Message);
                        }
                    }

                    // If Commit throws, the exception leaves ReadFeed and ends the run for the
                    // remaining files, and the completion handler reports it.
                    transaction.Commit();
                }
                // Set after each committed file, replacing any problem message an earlier file of
                // this run left.
                errMsg = "Schedule(s) successfully read";

            }
        }

        /// <summary>
        /// Runs on the UI thread through the watcher's SynchronizingObject; Created and Changed
        /// both yield the file path, while Deleted, Renamed and the combined flag leave it empty so
        /// no read starts.
        /// </summary>
        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            string filename = string.Empty;

            switch (e.ChangeType)
            {
                case WatcherChangeTypes.Created:
                    filename = e.FullPath;
                    textBoxStatus.Text = DateTime.Now.ToLongTimeString() + " New file dropped into directory: " + filename;
                    break;
                case WatcherChangeTypes.Changed:
                    filename = e.FullPath;
                    textBoxStatus.Text = DateTime.Now.ToLongTimeString() + " New file dropped into directory: " + filename;
                    break;
                case WatcherChangeTypes.Deleted: break;
                case WatcherChangeTypes.Created | WatcherChangeTypes.Deleted: break;
                case WatcherChangeTypes.Renamed: break;
            }

            // Compares clock times as long time strings, so at one-second resolution: a copy that
            // raises Created and Changed both at 10:15:03 starts only one read. The test comes
            // before the filename check, so any event in that second returns here.
            if (DateTime.Now.ToLongTimeString() == lastRead.ToLongTimeString())
            {
                return;
            }

            // An event arriving while an import runs is dropped, not queued, and lastRead moves
            // only when a read really starts.
            if (filename.Length > 0 && !bgWorkerDatafeed.IsBusy)
            {
                lastRead = DateTime.Now;

                errMsg = "Reading file...";
                textBoxStatus.Text = DateTime.Now.ToLongTimeString() + "  " + errMsg;

                bgWorkerDatafeed.RunWorkerAsync(new string[] { filename });
            }
        }

        /// <summary>
        /// Opens the GUI connection off the UI thread at startup; the completion handler reads the
        /// outcome from dbConnGUI.State.
        /// </summary>
        private void bgWorkerLoading_DoWork(object sender, DoWorkEventArgs e)
        {
            DBInitGUI();
            DBConnectGUI();
        }

        /// <summary>
        /// On the UI thread: a success updates the status while still connected and then closes;
        /// otherwise the red light is shown and the retry timer stays on.
        /// </summary>
        private void bgWorkerLoading_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (dbConnGUI.State == ConnectionState.Open)
            {
                ToggleDBStatus(true);
                DBDisconnectGUI();
                return;
            }

            ToggleDBStatus(false);
        }

        /// <summary>
        /// Typing a name renames the instance and the window title together.
        /// </summary>
        private void textBoxInstance_TextChanged(object sender, EventArgs e)
        {
            instanceName = Text = textBoxInstance.Text;
        }

        /// <summary>
        /// Reads DBLocation, DBName and DBPort through FlowConnect and, if all are usable, fills
        /// the MySQL boxes and runs the connection test. The box changes pass through the change
        /// handlers, which store them in the settings before the test copies them again.
        /// </summary>
        private void radButtonGetDBInfo_Click(object sender, EventArgs e)
        {
            if (textBoxFlowURL.Text.Length == 0)
            {
                MessageBox.Show("Please enter a Flow URL");
                return;
            }

            flowURL = textBoxFlowURL.Text;

            FlowConnect flow = new FlowConnect(flowURL);

            if (flow != null)
            {
                var preferenceItems = flow.GetPreferences();
                string location = preferenceItems.GetValue("DBLocation");
                string dbName = preferenceItems.GetValue("DBName");
                int port = 3306;
                string portStr = preferenceItems.GetValue("DBPort");

                // All three must pass: non-empty location and database name, and a port string
                // that parses as an int, such as "3306".
                if (location.Length > 0 && dbName.Length > 0 && int.TryParse(portStr, out port))
                {
                    textBoxMysqlServer.Text = location;
                    textBoxMysqlDatabase.Text = dbName;
                    numericUpDownMySQLPort.Value = port;

                    radButtonTestDBConnect.PerformClick();
                }
                else
                {
                    MessageBox.Show("Couldn't get attributes from that url");
                }
            }
            else
            {
                MessageBox.Show("Couldn't get attributes from that url");
            }
        }

        /// <summary>
        /// TryGetValue sets hubID to null both for Global and for a name missing from the map, so
        /// both lead to the no-hub queries.
        /// </summary>
        private void comboBoxContentGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            contentGroup = comboBoxContentGroup.Text;
            contentGroups.TryGetValue(contentGroup, out hubID);
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// These change handlers keep the settings in step with what is typed; the ignoreEvents
        /// test stops FormMain_Load's own copy into the boxes from being written back.
        /// </summary>
        private void textBoxMysqlServer_TextChanged(object sender, EventArgs e)
        {
            if (ignoreEvents)
            {
                return;
            }

            MySQLServer = textBoxMysqlServer.Text;
        }

        private void textBoxMysqlDatabase_TextChanged(object sender, EventArgs e)
        {
            if (ignoreEvents)
            {
                return;
            }

            DatabaseName = textBoxMysqlDatabase.Text;
        }

        private void textBoxMysqlUserid_TextChanged(object sender, EventArgs e)
        {
            if (ignoreEvents)
            {
                return;
            }

            MySQLUserid = textBoxMysqlUserid.Text;
        }

        private void textBoxMysqlPassword_TextChanged(object sender, EventArgs e)
        {
            if (ignoreEvents)
            {
                return;
            }

            MySQLPassword = textBoxMysqlPassword.Text;
        }

        /// <summary>
        /// Start time of the last watcher-triggered read; only OnChanged reads or writes it.
        /// </summary>
        private DateTime lastRead = DateTime.MinValue;

        /// <summary>
        /// Guards the settings properties; as a field initializer it exists before
        /// InitializeComponent or any handler runs.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Fires every 300000 ms, five minutes, while enabled; a check still running is not started
        /// a second time.
        /// </summary>
        private void timerTestDatabase_Tick(object sender, EventArgs e)
        {
            if (!bgWorkerTestDatabase.IsBusy)
            {
                bgWorkerTestDatabase.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The same connect attempt as at load, repeated by the timer.
        /// </summary>
        private void bgWorkerTestDatabase_DoWork(object sender, DoWorkEventArgs e)
        {
            DBInitGUI();
            DBConnectGUI();
        }

        /// <summary>
        /// Acts only on success; a failed retry leaves the red light on and the timer running for
        /// its next tick.
        /// </summary>
        private void bgWorkerTestDatabase_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (dbConnGUI.State == ConnectionState.Open)
            {
                ToggleDBStatus(true);
                DBDisconnectGUI();
            }
        }

        /// <summary>
        /// Skipped while FormMain_Load sets the box from the field.
        /// </summary>
        private void radCheckBoxIgnoreRatingsBugs_ToggleStateChanged(object sender, Telerik.WinControls.UI.StateChangedEventArgs args)
        {
            if (!ignoreEvents)
            {
                ignoreRatingsBugs = radCheckBoxIgnoreRatingsBugs.Checked;
            }
        }

        private void numericUpDownMySQLPort_ValueChanged(object sender, EventArgs e)
        {
            if (!ignoreEvents)
            {
                MySQLPort =(int)numericUpDownMySQLPort.Value;
            }
        }

        private void radCheckBoxConvertFromUTC_ToggleStateChanged(object sender, Telerik.WinControls.UI.StateChangedEventArgs args)
        {
            if (!ignoreEvents)
            {
                convertFromUTC = radCheckBoxConvertFromUTC.Checked;
            }
        }

        /// <summary>
        /// The dialog allows several files and does not check that they exist, which ReadFeed does
        /// instead; a selection made while an import runs is dropped, and cancelling clears the
        /// status box.
        /// </summary>
        private void radButtonChooseFiles_Click(object sender, EventArgs e)
        {
            openFileDialog.FileName = string.Empty;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string[] filenames = openFileDialog.FileNames;

                if (filenames.Length > 0 && !bgWorkerDatafeed.IsBusy)
                {
                    bgWorkerDatafeed.RunWorkerAsync(filenames);

                    errMsg = "Reading schedule file(s)...";
                    textBoxStatus.Text = DateTime.Now.ToLongTimeString() + "  " + errMsg;
                }
            }
            else
            {
                textBoxStatus.Text = string.Empty;
            }
        }

        /// <summary>
        /// Stored only outside FormMain_Load's copy; ReadFeed reads the new name on its next file.
        /// </summary>
        private void textBoxChannel_TextChanged(object sender, EventArgs e)
        {
            if (!ignoreEvents)
            {
                channel = textBoxChannel.Text;
            }
        }

        #endregion

        #region BASIC

        /// <summary>
        /// Without Globals.exit set, closing asks for confirmation and answering No keeps the
        /// window open; with it set, the form closes without asking.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Globals.exit)
            {
                return;
            }

            if (MessageBox.Show("Are you sure you want to delete this instance?", "Delete Instance", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region WindowsFormsDesigner

        /// <summary>
        /// components holds the timers, image list and tooltip from InitializeComponent and the
        /// folder watcher added in FormMain_Load, so all of them are disposed with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the Run page with the file button and status box, the Setup page with instance,
        /// MySQL, channel, content-group and option controls, and the status light below the pages,
        /// and attaches every handler used above. The content-group combo is a sorted DropDownList
        /// that starts disabled until ToggleDBStatus enables it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.textBoxStatus = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.textBoxInstance = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.numericUpDownMySQLPort = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.textBoxFlowURL = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.radButtonGetDBInfo = new Telerik.WinControls.UI.RadButton();
            this.radButtonTestDBConnect = new Telerik.WinControls.UI.RadButton();
            this.textBoxMysqlDatabase = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxMysqlPassword = new System.Windows.Forms.TextBox();
            this.textBoxMysqlUserid = new System.Windows.Forms.TextBox();
            this.textBoxMysqlServer = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.pictureBoxDBStatus = new System.Windows.Forms.PictureBox();
            this.timerDatafeed = new System.Windows.Forms.Timer(this.components);
            this.bgWorkerDatafeed = new System.ComponentModel.BackgroundWorker();
            this.bgWorkerLoading = new System.ComponentModel.BackgroundWorker();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.radPageViewMain = new Telerik.WinControls.UI.RadPageView();
            this.radPageRun = new Telerik.WinControls.UI.RadPageViewPage();
            this.radButtonChooseFiles = new Telerik.WinControls.UI.RadButton();
            this.radGroupBox2 = new Telerik.WinControls.UI.RadGroupBox();
            this.radPageSetup = new Telerik.WinControls.UI.RadPageViewPage();
            this.radCheckBoxConvertFromUTC = new Telerik.WinControls.UI.RadCheckBox();
            this.radCheckBoxIgnoreRatingsBugs = new Telerik.WinControls.UI.RadCheckBox();
            this.textBoxChannel = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxContentGroup = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.imageListStatus = new System.Windows.Forms.ImageList(this.components);
            this.timerTestDatabase = new System.Windows.Forms.Timer(this.components);
            this.bgWorkerTestDatabase = new System.ComponentModel.BackgroundWorker();
            this.label9 = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.groupBox5.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMySQLPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radButtonGetDBInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radButtonTestDBConnect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDBStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radPageViewMain)).BeginInit();
            this.radPageViewMain.SuspendLayout();
            this.radPageRun.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radButtonChooseFiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).BeginInit();
            this.radGroupBox2.SuspendLayout();
            this.radPageSetup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radCheckBoxConvertFromUTC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radCheckBoxIgnoreRatingsBugs)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxStatus
            // 
            this.textBoxStatus.BackColor = System.Drawing.Color.LemonChiffon;
            this.textBoxStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxStatus.Location = new System.Drawing.Point(15, 50);
            this.textBoxStatus.Multiline = true;
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.ReadOnly = true;
            this.textBoxStatus.Size = new System.Drawing.Size(425, 110);
            this.textBoxStatus.TabIndex = 0;
            this.textBoxStatus.TabStop = false;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.textBoxInstance);
            this.groupBox5.Controls.Add(this.label1);
            this.groupBox5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox5.Location = new System.Drawing.Point(8, 3);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(464, 64);
            this.groupBox5.TabIndex = 0;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Instance";
            // 
            // textBoxInstance
            // 
            this.textBoxInstance.BackColor = System.Drawing.Color.White;
            this.textBoxInstance.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxInstance.Location = new System.Drawing.Point(77, 24);
            this.textBoxInstance.Name = "textBoxInstance";
            this.textBoxInstance.Size = new System.Drawing.Size(272, 22);
            this.textBoxInstance.TabIndex = 34;
            this.textBoxInstance.TextChanged += new System.EventHandler(this.textBoxInstance_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(8, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 16);
            this.label1.TabIndex = 35;
            this.label1.Text = "Name";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.numericUpDownMySQLPort);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.Controls.Add(this.textBoxFlowURL);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.radButtonGetDBInfo);
            this.groupBox3.Controls.Add(this.radButtonTestDBConnect);
            this.groupBox3.Controls.Add(this.textBoxMysqlDatabase);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.textBoxMysqlPassword);
            this.groupBox3.Controls.Add(this.textBoxMysqlUserid);
            this.groupBox3.Controls.Add(this.textBoxMysqlServer);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox3.Location = new System.Drawing.Point(7, 73);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(465, 174);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "MySQL";
            // 
            // numericUpDownMySQLPort
            // 
            this.numericUpDownMySQLPort.Location = new System.Drawing.Point(345, 41);
            this.numericUpDownMySQLPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numericUpDownMySQLPort.Name = "numericUpDownMySQLPort";
            this.numericUpDownMySQLPort.Size = new System.Drawing.Size(72, 22);
            this.numericUpDownMySQLPort.TabIndex = 5;
            this.numericUpDownMySQLPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDownMySQLPort.Value = new decimal(new int[] {
            3306,
            0,
            0,
            0});
            this.numericUpDownMySQLPort.ValueChanged += new System.EventHandler(this.numericUpDownMySQLPort_ValueChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Location = new System.Drawing.Point(342, 24);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(32, 16);
            this.label11.TabIndex = 44;
            this.label11.Text = "Port";
            // 
            // textBoxFlowURL
            // 
            this.textBoxFlowURL.BackColor = System.Drawing.Color.White;
            this.textBoxFlowURL.Location = new System.Drawing.Point(78, 21);
            this.textBoxFlowURL.Name = "textBoxFlowURL";
            this.textBoxFlowURL.Size = new System.Drawing.Size(255, 22);
            this.textBoxFlowURL.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(9, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 16);
            this.label2.TabIndex = 41;
            this.label2.Text = "Flow URL";
            // 
            // radButtonGetDBInfo
            // 
            this.radButtonGetDBInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radButtonGetDBInfo.Location = new System.Drawing.Point(345, 79);
            this.radButtonGetDBInfo.Name = "radButtonGetDBInfo";
            this.radButtonGetDBInfo.Size = new System.Drawing.Size(107, 37);
            this.radButtonGetDBInfo.TabIndex = 5;
            this.radButtonGetDBInfo.Text = "Get DB Info from Flow URL";
            this.radButtonGetDBInfo.TextWrap = true;
            this.radButtonGetDBInfo.Click += new System.EventHandler(this.radButtonGetDBInfo_Click);
            // 
            // radButtonTestDBConnect
            // 
            this.radButtonTestDBConnect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radButtonTestDBConnect.Location = new System.Drawing.Point(345, 122);
            this.radButtonTestDBConnect.Name = "radButtonTestDBConnect";
            this.radButtonTestDBConnect.Size = new System.Drawing.Size(107, 37);
            this.radButtonTestDBConnect.TabIndex = 37;
            this.radButtonTestDBConnect.Text = "Test Connection";
            this.radButtonTestDBConnect.Click += new System.EventHandler(this.buttonTestDBConnect_Click);
            // 
            // textBoxMysqlDatabase
            // 
            this.textBoxMysqlDatabase.BackColor = System.Drawing.Color.White;
            this.textBoxMysqlDatabase.Location = new System.Drawing.Point(78, 79);
            this.textBoxMysqlDatabase.Name = "textBoxMysqlDatabase";
            this.textBoxMysqlDatabase.Size = new System.Drawing.Size(255, 22);
            this.textBoxMysqlDatabase.TabIndex = 2;
            this.textBoxMysqlDatabase.TextChanged += new System.EventHandler(this.textBoxMysqlDatabase_TextChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Location = new System.Drawing.Point(9, 81);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(68, 16);
            this.label8.TabIndex = 35;
            this.label8.Text = "Database";
            // 
            // textBoxMysqlPassword
            // 
            this.textBoxMysqlPassword.BackColor = System.Drawing.Color.White;
            this.textBoxMysqlPassword.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxMysqlPassword.Location = new System.Drawing.Point(78, 137);
            this.textBoxMysqlPassword.Name = "textBoxMysqlPassword";
            this.textBoxMysqlPassword.PasswordChar = '*';
            this.textBoxMysqlPassword.Size = new System.Drawing.Size(255, 22);
            this.textBoxMysqlPassword.TabIndex = 4;
            this.textBoxMysqlPassword.Text = "YOUR_MYSQL_PASSWORD";
            this.textBoxMysqlPassword.TextChanged += new System.EventHandler(this.textBoxMysqlPassword_TextChanged);
            // 
            // textBoxMysqlUserid
            // 
            this.textBoxMysqlUserid.BackColor = System.Drawing.Color.White;
            this.textBoxMysqlUserid.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxMysqlUserid.Location = new System.Drawing.Point(78, 108);
            this.textBoxMysqlUserid.Name = "textBoxMysqlUserid";
            this.textBoxMysqlUserid.Size = new System.Drawing.Size(255, 22);
            this.textBoxMysqlUserid.TabIndex = 3;
            this.textBoxMysqlUserid.TextChanged += new System.EventHandler(this.textBoxMysqlUserid_TextChanged);
            // 
            // textBoxMysqlServer
            // 
            this.textBoxMysqlServer.BackColor = System.Drawing.Color.White;
            this.textBoxMysqlServer.Location = new System.Drawing.Point(78, 50);
            this.textBoxMysqlServer.Name = "textBoxMysqlServer";
            this.textBoxMysqlServer.Size = new System.Drawing.Size(255, 22);
            this.textBoxMysqlServer.TabIndex = 1;
            this.textBoxMysqlServer.TextChanged += new System.EventHandler(this.textBoxMysqlServer_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(9, 111);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(48, 16);
            this.label4.TabIndex = 32;
            this.label4.Text = "Userid";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Location = new System.Drawing.Point(9, 140);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(68, 16);
            this.label6.TabIndex = 33;
            this.label6.Text = "Password";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Location = new System.Drawing.Point(9, 53);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(48, 16);
            this.label7.TabIndex = 31;
            this.label7.Text = "Server";
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(60, 420);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(190, 24);
            this.label10.TabIndex = 5;
            this.label10.Text = "Database Connection";
            // 
            // pictureBoxDBStatus
            // 
            this.pictureBoxDBStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxDBStatus.ErrorImage = null;
            this.pictureBoxDBStatus.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxDBStatus.Image")));
            this.pictureBoxDBStatus.Location = new System.Drawing.Point(22, 416);
            this.pictureBoxDBStatus.Name = "pictureBoxDBStatus";
            this.pictureBoxDBStatus.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxDBStatus.TabIndex = 7;
            this.pictureBoxDBStatus.TabStop = false;
            // 
            // timerDatafeed
            // 
            this.timerDatafeed.Interval = 1000;
            // 
            // bgWorkerDatafeed
            // 
            this.bgWorkerDatafeed.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerDatafeed_DoWork);
            this.bgWorkerDatafeed.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerDatafeed_RunWorkerCompleted);
            // 
            // bgWorkerLoading
            // 
            this.bgWorkerLoading.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWorkerLoading_DoWork);
            this.bgWorkerLoading.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWorkerLoading_RunWorkerCompleted);
            // 
            // radPageViewMain
            // 
            this.radPageViewMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radPageViewMain.Controls.Add(this.radPageRun);
            this.radPageViewMain.Controls.Add(this.radPageSetup);
            this.radPageViewMain.DefaultPage = this.radPageRun;
            this.radPageViewMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radPageViewMain.Location = new System.Drawing.Point(0, 0);
            this.radPageViewMain.Name = "radPageViewMain";
            this.radPageViewMain.SelectedPage = this.radPageRun;
            this.radPageViewMain.Size = new System.Drawing.Size(500, 406);
            this.radPageViewMain.TabIndex = 0;
            ((Telerik.WinControls.UI.RadPageViewStripElement)(this.radPageViewMain.GetChildAt(0))).StripButtons = unchecked((Telerik.WinControls.UI.StripViewButtons)(-1));
            ((Telerik.WinControls.UI.RadPageViewStripElement)(this.radPageViewMain.GetChildAt(0))).ShowItemCloseButton = false;
            // 
            // radPageRun
            // 
            this.radPageRun.Controls.Add(this.radButtonChooseFiles);
            this.radPageRun.Controls.Add(this.radGroupBox2);
            this.radPageRun.ItemSize = new System.Drawing.SizeF(41F, 28F);
            this.radPageRun.Location = new System.Drawing.Point(10, 37);
            this.radPageRun.Name = "radPageRun";
            this.radPageRun.Size = new System.Drawing.Size(479, 358);
            this.radPageRun.Text = "Run";
            // 
            // radButtonChooseFiles
            // 
            this.radButtonChooseFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radButtonChooseFiles.Location = new System.Drawing.Point(136, 47);
            this.radButtonChooseFiles.Name = "radButtonChooseFiles";
            this.radButtonChooseFiles.Size = new System.Drawing.Size(191, 69);
            this.radButtonChooseFiles.TabIndex = 10;
            this.radButtonChooseFiles.Text = "Choose WideOrbit Schedule Files";
            this.radButtonChooseFiles.TextWrap = true;
            this.radButtonChooseFiles.Click += new System.EventHandler(this.radButtonChooseFiles_Click);
            // 
            // radGroupBox2
            // 
            this.radGroupBox2.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.radGroupBox2.Controls.Add(this.textBoxStatus);
            this.radGroupBox2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radGroupBox2.GroupBoxStyle = Telerik.WinControls.UI.RadGroupBoxStyle.Office;
            this.radGroupBox2.HeaderText = "Status";
            this.radGroupBox2.Location = new System.Drawing.Point(12, 166);
            this.radGroupBox2.Name = "radGroupBox2";
            this.radGroupBox2.Size = new System.Drawing.Size(456, 183);
            this.radGroupBox2.TabIndex = 9;
            this.radGroupBox2.Text = "Status";
            // 
            // radPageSetup
            // 
            this.radPageSetup.Controls.Add(this.radCheckBoxConvertFromUTC);
            this.radPageSetup.Controls.Add(this.radCheckBoxIgnoreRatingsBugs);
            this.radPageSetup.Controls.Add(this.textBoxChannel);
            this.radPageSetup.Controls.Add(this.label5);
            this.radPageSetup.Controls.Add(this.comboBoxContentGroup);
            this.radPageSetup.Controls.Add(this.groupBox5);
            this.radPageSetup.Controls.Add(this.groupBox3);
            this.radPageSetup.Controls.Add(this.label3);
            this.radPageSetup.ItemSize = new System.Drawing.SizeF(52F, 28F);
            this.radPageSetup.Location = new System.Drawing.Point(10, 37);
            this.radPageSetup.Name = "radPageSetup";
            this.radPageSetup.Size = new System.Drawing.Size(479, 358);
            this.radPageSetup.Text = "Setup";
            // 
            // radCheckBoxConvertFromUTC
            // 
            this.radCheckBoxConvertFromUTC.Location = new System.Drawing.Point(8, 331);
            this.radCheckBoxConvertFromUTC.Name = "radCheckBoxConvertFromUTC";
            this.radCheckBoxConvertFromUTC.Size = new System.Drawing.Size(112, 18);
            this.radCheckBoxConvertFromUTC.TabIndex = 45;
            this.radCheckBoxConvertFromUTC.Text = "Convert From UTC";
            this.radCheckBoxConvertFromUTC.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.radCheckBoxConvertFromUTC_ToggleStateChanged);
            // 
            // radCheckBoxIgnoreRatingsBugs
            // 
            this.radCheckBoxIgnoreRatingsBugs.Location = new System.Drawing.Point(8, 307);
            this.radCheckBoxIgnoreRatingsBugs.Name = "radCheckBoxIgnoreRatingsBugs";
            this.radCheckBoxIgnoreRatingsBugs.Size = new System.Drawing.Size(120, 18);
            this.radCheckBoxIgnoreRatingsBugs.TabIndex = 44;
            this.radCheckBoxIgnoreRatingsBugs.Text = "Ignore Ratings Bugs";
            this.radCheckBoxIgnoreRatingsBugs.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.radCheckBoxIgnoreRatingsBugs_ToggleStateChanged);
            // 
            // textBoxChannel
            // 
            this.textBoxChannel.BackColor = System.Drawing.Color.White;
            this.textBoxChannel.Location = new System.Drawing.Point(8, 277);
            this.textBoxChannel.Name = "textBoxChannel";
            this.textBoxChannel.Size = new System.Drawing.Size(214, 21);
            this.textBoxChannel.TabIndex = 3;
            this.textBoxChannel.TextChanged += new System.EventHandler(this.textBoxChannel_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(5, 258);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(57, 16);
            this.label5.TabIndex = 43;
            this.label5.Text = "Channel";
            // 
            // comboBoxContentGroup
            // 
            this.comboBoxContentGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContentGroup.Enabled = false;
            this.comboBoxContentGroup.FormattingEnabled = true;
            this.comboBoxContentGroup.Location = new System.Drawing.Point(239, 277);
            this.comboBoxContentGroup.Name = "comboBoxContentGroup";
            this.comboBoxContentGroup.Size = new System.Drawing.Size(230, 23);
            this.comboBoxContentGroup.Sorted = true;
            this.comboBoxContentGroup.TabIndex = 16;
            this.comboBoxContentGroup.SelectedIndexChanged += new System.EventHandler(this.comboBoxContentGroup_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(236, 258);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(93, 16);
            this.label3.TabIndex = 15;
            this.label3.Text = "Content Group";
            // 
            // imageListStatus
            // 
            this.imageListStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStatus.ImageStream")));
            this.imageListStatus.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListStatus.Images.SetKeyName(0, "green_light.png");
            this.imageListStatus.Images.SetKeyName(1, "red_light.png");
            // 
            // timerTestDatabase
            // 
            this.timerTestDatabase.Interval = 300000;
            this.timerTestDatabase.Tick += new System.EventHandler(this.timerTestDatabase_Tick);
            // 
            // bgWorkerTestDatabase
            // 
            this.bgWorkerTestDatabase.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWorkerTestDatabase_DoWork);
            this.bgWorkerTestDatabase.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWorkerTestDatabase_RunWorkerCompleted);
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Location = new System.Drawing.Point(298, 423);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(189, 15);
            this.label9.TabIndex = 42;
            this.label9.Text = "Requires Flow 13.5.3.2 or greater";
            // 
            // openFileDialog
            // 
            this.openFileDialog.AddExtension = false;
            this.openFileDialog.CheckFileExists = false;
            this.openFileDialog.CheckPathExists = false;
            this.openFileDialog.FileName = "openFileDialog1";
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.ReadOnlyChecked = true;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.ClientSize = new System.Drawing.Size(499, 456);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.radPageViewMain);
            this.Controls.Add(this.pictureBoxDBStatus);
            this.Controls.Add(this.label10);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "WideOrbit Schedule Reader";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMySQLPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radButtonGetDBInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radButtonTestDBConnect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDBStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radPageViewMain)).EndInit();
            this.radPageViewMain.ResumeLayout(false);
            this.radPageRun.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radButtonChooseFiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).EndInit();
            this.radGroupBox2.ResumeLayout(false);
            this.radGroupBox2.PerformLayout();
            this.radPageSetup.ResumeLayout(false);
            this.radPageSetup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radCheckBoxConvertFromUTC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radCheckBoxIgnoreRatingsBugs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private Label label8;
        private Label label6;
        private TextBox textBoxMysqlDatabase;
        public TextBox textBoxMysqlPassword;
        public TextBox textBoxMysqlUserid;
        private TextBox textBoxMysqlServer;
        private Label label4;
        private Label label7;
        private Label label9;
        private TextBox textBoxStatus;
        private Label label10;
        private Timer timerDatafeed;
        private PictureBox pictureBoxDBStatus;
        private BackgroundWorker bgWorkerDatafeed;
        private GroupBox groupBox3;
        private BackgroundWorker bgWorkerLoading;
        private ToolTip toolTip;
        private NumericUpDown numericUpDownMySQLPort;
        private Label label11;
        private GroupBox groupBox5;
        private TextBox textBoxInstance;
        private Label label1;
        private Telerik.WinControls.UI.RadPageView radPageViewMain;
        private Telerik.WinControls.UI.RadPageViewPage radPageRun;
        private Telerik.WinControls.UI.RadPageViewPage radPageSetup;
        private Telerik.WinControls.UI.RadButton radButtonTestDBConnect;
        private ImageList imageListStatus;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox2;
        private Telerik.WinControls.UI.RadButton radButtonGetDBInfo;
        private TextBox textBoxFlowURL;
        private Label label2;
        private Timer timerTestDatabase;
        private BackgroundWorker bgWorkerTestDatabase;
        private TextBox textBoxChannel;
        private Label label5;
        private ComboBox comboBoxContentGroup;
        private Label label3;
        private Telerik.WinControls.UI.RadCheckBox radCheckBoxIgnoreRatingsBugs;
        private Telerik.WinControls.UI.RadCheckBox radCheckBoxConvertFromUTC;
        private Telerik.WinControls.UI.RadButton radButtonChooseFiles;
        private OpenFileDialog openFileDialog;

        /// <summary>
        /// One program segment from a Primary event; times are kept as parsed from the file, with
        /// Kind Unspecified, and are converted only when written.
        /// </summary>
        private class Segment
        {
            public DateTime start;
            public DateTime end;
        }

        /// <summary>
        /// One LOGO asset; houseID is the first macro parameter and becomes the named_asset name.
        /// Open-ended assets use this type too, ending with their segment until an OFF event moves
        /// the end.
        /// </summary>
        private class Asset
        {
            public DateTime start;
            public DateTime end;
            public string houseID = string.Empty;
        }
    }
}
