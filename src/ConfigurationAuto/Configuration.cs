namespace ConfigurationAuto
{
    /// <summary>
    /// Where FileActions writes: the results folder, and the log and report file names inside it,
    /// set by the caller.
    /// </summary>
    public class Configuration
    {
        public static string FolderPath { get; set; }
        public static string LogPath { get; set; }
        public static string ResultPath { get; set; }
    }
}
