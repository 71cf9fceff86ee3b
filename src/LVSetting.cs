namespace RaltaLia
{
    /// <summary>
    /// LVSetting is one item of the settings of an application: a name and its value.
    /// </summary>
    public class LVSetting
    {
        #region Fields

        /// <summary>Name of the setting, also its name in the persisted settings.</summary>
        private string name;
        /// <summary>Value of the setting.</summary>
        private object value;

        #endregion
        #region Constructors

        /// <summary>Creates a setting.</summary>
        /// <param name="aName">Name of the setting.</param>
        /// <param name="aValue">Initial value of the setting.</param>
        public LVSetting(string aName, object aValue)
        {
            name = aName;
            value = aValue;
        }
        #endregion
        #region Properties

        /// <summary>Gets the name of the setting.</summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>Gets or sets the value of the setting.</summary>
        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }
        #endregion
    }
}
