namespace RaltaLia.Tests
{
    /// <summary>
    /// A caller's document type, with its own obsolete format, import and export.
    /// </summary>
    public class CallerDocument : LVFile
    {
        /// <summary>The file last exported, and where.</summary>
        public static LVFile Exported;
        public static string ExportedTo;

        public static new LVFile OpenOldFile(string aFileName)
        {
            CallerDocument file = new CallerDocument();
            file.Name = System.IO.Path.GetFileNameWithoutExtension(aFileName);
            return file;
        }

        public static new LVFile ImportFile(string aFileName)
        {
            return OpenOldFile(aFileName);
        }

        public static void ExportFile(CallerDocument aFile, string aFileName)
        {
            Exported = aFile;
            ExportedTo = aFileName;
        }
    }
}
