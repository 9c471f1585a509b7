namespace SyneTro.Helpers
{
    public static class Constant
    {
        public const string CartPositionID = "CartPositionID";
        /// <summary>
        /// A single comma with no surrounding space.
        /// </summary>
        public const string DataSeperatorWithComma = ",";
    }
}
