namespace Bralerio.Shared.Report
{
    /// <summary>
    /// ProcessParameters holds the column name and value pairs that select one record, such as a
    /// branch contact.
    /// </summary>
    public class ProcessParameters : DBParameters
    {
    }
}
