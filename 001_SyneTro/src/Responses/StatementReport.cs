namespace SyneTro.Responses
{
    /// <summary>
    /// Entry of Buffers.StatementReports, keyed by account; the statement itself is kept in the
    /// statement buffers.
    /// </summary>
    public class StatementReport
    {
    }
}
