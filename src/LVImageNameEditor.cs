/*
 * A file name editor that lets the user pick one existing file in an open dialog and returns its
 * path.
 */
namespace RaltaLia
{
	using System.Reflection;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	using RaltaLia.Localization;

	public class LVImageNameEditor : FileNameEditor
	{
		public LVImageNameEditor()
		{
		}

		public override object EditValue(
			System.ComponentModel.ITypeDescriptorContext context, 
			System.IServiceProvider provider, 
			object value)
		{
			using (OpenFileDialog ofd = new OpenFileDialog())
			{
				ofd.Multiselect = false;
				ofd.Filter = LVLanguage.GetText("LKEY_12", Assembly.GetExecutingAssembly());
				ofd.CheckFileExists = true;
				ofd.ShowDialog();
				// A cancelled dialog leaves FileName empty, so the value being edited stays
				// unchanged.
				if (ofd.FileName == "")
					return value;
				else
					return ofd.FileName;
			}
		}
	}
}
