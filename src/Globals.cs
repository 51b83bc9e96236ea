namespace dummyReader
{
    public static class Globals
    {
        /// <summary>
        /// Set when the program exits, so that closing the instance windows does not ask whether to
        /// delete them.
        /// </summary>
        public static bool exit;
    }
}
