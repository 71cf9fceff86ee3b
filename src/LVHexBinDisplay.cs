namespace RaltaLia
{
	using System;

	public class LVHexBinDisplay
	{
		#region Data Members		
		/// <summary>Integer value.</summary>
		private int dataValue;
		#endregion
		#region Constructors
		/// <summary>
		/// Sets the code value
		/// </summary>
		/// <param name="data">Code value</param>
		public LVHexBinDisplay(int data)
		{
			dataValue = data;
		}
		#endregion
		#region Methods

		/// <summary>
		/// Get the hex value
		/// </summary>
		public string GetHexValue()
        {
            string hex = String.Format("{0:X2}", dataValue);
            return hex;
        }

		/// <summary>
		/// Get the high nibble string value
		/// </summary>
		public string GetHighBin()
		{
            string x = Convert.ToString(dataValue / 16, 2);
            int value = Convert.ToInt32(x, 10);
            x = String.Format("{0:0000}", value);
            return x;
        }

		/// <summary>
		/// Get the low nibble string value
		/// </summary>
		public string GetLowBin()
		{
            string x = Convert.ToString(dataValue - dataValue / 16 * 16, 2);
            int value = Convert.ToInt32(x, 10);
            x = String.Format("{0:0000}", value);
            return x;
		}
		#endregion
	}
}
