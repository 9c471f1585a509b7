/*
 * Holds string constants shared across the app: a key name, a comma separator and an update
 * download location.
 */
namespace SyneTro.Helpers
{
    public static class Constant
    {
        public const string CartPositionID = "CartPositionID";
        public const string DataSeperatorWithComma = ",";
        public const string UpdateUrl = "https://updates.example/downloads/VertexFXTraderLite_1.7.apk";
    }
}
