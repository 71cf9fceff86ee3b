using System.Collections;

namespace RaltaLia
{
    /// <summary>
    /// LVCommonSettings holds the settings an application keeps between two runs.
    /// </summary>
    public class LVCommonSettings
    {
        #region Fields

        /// <summary>The settings, each one an LVSetting.</summary>
        protected ArrayList items = new ArrayList();

        #endregion
        #region Properties

        /// <summary>Gets the number of settings.</summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>Gets a setting.</summary>
        /// <param name="aIndex">Index of the setting.</param>
        public LVSetting this[int aIndex]
        {
            get { return (LVSetting)items[aIndex]; }
        }
        #endregion
        #region Methods

        /// <summary>Loads the values of the settings.</summary>
        /// <param name="aPersistor">Persistor to read the values from.</param>
        public void Load(LVXmlSettingsPersistor aPersistor)
        {
            aPersistor.Load(this);
        }

        /// <summary>Saves the values of the settings.</summary>
        /// <param name="aPersistor">Persistor to write the values to.</param>
        public void Save(LVXmlSettingsPersistor aPersistor)
        {
            aPersistor.Save(this);
        }
        #endregion
    }
}
