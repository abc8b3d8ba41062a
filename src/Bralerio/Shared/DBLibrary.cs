using System;

namespace Bralerio.Shared
{
    /// <summary>
    /// DBLibrary holds helpers for values read from the database.
    /// </summary>
    public static class DBLibrary
    {
        /// <summary>
        /// IsNull function is used to replace a null or DBNull value with the default of a type.
        /// </summary>
        /// <param name="value">value read from the database</param>
        /// <param name="type">type whose default stands for a missing value</param>
        /// <returns>the value, or the type's default (0 for Int32) where it is null or DBNull</returns>
        public static object IsNull(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return value;
        }
    }
}
