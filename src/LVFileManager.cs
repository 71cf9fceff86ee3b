using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using RaltaLia.Localization;

namespace RaltaLia
{
    /// <summary>
    /// LVFileManager manage all the file open in an application
    /// in a document model mode like Word, Excel, ...
    /// </summary>
    public class LVFileManager
    {
        #region Fields

		/// <summary>This event is raised when the current file changed.</summary>
		private FileEventHandler mCurrentFileChanged;

		/// <summary>This event is raised when any data of current file changed.</summary>
		private FileEventHandler mCurrentFileDataChanged;
		
		/// <summary>This event is raised when any data of any file changed.</summary>
		private FileEventHandler mAnyFileDataChanged;
		
		/// <summary>This event is raised when a file is deleted.</summary>
		private FileEventHandler mAnyFileDeleted;

		/// <summary>This event is raised when a file is opened.</summary>
		private FileEventHandler mNewFileOpened;

		/// <summary>This event is raised when the most recently used file list changed.</summary>
		private EventHandler mMRUListChanged;

		/// <summary>Array of all open files.</summary>
		protected ArrayList files;

		/// <summary>Current file ID.</summary>
		protected int currentId = -1;
		
		/// <summary>Document number used to create new documents.</summary>
		protected int documentNumber;

		/// <summary>
		/// Fixed-size persisted slots. mruList holds the ordered names, most recent first, and
		/// RefreshMRUList copies them into these slots.
		/// </summary>
		protected RecentFileSettings mru;

		protected string defaultExt = "";

		protected bool mruEnabled;

		/// <summary>
		/// Counts non-null slots in files. files.Count also includes closed slots, which are never
		/// removed.
		/// </summary>
		protected int nbOpenedFiles;
        /// <summary>
        /// When true, Open, Save and SaveAs only update names and flags; the data is read and
        /// written outside the manager.
        /// </summary>
        protected bool externSerialize;
		#endregion
		#region Properties
		/// <summary>Get current file</summary>
		public LVFile CurrentFile
		{
			get
			{
				// Also null when the current slot has been closed, since that entry is null.
				if (currentId < files.Count && currentId != -1)
					return (LVFile)files[currentId];
				else
					return null;
			}
		}

		public int NumberOfRecentFiles
		{
			get { return mru.Count; }
		}

		/// <summary>Current instrument file ID</summary>
		public int CurrentID
		{
			get { return currentId; }
			set
			{
				// Assigning the same id raises nothing.
				if (currentId != value)
				{
					currentId = value;
					// send current instrument file changed event
					if (mCurrentFileChanged != null)
						mCurrentFileChanged(this, new FileEventArgs(currentId, LVFile.ParamId.None));
				}
			}
		}

		public int NumberOfFiles
		{
			// Includes closed slots; NumberOfOpenedFiles counts only files still open.
			get { return files.Count; }
		}

        public int NumberOfOpenedFiles
        {
            get { return nbOpenedFiles; }
        }
		
        #region New Document methods
		/// <summary>Return a default name for new file
		/// </summary>
		/// <returns>Default file name</returns>
		public string NewFileName
		{
			get
			{
				Assembly asm = Assembly.GetEntryAssembly();
				// Each read consumes a number. With entry assembly "App", successive reads give
				// "App1", then "App2".
				return asm.GetName().Name + GetNextDocNumber();
			}
		}

		/// <summary>
		/// Returns (or set) the default extension
		/// </summary>
		public string NewFileDefaultExt
		{
			get{return defaultExt;}
			set{defaultExt = value;}
		}
        #endregion
        public bool Empty
        {
            get
            {
                // Based on the open count, so a list holding only closed slots is empty.
                if (nbOpenedFiles != 0)
                    return false;
                return true;
            }
        }
		#endregion

