using System;

namespace RaltaLia
{
    /// <summary>
    /// LVValidaterException is thrown by a validater when a value is not valid.
    /// </summary>
    public class LVValidaterException : Exception
    {
        #region Constructors

        /// <summary>Creates a new LVValidaterException.</summary>
        /// <param name="aMessage">Message telling why the value is not valid.</param>
        public LVValidaterException(string aMessage)
            : base(aMessage)
        {
        }
        #endregion
    }
}
