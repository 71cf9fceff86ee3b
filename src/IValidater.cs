namespace RaltaLia
{
    /// <summary>
    /// IValidater is implemented by the classes that validate a value.
    /// </summary>
    public interface IValidater
    {
        /// <summary>Validates a value.</summary>
        /// <param name="val">Value to validate.</param>
        /// <returns>True if the value is valid.</returns>
        bool Validate(object val);
    }
}