        #region Manager Methods
        /// <summary>
        /// Use to add a new manage file aFile.
        /// For example a new manage file that has currently no file path.
        /// </summary>
        /// <param name="aFile"></param>
        /// <returns></returns>
        public int New(LVFile aFile)
        {
            // The ArrayList index becomes the file id, so a file's id equals its slot. Ids stay
            // valid because closed slots are nulled, not removed. CurrentID is set before
            // NewFileOpened, so its handlers see the new file as current. No MRU entry is added,
            // since the file may have no path yet.
            int id = files.Add(aFile);
            aFile.Id = id;
            aFile.FileChanged += new FileEventHandler(LVFileManager_FileChanged);
            aFile.FileDeleted += new FileEventHandler(LVFileManager_FileDeleted);
            CurrentID = id;

            nbOpenedFiles++;

            if (id >= 0 && mNewFileOpened != null)
                mNewFileOpened(this, new FileEventArgs(id, LVFile.ParamId.None));

            return id;
        }

		/// <summary>Open a file</summary>
		/// <param name="aPath">Path of the file</param>
		/// <returns>ID of the file or -1 if file hasn't been opened</returns>
		public int Open(string aPath)
		{
			int id = -1;
		    LVFile newfile;

		    if (externSerialize)
		    {
		        newfile = LVFile.OpenExt(aPath);
		    }
		    else
		    {
		        newfile = LVFile.Open(aPath);
		    }
		    // A null result adds nothing and returns -1 without raising NewFileOpened.
		    if (newfile != null)
			{
				id = files.Add(newfile);
				newfile.Id = id;
				newfile.FileChanged += new FileEventHandler(LVFileManager_FileChanged);
				newfile.FileDeleted += new FileEventHandler(LVFileManager_FileDeleted);
				CurrentID = id;

				nbOpenedFiles++;

				// add to mru
				AddFileToMRUList(aPath);
			}

			// Raised after MRUListChanged, with the new file already current.
			if (id >= 0 && mNewFileOpened != null)
				mNewFileOpened(this, new FileEventArgs(id, LVFile.ParamId.None));

            return id;
		}

		/// <summary>Open an obsolete file and update it to the current format</summary>
		/// <param name="aPath">Path of the file</param>
		/// <param name="aDefaultType">Default type of the file</param>
		/// <returns>ID of the file or -1 if file hasn't been opened</returns>
		public int OpenObselete(string aPath, Type aDefaultType)
		{
			// aDefaultType must be a strict subclass of LVFile (LVFile itself fails IsSubclassOf).
			// It must also declare its own public static OpenOldFile(string): GetMethod without
			// FlattenHierarchy does not return static methods inherited from LVFile, and a null
			// lookup makes Invoke throw. Any other type returns -1.
			int id = -1;

			// Check if type is derived from LVFile
			if (aDefaultType.IsSubclassOf(typeof(LVFile)))
			{
				// Open file if we can
				LVFile newfile = (LVFile)aDefaultType.GetMethod("OpenOldFile",
					new Type[]{typeof(string)}).Invoke(null, new object[] {aPath});
				if (newfile != null)
				{
					id = files.Add(newfile);
					newfile.Id = id;
					newfile.FileChanged += new FileEventHandler(LVFileManager_FileChanged);
					newfile.FileDeleted += new FileEventHandler(LVFileManager_FileDeleted);
					CurrentID = id;
					nbOpenedFiles++;

					// add to mru
					AddFileToMRUList(aPath);
				}

				if (id >= 0 && mNewFileOpened != null)
					mNewFileOpened(this, new FileEventArgs(id, LVFile.ParamId.None));
			}
			return id;
		}

