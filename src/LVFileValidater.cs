/*
 * Checks that a value is either empty or the path of an existing file.
 */
namespace RaltaLia
{
    using System.IO;
    using System.Windows.Forms;
    using System.Reflection;
    using RaltaLia.Localization;

	/// <summary>
	/// Validates that a value names an existing file.
	/// </summary>
	public class LVFileValidater : IValidater
	{
		public bool Validate(object val)
		{
			bool isvalid = false;
			if (val != null)
			{
				// Empty text counts as valid, and a missing file throws instead of returning
				// false, so null is the only false result.
				if (val.ToString() != "")
				{
					if (!File.Exists((string)val))
						throw new LVValidaterException(string.Format(LVLanguage.GetText("LKEY_16", Assembly.GetExecutingAssembly()), val));
					isvalid = true;
				}
				else
					isvalid = true;
			}
			return isvalid;
		}
	}
}
