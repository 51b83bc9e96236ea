namespace dummyReader
{
    /// <summary>
    /// The saved settings of one reader instance, as FormMain.GetInstance gives them and
    /// FormMain.Settings takes them back. Saved with XmlSerializer.
    /// </summary>
    public class Instance
    {
        public string name = string.Empty;
        public string MySQLServer;
        public string MySQLUserid;
        public string MySQLPassword;
        public int MySQLPort;
        public string DatabaseName;
        public string flowURL;
        public string channel;
        public bool ignoreRatingsBugs;
        public bool convertFromUTC;
        public string contentGroup;
    }
}
