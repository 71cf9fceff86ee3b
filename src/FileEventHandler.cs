namespace RaltaLia
{
    /// <summary>
    /// Represents the method that handles the events of a file and of the file manager.
    /// </summary>
    public delegate void FileEventHandler(object sender, FileEventArgs e);
}
