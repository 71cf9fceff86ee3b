using System;
using System.Runtime.Serialization;

namespace RaltaLia
{
    /// <summary>
    /// LVFileBinder lets the BinaryFormatter of LVFile create documents only:
    /// LVFile and the classes derived from it.
    /// </summary>
    internal class LVFileBinder : SerializationBinder
    {
        #region Methods

        /// <summary>Gets the type of a serialized object when it is a document.</summary>
        /// <param name="aAssemblyName">Name of the assembly of the type.</param>
        /// <param name="aTypeName">Name of the type.</param>
        /// <returns>The document type.</returns>
        /// <exception cref="SerializationException">The type is not a document.</exception>
        public override Type BindToType(string aAssemblyName, string aTypeName)
        {
            Type type = Type.GetType(aTypeName + ", " + aAssemblyName);
            if (type == null || !typeof(LVFile).IsAssignableFrom(type))
                throw new SerializationException(aTypeName + " is not a document.");
            return type;
        }
        #endregion
    }
}