		/// <summary>Import a file of another format and update it to the current format</summary>
		/// <param name="aPath">Path of the file</param>
		/// <param name="aDefaultType">Default type of the file</param>
		/// <returns>ID of the file or -1 if file hasn't been opened</returns>
		public int Import(string aPath, Type aDefaultType)
		{
			// Same rules as OpenObselete, with a public static ImportFile(string) declared on
			// aDefaultType.
			int id = -1;

			// Check if type is derived from LVFile
			if (aDefaultType.IsSubclassOf(typeof(LVFile)))
			{
				// Open file if we can
				LVFile newfile = (LVFile)aDefaultType.GetMethod("ImportFile", new Type[]{typeof(string)}).
					Invoke(null, new object[] {aPath});
				if (newfile != null)
				{
					id = files.Add(newfile);
					newfile.Id = id;
					newfile.FileChanged += new FileEventHandler(LVFileManager_FileChanged);
					newfile.FileDeleted += new FileEventHandler(LVFileManager_FileDeleted);
					CurrentID = id;
					nbOpenedFiles++;

					// add to mru
					AddFileToMRUList(aPath);
				}

				if (id >= 0 && mNewFileOpened != null)
					mNewFileOpened(this, new FileEventArgs(id, LVFile.ParamId.None));
			}
			return id;
		}

		/// <summary>Export a file to another format</summary>
		/// <param name="aPath">Path of the file</param>
		/// <param name="aDefaultType">Type of the file to export</param>
		public void Export(int aID, string aPath, Type aDefaultType)
		{
			// Check if type is derived from LVFile
			if (aDefaultType.IsSubclassOf(typeof(LVFile)))
			{
				// Looks for a static ExportFile taking the file and the path, unlike
				// LVFile.ExportFile(string), so aDefaultType must declare it. aID must index an
				// open slot; a closed slot passes null.
				aDefaultType.GetMethod("ExportFile", new Type[]{aDefaultType, typeof(string)}).
					Invoke(null, new object[] {files[aID], aPath});
			}
		}

        /// <summary>Checks if a file exists on the file system</summary>
        /// <param name="aFileName">Fully qualified name of the file to check.</param>
        /// <param name="fileNotFoundMsg">Boolean indicating if a message should be displayed to the user if the file is not found.</param>
        /// <returns>True or false depending if the file exists</returns>
	    public static bool IsFileExists(string aFileName, bool fileNotFoundMsg)
	    {
	        // Any exception, including one from the message lookup, is written to the console and
	        // reported as false. The message text comes from this assembly and the title from the
	        // entry assembly; the file name fills {0}.
	        bool lResult;

	        try
	        {
	            lResult = File.Exists(aFileName);

	            if (!lResult)
	            {
	                if (fileNotFoundMsg)
	                {
	                    MessageBox.Show(string.Format(Localization.LVLanguage.GetText("LKEY_16", Assembly.GetExecutingAssembly()), aFileName),
	                                    Localization.LVLanguage.GetText("LKEY_1", Assembly.GetEntryAssembly()), MessageBoxButtons.OK,
	                                    MessageBoxIcon.Warning);
	                }
	            }
	        }
	        catch (Exception ex)
	        {
	            Console.WriteLine(ex.TargetSite + ": " + ex.Message + ex.StackTrace);
	            lResult = false;
	        }

	        return lResult;
	    }

		/// <summary>Save a file</summary>
		/// <param name="aID">Id of the file to save</param>
		public void Save(int aID)
		{
			// An id of -1, one past the end, or a closed slot is ignored.
			if (aID < files.Count && aID != -1 && files[aID] != null)
			{
			    if (externSerialize)
			    {
			        ((LVFile) files[aID]).SaveExt();
			    }
			    else
			    {
			        ((LVFile) files[aID]).Save();
			    }
			}
		}

		/// <summary>Save a file with a specific file path</summary>
		/// <param name="aID">Id of the file to save</param>
		/// <param name="aPath">Path of the file to save</param>
		public void SaveAs(int aID, string aPath)
		{
			if (aID < files.Count && aID != -1 && files[aID] != null)
			{
			    if (externSerialize)
			    {
			        ((LVFile) files[aID]).SaveAsExt(aPath);
			    }
			    else
			    {
			        ((LVFile) files[aID]).SaveAs(aPath);
			    }

			    // Added to the MRU list in both modes. Save leaves the list alone because the path
			    // is unchanged.
			    AddFileToMRUList(aPath);
			}
		}

