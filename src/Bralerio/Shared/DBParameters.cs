using System.Collections.Generic;

namespace Bralerio.Shared
{
    /// <summary>
    /// DBParameters holds column name and value pairs; the data layer selects the master rows that
    /// match all of them.
    /// </summary>
    public class DBParameters : Dictionary<string, object>
    {
    }
}
