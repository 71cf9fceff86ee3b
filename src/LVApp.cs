using System;
using System.Windows.Forms;

namespace RaltaLia
{
    /// <summary>
    /// LVApp is the base of an application of the library: its main form and its settings.
    /// </summary>
    public class LVApp
    {
        #region Fields

        /// <summary>Main form of the application.</summary>
        protected Form mMainForm;
        /// <summary>Settings of the application.</summary>
        protected LVCommonSettings mSettings;
        /// <summary>Handle of the host's main window.</summary>
        protected IntPtr mhMainWnd;

        #endregion
        #region Constructors

        /// <summary>Creates an application.</summary>
        /// <param name="aMainForm">Main form of the application.</param>
        /// <param name="aSettings">Settings of the application.</param>
        public LVApp(Form aMainForm, LVCommonSettings aSettings)
        {
            mMainForm = aMainForm;
            mSettings = aSettings;
        }
        #endregion
    }
}
