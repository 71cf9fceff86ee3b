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
            return String.Format("{0:X2}", dataValue);
        }

		/// <summary>
		/// Get the high nibble string value
		/// </summary>
		public string GetHighBin()
		{
            // The binary digits are parsed as decimal only so "0000" can pad them: 5 gives "101",
            // then 101, then "0101".
            string bin = Convert.ToString(dataValue / 16, 2);
            int value = Convert.ToInt32(bin, 10);
            return String.Format("{0:0000}", value);
        }

		/// <summary>
		/// Get the low nibble string value
		/// </summary>
		public string GetLowBin()
		{
            // Same as dataValue % 16 for non-negative values.
            string bin = Convert.ToString(dataValue - dataValue / 16 * 16, 2);
            int value = Convert.ToInt32(bin, 10);
            return String.Format("{0:0000}", value);
		}
		#endregion
	}
}
