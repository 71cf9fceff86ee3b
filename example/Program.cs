/*
 * Saves, closes and reopens one document through LVFileManager in the folder given as the only
 * argument, and prints its fields. The recent list is read from recent.xml in that folder before
 * the document is created and written back at the end. Any other argument count prints the usage
 * line and returns 1.
 */
using System;
using System.IO;

namespace RaltaLia.Example
{
    /// <summary>
    /// Saves a new document in the folder given on the command line, opens it back
    /// and keeps the list of recent files in recent.xml in that folder.
    /// </summary>
    public static class Program
    {
        #region Methods

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: mono RaltaLia.Example.exe FOLDER");
                return 1;
            }
            // The full path makes the printed paths absolute, and CreateDirectory does nothing
            // when the folder already exists.
            string folder = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(folder);

            LVFileManager manager = new LVFileManager(4, Path.Combine(folder, "recent.xml"));
            manager.LoadMRUList();

            LVFile file = new LVFile();
            int id = manager.New(file);
            file.Name = manager.NewFileName;
            string path = Path.Combine(folder, file.Name + ".lvf");
            manager.SaveAs(id, path);
            Console.WriteLine("saved {0}", path);
            // Closing first means the fields printed below are the ones Open reads back from the
            // saved file.
            manager.Close(id);
            Console.WriteLine("closed {0}", file.Name);

            LVFile opened = manager[manager.Open(path)];
            Console.WriteLine("opened {0}: path {1}, name {2}, extension {3}, modified {4}",
                path, opened.Path, opened.Name, opened.Extension, opened.Modified);

            Console.WriteLine("recent files:");
            foreach (string recent in manager.MRUFiles)
                Console.WriteLine("  {0}", recent);
            manager.SaveMRUList();
            Console.WriteLine("recent files saved in {0}", Path.Combine(folder, "recent.xml"));
            return 0;
        }
        #endregion
    }
}
