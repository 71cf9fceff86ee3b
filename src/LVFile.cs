using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Reflection;

using RaltaLia.Localization;
using System.Runtime.Serialization;

namespace RaltaLia
{
    /// <summary>
    /// LVFile defines the most basic behavior of a RaltaLia document.
    /// </summary>
    [Serializable]
    public class LVFile : ISerializable
    {        
        /// <summary>
        /// These values are the members keys, and the this[int] indexer casts an int to them (None
        /// 0, Path 1, Name 2, Extension 3). Reordering changes what an integer index reads.
        /// FileEventArgs also carries them to say which field changed.
        /// </summary>
        public enum ParamId
        {
            None,
            Path,
            Name,
            Extension,
            Type,
            Description,
            Author,
            Comments,
            RaltaLiaModel,
            Frequency,
            Polarization,
            ConnectorType,
            Colors,
            AcquisitionTime,
            Attenuation,
            Enabled,
            Empty,
            DataTable,
            SurfaceTable,
            FileName,
            ReadOnly
        }
        #region Fields

        /// <summary>The FileChanged event is raised by any property that modify the file.</summary>
        private FileEventHandler mFileChanged;
        /// <summary>The FileClosed event is raised when the file is closed.</summary>
        private FileEventHandler mFileClosed;
        
        /// <summary>
        /// Mirrors path, name and extension. Every setter updates the field and this table
        /// together, so the indexer agrees with the properties.
        /// </summary>
        protected Hashtable    members;

        protected string       path = "";
        protected string       name = "";
        protected string       extension = "";
        
        /// <summary>A file is modified until it has been saved.</summary>
        protected bool	       modified = false;
        /// <summary>When it is set to true a file can't be saved.</summary>
        protected bool		   readOnly = false;
        /// <summary>The ID of a file is it index in the application's manager.</summary>
        protected int          id = -1;
        /// <summary>This field is set to false when the file has been save. It is use mainly for
        /// serializing data outside the file.</summary>
        protected bool         neverBeenSaved = true;

        #endregion
        #region Constructors

        /// <summary>Creates a new LVfile and initializes all its members.</summary>
        public LVFile()
        {
            // initialize hashtable
            members = new Hashtable();
            // Only these three keys exist; the indexer returns null for every other ParamId.
            members.Add(ParamId.Path, path);
            members.Add(ParamId.Name, name);
            members.Add(ParamId.Extension, extension);

            // init events
            FileChanged += new FileEventHandler(OnFileChanged);
        }

        /// <summary>Provides deserialization support for LVFile and derived classes.</summary>
        public LVFile(SerializationInfo info, StreamingContext ctxt)
        {
            // Field initializers still run here, so id is -1, modified false and neverBeenSaved
            // true. No handler is attached to FileChanged; Open attaches OnFileChanged after
            // deserialization. The keys read here must match those written in GetObjectData.
            path = (string)info.GetValue("path", typeof(string));
            name = (string)info.GetValue("name", typeof(string));
            extension = (string)info.GetValue("extension", typeof(string));
            members = new Hashtable();
            members.Add(ParamId.Path, path);
            members.Add(ParamId.Name, name);
            members.Add(ParamId.Extension, extension);
        }
        #endregion

        #region Serialization
        /// <summary>Provides serialization supportfor LVFile.</summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            // Only these three values are written. Derived classes add their own data by
            // overriding this method.
            info.AddValue("path", path);
            info.AddValue("name", name);
            info.AddValue("extension", extension);
        }
        #endregion
        #region Properties

        /// <summary>Gets or sets the file path.</summary>
        public string Path
        {
            get { return path; }
            set 
            { 
                // The field and table are updated before the event, so handlers read the new
                // value. The event fires even when the value is unchanged.
                path = value;
                members[ParamId.Path] = value;
                if (mFileChanged != null)
                    mFileChanged(this, new FileEventArgs(id, ParamId.Path));
            }
        }

        /// <summary>Gets or sets the file name.</summary>
        public string Name
        {
            get { return name; }
            set 
            {
                name = value;
                members[ParamId.Name] = value;
                if (mFileChanged != null)
                    mFileChanged(this, new FileEventArgs(id, ParamId.Name));
            }
        }

        /// <summary>Gets or sets the file extension.
        /// The value must begin with a dot '.'.</summary>
        public string Extension
        {
            get { return extension; }
            set 
            {
                extension = value;
                members[ParamId.Extension] = value;
                if (mFileChanged != null)
                    mFileChanged(this, new FileEventArgs(id, ParamId.Extension));
            }
        }

