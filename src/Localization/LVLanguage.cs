using System.Globalization;
using System.Reflection;
using System.Resources;

namespace RaltaLia.Localization
{
    /// <summary>
    /// LVLanguage gives the localized texts kept in the strings resource of an assembly.
    /// Each assembly keeps its texts in the resource named "&lt;assembly name&gt;.Language".
    /// </summary>
    public static class LVLanguage
    {
        #region Methods

        /// <summary>Gets a text for the current UI culture.</summary>
        /// <param name="aKey">Key of the text.</param>
        /// <param name="aAssembly">Assembly that holds the text.</param>
        /// <returns>The text stored under the key.</returns>
        public static string GetText(string aKey, Assembly aAssembly)
        {
            ResourceManager resources = new ResourceManager(aAssembly.GetName().Name + ".Language", aAssembly);
            return resources.GetString(aKey, CultureInfo.CurrentUICulture);
        }
        #endregion
    }
}