		/// <summary>Save all open files</summary>
		public void SaveAll()
		{
			// Every open file is saved, whether or not it is Modified.
			for (int i = 0; i < files.Count; i++)
			{
				if (files[i] != null)
					Save(i);
			}
		}

		/// <summary>Close a file</summary>
		/// <param name="aID">ID of the file</param>
		public void Close(int aID)
		{
			if (nbOpenedFiles == 0)
				return;
			
			if (aID >= files.Count)
				return;
			
			if (aID == -1)
				return;

			if (files[aID] == null)
				return;

			// The slot is nulled and the count decremented before file.Close raises FileDeleted.
			// That way LVFileManager_FileDeleted sees the file gone when it picks the next current
			// id or sets -1.
			LVFile file = (LVFile)files[aID];
			// The slot stays in the list as null, so every other file keeps its id.
			files[aID] = null;
			nbOpenedFiles--;

			file.Close();
		}

		/// <summary>Close all open files</summary>
		public void CloseAll()
		{
			// Each close moves the current id through the FileDeleted handler; after the last one
			// it is -1.
			for (int i = 0; i < files.Count; i++)
				Close(i);
		}
		#endregion

		#region MRU methods
		/// <summary>Load the most recently used file list</summary>
		public void LoadMRUList()
		{
			if (!mruEnabled)
				return;

			// Non-empty slots are appended after any names already in mruList. RefreshMRUList then
			// drops names whose file no longer exists.
			mru.Load(new LVXmlSettingsPersistor(persistName));
			for (int i = 0; i < mru.Size; i++)
			{
				if ((string)mru[i].Value != "")
					mruList.Add(mru[i].Value);
			}
			RefreshMRUList();
			if (mMRUListChanged != null)
				mMRUListChanged(this, new EventArgs());
		}

		/// <summary>Save the most recently used file list</summary>
		public void SaveMRUList()
		{
			if (!mruEnabled)
				return;

			// Refreshing first keeps names of deleted files out of the saved list.
			RefreshMRUList();
			mru.Save(new LVXmlSettingsPersistor(persistName));
		}
		#endregion

        #region Indexers
		/// <summary>Gets an instrument file.</summary>
		/// <param name="aIndex">Index of the file</param>
		/// <returns>Requested file</returns>
		public LVFile this[int aIndex]
		{
			get
			{
				if (aIndex < files.Count && aIndex >= 0)
					return (LVFile)files[aIndex];
				else
					return null;
			}
		}
        #endregion
        #region Properties
		/// <summary>Gets the list of open instrument files.</summary>
		public LVFile[] Files
		{
			get
			{
				// Closed slots are skipped, so an index in this array is not a file id.
				ArrayList result = new ArrayList();
				for (int i = 0; i < files.Count; i++)
				{
					if (files[i] != null)
						result.Add(files[i]);
				}
				return (LVFile[])result.ToArray(typeof(LVFile));
			}
		}

		/// <summary>Gets the list of most recently used file.</summary>
		public string[] MRUFiles
		{
			// A copy, most recent first; it may hold more names than the persisted slots.
			get{return (string[])mruList.ToArray(typeof(string));}
		}

		/// <summary>Gets or sets the state of the MRU list.</summary>
		public bool MRUEnabled
		{
			get{return mruEnabled;}
			set{mruEnabled = value;}
		}

		/// <summary>Gets or sets whether files are serialized outside the manager.</summary>
		public bool ExternSerialize
		{
			get{return externSerialize;}
			set{externSerialize = value;}
		}
		#endregion
		#region Events

