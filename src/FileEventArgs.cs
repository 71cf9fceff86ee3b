using System;

namespace RaltaLia
{
    /// <summary>
    /// FileEventArgs tells which file raised an event and which of its fields it is about.
    /// </summary>
    public class FileEventArgs : EventArgs
    {
        #region Fields

        /// <summary>ID of the file in its manager.</summary>
        private int fileId;
        /// <summary>Field of the file the event is about.</summary>
        private LVFile.ParamId paramId;

        #endregion
        #region Constructors

        /// <summary>Creates the arguments of a file event.</summary>
        /// <param name="aFileId">ID of the file in its manager.</param>
        /// <param name="aParamId">Field of the file the event is about.</param>
        public FileEventArgs(int aFileId, LVFile.ParamId aParamId)
        {
            fileId = aFileId;
            paramId = aParamId;
        }
        #endregion
        #region Properties

        /// <summary>Gets the ID of the file in its manager.</summary>
        public int FileId
        {
            get { return fileId; }
        }

        /// <summary>Gets the field of the file the event is about.</summary>
        public LVFile.ParamId ParamId
        {
            get { return paramId; }
        }
        #endregion
    }
}
