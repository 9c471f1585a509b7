namespace SyneTro.Responses
{
    /// <summary>
    /// Server-wide settings from the login reply.
    /// </summary>
    public class Globals
    {
        /// <summary>
        /// Server time zone in hours from GMT; server times are shifted by it for display.
        /// </summary>
        public double ServerGmt { get; set; }
        /// <summary>
        /// Decimal places of amounts (lots).
        /// </summary>
        public long ValidLotsLocation { get; set; }
        /// <summary>
        /// Seconds a requote offer stays open.
        /// </summary>
        public int RequoteTimer { get; set; }
    }
}