		/// <summary>Event triggered when the current file changed.</summary>
		public event FileEventHandler CurrentFileChanged
		{
			add
			{
				FileEventHandler handler;
				FileEventHandler curHandler = this.mCurrentFileChanged;
				do
				{
					handler = curHandler;
					FileEventHandler newHandler = (FileEventHandler)Delegate.Combine(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mCurrentFileChanged, newHandler, handler);
				}
				while (curHandler != handler);
			}
			remove
			{
				FileEventHandler handler;
				FileEventHandler curHandler = this.mCurrentFileChanged;
				do
				{
					handler = curHandler;
					FileEventHandler newHandler = (FileEventHandler)Delegate.Remove(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mCurrentFileChanged, newHandler, handler);
				}
				while (curHandler != handler);
			}
		}

		/// <summary>Event triggered when the current instrument file changed.</summary>
		public event FileEventHandler CurrentFileDataChanged
		{
			add
			{
				FileEventHandler handler;
				FileEventHandler curHandler = this.mCurrentFileDataChanged;
				do
				{
					handler = curHandler;
					FileEventHandler newHandler = (FileEventHandler)Delegate.Combine(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mCurrentFileDataChanged, newHandler, handler);
				}
				while (curHandler != handler);
			}
			remove
			{
				FileEventHandler handler;
				FileEventHandler curHandler = this.mCurrentFileDataChanged;
				do
				{
					handler = curHandler;
					FileEventHandler newHandler = (FileEventHandler)Delegate.Remove(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mCurrentFileDataChanged, newHandler, handler);
				}
				while (curHandler != handler);
			}
		}
		
		/// <summary>Event triggered when any instrument file changed.</summary>
		public event FileEventHandler AnyFileDataChanged
		{
			add
			{
				FileEventHandler handler;
				FileEventHandler curHandler = this.mAnyFileDataChanged;
				do
				{
					handler = curHandler;
					FileEventHandler newHandler = (FileEventHandler)Delegate.Combine(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mAnyFileDataChanged, newHandler, handler);
				}
				while (curHandler != handler);
			}
			remove
			{
				FileEventHandler handler;
				FileEventHandler curHandler = this.mAnyFileDataChanged;
				do
				{
					handler = curHandler;
					FileEventHandler newHandler = (FileEventHandler)Delegate.Remove(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mAnyFileDataChanged, newHandler, handler);
				}
				while (curHandler != handler);
			}
		}

		/// <summary>Event triggered when an instrument file is deleted.</summary>
		public event FileEventHandler AnyFileDeleted
		{
			add
			{
				FileEventHandler handler;
				FileEventHandler curHandler = this.mAnyFileDeleted;
				do
				{
					handler = curHandler;
					FileEventHandler newHandler = (FileEventHandler)Delegate.Combine(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mAnyFileDeleted, newHandler, handler);
				}
				while (curHandler != handler);
			}
			remove
			{
				FileEventHandler handler;
				FileEventHandler curHandler = this.mAnyFileDeleted;
				do
				{
					handler = curHandler;
					FileEventHandler newHandler = (FileEventHandler)Delegate.Remove(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mAnyFileDeleted, newHandler, handler);
				}
				while (curHandler != handler);
			}
		}

		/// <summary>Event triggered when an instrument file is opened.</summary>
		public event FileEventHandler NewFileOpened
		{
			add
			{
				FileEventHandler handler;
				FileEventHandler curHandler = this.mNewFileOpened;
				do
				{
					handler = curHandler;
					FileEventHandler newHandler = (FileEventHandler)Delegate.Combine(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mNewFileOpened, newHandler, handler);
				}
				while (curHandler != handler);
			}
			remove
			{
				FileEventHandler handler;
				FileEventHandler curHandler = this.mNewFileOpened;
				do
				{
					handler = curHandler;
					FileEventHandler newHandler = (FileEventHandler)Delegate.Remove(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mNewFileOpened, newHandler, handler);
				}
				while (curHandler != handler);
			}
		}

