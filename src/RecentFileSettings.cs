namespace RaltaLia
{
    /// <summary>
    /// RecentFileSettings keeps the names of the most recently used files, most recent first.
    /// </summary>
    public class RecentFileSettings : LVCommonSettings
    {
        #region Constructors

        /// <summary>Creates the settings with an empty name for each recent file.</summary>
        /// <param name="aNbRecentFiles">Number of recent files kept.</param>
        public RecentFileSettings(int aNbRecentFiles)
        {
            for (int i = 0; i < aNbRecentFiles; i++)
                items.Add(new LVSetting("File" + (i + 1), ""));
        }
        #endregion
        #region Properties

        /// <summary>Gets the number of recent files kept.</summary>
        public int Size
        {
            get { return items.Count; }
        }
        #endregion
    }
}
