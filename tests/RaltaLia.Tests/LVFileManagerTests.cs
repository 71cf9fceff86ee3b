/*
 * Checks through their events, IDs and files on disk how LVFileManager creates, saves, opens,
 * closes, imports and exports documents and keeps its recent list. Each test gets a fresh
 * instance, so each works in its own GUID-named temporary folder, which Dispose removes with its
 * contents. The NotADocument type is written with BinaryFormatter to check that Open refuses a
 * serialized object that is not an LVFile, before any of that object's code runs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace RaltaLia.Tests
{
    /// <summary>
    /// Tests of the documents of LVFileManager and LVFile.
    /// </summary>
    public class LVFileManagerTests : IDisposable
    {
        #region NotADocument

        /// <summary>Another serializable type, that notes when it is read back.</summary>
        [Serializable]
        private class NotADocument : ISerializable
        {
            /// <summary>
            /// Set only by the deserialization constructor, so it stays false unless a NotADocument
            /// is actually rebuilt from a stream.
            /// </summary>
            public static bool Read;

            public NotADocument()
            {
            }

            /// <summary>
            /// This is the constructor the formatter calls when it reads the object back, as
            /// ISerializable requires.
            /// </summary>
            protected NotADocument(SerializationInfo info, StreamingContext ctxt)
            {
                Read = true;
            }

            public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
            {
            }
        }
        #endregion
        #region Fields

        /// <summary>Folder of the test's files, removed after the test.</summary>
        private string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        #endregion
        #region Setup

        public LVFileManagerTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string InFolder(string aFileName)
        {
            return Path.Combine(folder, aFileName);
        }
        #endregion
        #region Tests

        [Fact]
        public void NewMakesTheFileCurrentAndReportsItsChanges()
        {
            LVFileManager manager = new LVFileManager();
            // -1 marks an event that was never raised, since every real ID here is 0 or more.
            int opened = -1, currentChanged = -1, anyChanged = -1;
            manager.NewFileOpened += (sender, e) => opened = e.FileId;
            manager.CurrentFileDataChanged += (sender, e) => currentChanged = e.FileId;
            manager.AnyFileDataChanged += (sender, e) => anyChanged = e.FileId;

            // This first file takes ID 0, so the file below gets ID 1 and becomes the current one.
            manager.New(new LVFile());
            LVFile file = new LVFile();
            int id = manager.New(file);
            file.Name = "doc";

            Assert.Equal(1, id);
            Assert.Equal(id, opened);
            Assert.Same(file, manager.CurrentFile);
            Assert.True(file.Modified);
            Assert.Equal(id, currentChanged);
            Assert.Equal(id, anyChanged);

            // File 0 is not current, so only AnyFileDataChanged moves to 0, while
            // CurrentFileDataChanged keeps ID 1.
            manager[0].Extension = "lvf";
            Assert.Equal(id, currentChanged);
            Assert.Equal(0, anyChanged);

            // Each read of NewFileName advances a counter after the entry assembly's name, giving
            // "1" and then "2".
            string entry = Assembly.GetEntryAssembly().GetName().Name;
            Assert.Equal(entry + "1", manager.NewFileName);
            Assert.Equal(entry + "2", manager.NewFileName);
        }

        [Fact]
        public void SavedFileOpensBackUnmodified()
        {
            LVFileManager manager = new LVFileManager();
            int id = manager.New(new LVFile());
            // The file is saved as doc.lvf, renamed to report, and then given the extension dat.
            // The Open below therefore expects SaveAll to have written report.dat in the same
            // folder.
            manager.SaveAs(id, InFolder("doc.lvf"));
            manager.CurrentFile.Name = "report";
            manager.Save(id);
            Assert.False(manager.CurrentFile.Modified);
            manager.CurrentFile.Extension = "dat";
            manager.SaveAll();
            Assert.False(manager.CurrentFile.Modified);

            // File 0 is still open, so the reopened file gets the new ID 1.
            int reopened = manager.Open(InFolder("report.dat"));
            LVFile file = manager.CurrentFile;
            Assert.Equal(1, reopened);
            Assert.Equal(folder, file.Path);
            Assert.Equal("report", file.Name);
            Assert.Equal("dat", file.Extension);
            Assert.False(file.Modified);
            Assert.False(file.NeverBeenSaved);

            File.WriteAllText(InFolder("text.txt"), "not a document");
            // An unreadable file and a missing file are both expected to give -1 rather than an
            // exception.
            Assert.Equal(-1, manager.Open(InFolder("text.txt")));
            Assert.Equal(-1, manager.Open(InFolder("missing.lvf")));

            // LVFileBinder throws for any type that does not derive from LVFile. Open is therefore
            // expected to fail with -1, and NotADocument's constructor must never run.
            using (Stream fs = File.Create(InFolder("other.bin")))
                new BinaryFormatter().Serialize(fs, new NotADocument());
            Assert.Equal(-1, manager.Open(InFolder("other.bin")));
            Assert.False(NotADocument.Read);
        }

        [Fact]
        public void ExternSerializeKeepsTheNameAndWritesNothing()
        {
            LVFileManager manager = new LVFileManager();
            // With ExternSerialize set, SaveAs is expected to take the name "doc" from the path
            // and clear Modified without writing the file. Open of a file that does not exist
            // still gives ID 1 named "other", and SaveAll writes neither file.
            manager.ExternSerialize = true;
            int id = manager.New(new LVFile());
            manager.SaveAs(id, InFolder("doc.lvf"));
            Assert.Equal("doc", manager.CurrentFile.Name);
            Assert.False(manager.CurrentFile.Modified);
            Assert.False(File.Exists(InFolder("doc.lvf")));

            Assert.Equal(1, manager.Open(InFolder("other.lvf")));
            Assert.Equal("other", manager.CurrentFile.Name);
            Assert.False(manager.CurrentFile.Modified);

            manager.SaveAll();
            Assert.False(File.Exists(InFolder("doc.lvf")));
            Assert.False(File.Exists(InFolder("other.lvf")));
        }

        [Fact]
        public void ClosingMovesTheCurrentFileToTheFirstOpen()
        {
            LVFileManager manager = new LVFileManager();
            int deleted = 0;
            manager.AnyFileDeleted += (sender, e) => deleted++;
            manager.New(new LVFile());
            manager.New(new LVFile());
            manager.New(new LVFile());

            // Closing 0 leaves the current file, 2, as it was. Closing 2 then moves the current
            // file to 1, the only one still open.
            manager.Close(0);
            Assert.Equal(2, manager.CurrentID);
            manager.Close(2);
            Assert.Equal(1, manager.CurrentID);
            Assert.Single(manager.Files);

            // CloseAll deletes the last file, which brings AnyFileDeleted to three events for the
            // three closes, and leaves no current file.
            manager.CloseAll();
            Assert.Equal(3, deleted);
            Assert.Equal(-1, manager.CurrentID);
            Assert.True(manager.Empty);
            Assert.Null(manager.CurrentFile);
        }

        [Fact]
        public void RecentFilesAreSavedAndLoadedBack()
        {
            string settings = InFolder("recent.xml");
            LVFileManager manager = new LVFileManager(4, settings);
            // Three saves make doc3 the most recent, so the list read back by the second manager
            // is in reverse order of saving. The fourth slot is still empty and is left out of
            // MRUFiles.
            for (int i = 1; i <= 3; i++)
                manager.SaveAs(manager.New(new LVFile()), InFolder("doc" + i + ".lvf"));
            manager.SaveMRUList();

            LVFileManager next = new LVFileManager(4, settings);
            next.LoadMRUList();
            Assert.Equal(4, next.NumberOfRecentFiles);
            Assert.Equal(new[] { InFolder("doc3.lvf"), InFolder("doc2.lvf"), InFolder("doc1.lvf") }, next.MRUFiles);
        }

        [Fact]
        public void RecentFilesKeepTheMostRecentExistingFilesFirst()
        {
            LVFileManager manager = new LVFileManager(4, InFolder("recent.xml"));
            int changes = 0;
            manager.MRUListChanged += (sender, e) => changes++;
            for (int i = 1; i <= 5; i++)
                manager.SaveAs(manager.New(new LVFile()), InFolder("doc" + i + ".lvf"));
            manager.Open(InFolder("doc3.lvf"));
            File.Delete(InFolder("doc4.lvf"));
            manager.SaveMRUList();

            // Five SaveAs calls, the Open, the deletion and SaveMRUList are expected to raise six
            // MRUListChanged events. The order of use is doc3, doc5, doc4, doc2, doc1. With doc4
            // deleted, the expected list is the other four in that order.
            Assert.Equal(6, changes);
            Assert.Equal(new[] { InFolder("doc3.lvf"), InFolder("doc5.lvf"), InFolder("doc2.lvf"), InFolder("doc1.lvf") }, manager.MRUFiles);

            // A manager built without a count and a settings file keeps no recent files, even
            // after a save.
            LVFileManager none = new LVFileManager();
            none.SaveAs(none.New(new LVFile()), InFolder("doc1.lvf"));
            none.SaveMRUList();
            Assert.Empty(none.MRUFiles);
            Assert.Equal(0, none.NumberOfRecentFiles);
        }

        [Fact]
        public void ObsoleteImportAndExportGoThroughTheCallersType()
        {
            LVFileManager manager = new LVFileManager();
            // For a caller's type, the old format and the import are expected to go through that
            // type's static OpenOldFile and ImportFile, which take the name from the file name
            // alone, so no file is needed on disk. Export is expected to hand the file and the
            // path to CallerDocument.ExportFile.
            int old = manager.OpenObselete(InFolder("old.doc"), typeof(CallerDocument));
            int imported = manager.Import(InFolder("other.txt"), typeof(CallerDocument));
            Assert.Equal("old", manager[old].Name);
            Assert.Same(manager[imported], manager.CurrentFile);
            Assert.Equal("other", manager[imported].Name);

            manager.Export(old, InFolder("out.csv"), typeof(CallerDocument));
            Assert.Same(manager[old], CallerDocument.Exported);
            Assert.Equal(InFolder("out.csv"), CallerDocument.ExportedTo);

            // string has none of these methods, so -1 is expected.
            Assert.Equal(-1, manager.OpenObselete(InFolder("old.doc"), typeof(string)));
        }

        [Fact]
        public void IsFileExistsWithoutMessage()
        {
            File.WriteAllText(InFolder("here.txt"), "");
            Assert.True(LVFileManager.IsFileExists(InFolder("here.txt"), false));
            Assert.False(LVFileManager.IsFileExists(InFolder("missing.txt"), false));
        }

        [Fact]
        public void FieldsAreReadByTheirId()
        {
            LVFileManager manager = new LVFileManager();
            int id = manager.New(new LVFile());
            manager[id].Name = "doc";
            // A field is read through the indexer by its ParamId number. Frequency is null on a
            // new file, and Extension comes from the saved path.
            Assert.Equal("doc", manager[id][(int)LVFile.ParamId.Name]);
            Assert.Null(manager[id][(int)LVFile.ParamId.Frequency]);

            manager.SaveAs(id, InFolder("saved.lvf"));
            LVFile file = manager[manager.Open(InFolder("saved.lvf"))];
            Assert.Equal("lvf", file[(int)LVFile.ParamId.Extension]);
        }
        #endregion
    }
}