		/// <summary>Event triggered when the most recently used file list changed.</summary>
		public event EventHandler MRUListChanged
		{
			add
			{
				EventHandler handler;
				EventHandler curHandler = this.mMRUListChanged;
				do
				{
					handler = curHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.mMRUListChanged, newHandler, handler);
				}
				while (curHandler != handler);
			}
			remove
			{
				EventHandler handler;
				EventHandler curHandler = this.mMRUListChanged;
				do
				{
					handler = curHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(handler, value);
					curHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.mMRUListChanged, newHandler, handler);
				}
				while (curHandler != handler);
			}
		}
		#endregion
		#region EventDispatch

		private void LVFileManager_FileChanged(object sender, FileEventArgs e)
        {
            // For the current file, CurrentFileDataChanged fires before CurrentFileChanged.
            // AnyFileDataChanged fires for every file. The args are passed on unchanged, so
            // ParamId still names the changed field.
            if (e.FileId == currentId && mCurrentFileDataChanged != null)
                mCurrentFileDataChanged(this, e);

            if (e.FileId == currentId && mCurrentFileChanged != null)
                mCurrentFileChanged(this, e);

            if (mAnyFileDataChanged != null)
                mAnyFileDataChanged(this, e);
        }

		private void LVFileManager_FileDeleted(object sender, FileEventArgs e)
		{
		    if (e.FileId == -1)
		    {
		        return;
		    }

		    if (mAnyFileDeleted != null)
				mAnyFileDeleted(this, e);

			// Close has already decremented the count, so zero means the last open file was
			// closed.
			if (nbOpenedFiles == 0)
			{
				CurrentID = -1;
				return;
			}
				

			// if a file is open then set the current id to the first valid id found
			if (CurrentID == e.FileId)
			{
				// The current id moves only when the closed file was current, and it moves to the
				// lowest open slot.
				for (int i = 0; i < files.Count; i++)
				{
					if (files[i] != null)
					{
						CurrentID = i;
						return;
					}
				}
			}
		}
		#endregion

        #region Protected methods
        public LVFileManager()
            : this(0, string.Empty)
        {
            // No MRU here: zero slots, an empty persist name, and MRU disabled after the chained
            // constructor enabled it.
            mruEnabled = false;
        }

        public LVFileManager(int aNbRecentFiles, string aRecentFilesPersistName)
        {
            files = new ArrayList();
            mru = new RecentFileSettings(aNbRecentFiles);
            // The capacity is only a starting size. mruList is not trimmed, and only its first
            // mru.Size names reach the slots.
            mruList = new ArrayList(aNbRecentFiles + 1);
            persistName = aRecentFilesPersistName;
            mruEnabled = true;
        }

        public int GetNextDocNumber()
        {
            // Starts at 1 and is never reset or reused, even when files close.
            documentNumber++;
            return documentNumber;
        }
        #endregion

		#region Private methods
		private ArrayList mruList;

		private string persistName;

		private void AddFileToMRUList(string aFileName)
		{
			if (!mruEnabled)
				return;

			// String Equals is case-sensitive, so names differing only in case are separate
			// entries. A name already first leaves the list unchanged and raises nothing;
			// elsewhere it is removed and reinserted at the front.
			for (int i = 0; i < mruList.Count; i++)
			{
				if (mruList[i].Equals(aFileName))
				{
					if (i == 0)
						return;
					else
						mruList.RemoveAt(i);
				}
			}
			mruList.Insert(0, aFileName);
			RefreshMRUList();
			if (mMRUListChanged != null)
				mMRUListChanged(this, new EventArgs());
		}

		private void RefreshMRUList()
		{
			int i;
			for (i = 0; i < mruList.Count && i < mru.Size; i++)
			{
				// A missing file is dropped, and i steps back so the entry shifted into its place
				// is checked too. Example with three slots: a, missing b, c give slots a, c,
				// empty.
				if (File.Exists((string)mruList[i]))
					mru[i].Value = mruList[i];
				else
					mruList.RemoveAt(i--);
			}
			// Remaining slots are blanked so a shorter list leaves no stale names; LoadMRUList
			// skips blank slots.
			for (; i < mru.Size; i++)
				mru[i].Value = "";
		}
		#endregion
    }
}