        public bool Modified
        {
            get { return modified; }
            set { modified = value; }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        public bool NeverBeenSaved
        {
            get { return neverBeenSaved; }
            set { neverBeenSaved = value; }
        }

        /// <summary>Gets or sets the file name with its extension.</summary>
        public string FileName
        {
            get 
            {
                string filename;
                // Example: path "C:\data", name "a" and extension "lvf" or ".lvf" both give
                // "C:\data\a.lvf". The separator and the dot are added only when missing.
                if (path.EndsWith("\\"))
                    filename = path + name;
                else
                    filename = path + "\\" + name;

                if (extension.StartsWith("."))
                    filename += extension;
                else
                    filename = filename + "." + extension;
                return filename;
 
            }
            set 
            {
                // The extension is stored without its dot, and the getter adds it back.
                // "C:\data\a.lvf" becomes path "C:\data", name "a", extension "lvf".
                extension = System.IO.Path.GetExtension(value).Replace(".","");
                name = System.IO.Path.GetFileNameWithoutExtension(value);
                path = System.IO.Path.GetDirectoryName(value);
                members[ParamId.Path] = path;
                members[ParamId.Name] = name;
                members[ParamId.Extension] = extension;
                
                // One FileName event is raised for all three parts.
                if (mFileChanged != null)
                    mFileChanged(this, new FileEventArgs(id, ParamId.FileName));
            }
        }

        /// <summary>Gets or sets the ID of the file.</summary>
        public virtual int Id
        {
            get { return id; }
            set { id = value; }
        }
        #endregion
        #region Methods

        /// <summary>Gets a fields of an LVFile.</summary>
        /// <param name="aIndex">Identifier of the field we want to access.</param>
        /// <returns>Requested or null if the field is invalid.</returns>
        public object this[int  aIndex]
        {
            // The int is cast to ParamId; an id with no entry returns null.
            get{ return members[(ParamId)aIndex]; }
        }

        /// <summary>Saves the file. This method use serialization.</summary>
        public void Save()
        {
            //Open the file
            Stream fs = File.Open(FileName, FileMode.Create);
            // FileMode.Create truncates an existing file. The stream is closed even when
            // serialization throws, and modified is cleared only after a successful write.
            BinaryFormatter bf = new BinaryFormatter();
            //Serialize the LVFile and its fields
            try
            {
                bf.Serialize(fs, this);
            }
            finally
            {
                fs.Close();
            }
            modified = false;
        }

        /// <summary>
        /// Writes nothing. With extern serialization the caller writes the data, and this only
        /// clears the modified flag.
        /// </summary>
        public void SaveExt()
        {
            modified = false;
        }

        /// <summary>Saves a file with a new name.</summary>
        /// <param name="aFileName">New file name.</param>
        public void SaveAs(string aFileName)
        {
            //Open the file
            Stream fs = File.Open(aFileName, FileMode.Create);
            BinaryFormatter bf = new BinaryFormatter();
            //Serialize the LVFile and its fields
            try
            {
                bf.Serialize(fs, this);
            }
            finally
            {
                fs.Close();
            }
            // The name changes only after the write succeeds. Setting it raises FileChanged, and
            // through OnFileChanged that sets modified, so the flag is cleared afterwards.
            FileName = aFileName;
            modified = false;
        }

        public void SaveAsExt(string aFileName)
        {
            FileName = aFileName;
            // Cleared after the FileName setter, whose event sets modified again.
            modified = false;
            NeverBeenSaved = false;
        }

        public static LVFile Open(string aFileName)
        {
            LVFile lvf;
            Stream fs = null;
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new LVFileBinder();
            try
            {
                // Read-write is tried first. If access is denied, the file is reopened for reading
                // and the result is marked ReadOnly. Any other failure, including a failed
                // read-only retry, closes the stream and returns null.
                fs = File.Open(aFileName, FileMode.Open, FileAccess.ReadWrite);
                //Deserialize the file
                lvf = (LVFile)bf.Deserialize(fs);
            }
            catch (UnauthorizedAccessException)
            {
                // fs is still null when File.Open itself threw.
                if (fs != null)
                    fs.Close();

                try
                {
                    fs = File.OpenRead(aFileName);
                    lvf = (LVFile)bf.Deserialize(fs);
                    lvf.ReadOnly = true;
                }
                catch
                {
                    if (fs != null)
                        fs.Close();
                    return null;
                }
            }
            catch
            {
                if (fs != null)
                    fs.Close();
                return null;
            }

            fs.Close();
            lvf.NeverBeenSaved = false;
            // Replaces the serialized path, name and extension with the location actually opened.
            // No handler is attached yet, so this does not set modified.
            lvf.FileName = aFileName;
            // OnFileChanged is attached only now, so later property changes mark the file
            // modified.
            lvf.FileChanged += new FileEventHandler(lvf.OnFileChanged);
            lvf.modified = false;
            return lvf;
        }

        public static LVFile OpenExt(string aFileName)
        {
            // No data is read. Only an empty LVFile named after the path is built, and the caller
            // loads its content.
            LVFile lvf = new LVFile();
            lvf.NeverBeenSaved = false;
            lvf.FileName = aFileName;
            lvf.FileChanged += new FileEventHandler(lvf.OnFileChanged);
            // The default constructor already attached OnFileChanged, so setting FileName above
            // marked the file modified; this resets it.
            lvf.modified = false;

            return lvf;
        }

        /// <summary>Close a file.</summary>
        public void Close()
        {
            // Only raises FileDeleted with this file's id; nothing is released here. When
            // LVFileManager.Close calls this, the file's slot is already null.
            if (mFileClosed != null)
                mFileClosed(this, new FileEventArgs(id, ParamId.None));
        }
        #endregion
        #region File Access

        /// <summary>Opens an "obseleted" RaltaLia file.</summary>
        /// <param name="aFileName">File name</param>
        /// <returns>The file opened</returns>
        public static LVFile OpenOldFile(string aFileName)
        {
            // Always shows the unknown-format message and returns null, which LVFileManager treats
            // as not opened.
            ShowUnknownFileFormat();
            return null;
        }

        /// <summary>Imports a file of any format and converts it into RaltaLia format.</summary>
        /// <param name="aFileName">File name</param>
        /// <returns>Converted file</returns>
        public static LVFile ImportFile(string aFileName)
        {
            ShowUnknownFileFormat();
            return null;
        }

        /// <summary>Exports a RaltaLia Files to another file format.</summary>
        /// <param name="aFileName">File name</param>
        public static void ExportFile(string aFileName)
        {
            ShowUnknownFileFormat();
        }
        #endregion
        #region Events

        /// <summary>Event triggered when a file changes.</summary>
        public event FileEventHandler FileChanged
        {
            // Lock-free add. The combined delegate is swapped in only if the field still holds the
            // value it was built from; otherwise the loop retries with the newer value, so
            // concurrent subscriptions are not lost.
            add
            {
                FileEventHandler handler;
                FileEventHandler curHandler = this.mFileChanged;
                do
                {
                    handler = curHandler;
                    FileEventHandler newHandler = (FileEventHandler)Delegate.Combine(handler, value);
                    curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mFileChanged, newHandler, handler);
                }
                while (curHandler != handler);
            }
            // Same compare-and-retry loop, for removal.
            remove
            {
                FileEventHandler handler;
                FileEventHandler curHandler = this.mFileChanged;
                do
                {
                    handler = curHandler;
                    FileEventHandler newHandler = (FileEventHandler)Delegate.Remove(handler, value);
                    curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mFileChanged, newHandler, handler);
                }
                while (curHandler != handler);
            }
        }

        /// <summary>Event triggered when an instrument file is closed.</summary>
        public event FileEventHandler FileDeleted
        {
            // FileDeleted is backed by mFileClosed and raised by Close.
            add
            {
                FileEventHandler handler;
                FileEventHandler curHandler = this.mFileClosed;
                do
                {
                    handler = curHandler;
                    FileEventHandler newHandler = (FileEventHandler)Delegate.Combine(handler, value);
                    curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mFileClosed, newHandler, handler);
                }
                while (curHandler != handler);
            }
            remove
            {
                FileEventHandler handler;
                FileEventHandler curHandler = this.mFileClosed;
                do
                {
                    handler = curHandler;
                    FileEventHandler newHandler = (FileEventHandler)Delegate.Remove(handler, value);
                    curHandler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(ref this.mFileClosed, newHandler, handler);
                }
                while (curHandler != handler);
            }
        }
        #endregion
        #region EventDispatch
        /// <summary>
        /// Attached to this file's own FileChanged, so any property change sets modified. An
        /// override must call this or set modified itself to keep that tracking.
        /// </summary>
        protected virtual void OnFileChanged(object sender, FileEventArgs e)
        {
            modified = true;
        }

        /// <summary>
        /// The event has custom accessors and cannot be raised outside this class, so derived
        /// classes raise it through here.
        /// </summary>
        protected void SendFileChanged(object sender, FileEventArgs e)
        {
            if (mFileChanged != null)
                mFileChanged(sender, e);
        }

        #endregion

        #region Utilities

		/// <summary>Show an information box saying file has unknown format.</summary>
		/// <returns>True</returns>
		protected static bool ShowUnknownFileFormat()
		{
			MessageBox.Show(LVLanguage.GetText("LKEY_22", Assembly.GetExecutingAssembly()), LVLanguage.GetText("LKEY_21", Assembly.GetExecutingAssembly()));
			// Always true, whatever the user does.
			return true;
		}

		/// <summary>Show an question box saying file has an obsolete format and asking for conversion.</summary>
		/// <returns>True if answer is Yes</returns>
		protected static bool ShowObsoleteFileFormat()
		{
			DialogResult result = MessageBox.Show(LVLanguage.GetText("LKEY_24", Assembly.GetExecutingAssembly()),
				LVLanguage.GetText("LKEY_23", Assembly.GetExecutingAssembly()), MessageBoxButtons.YesNo);
			if (result == DialogResult.Yes)
				return true;
			else
				return false;
		}
        #endregion
    }
}
