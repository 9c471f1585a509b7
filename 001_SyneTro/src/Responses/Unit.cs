namespace SyneTro.Responses
{
    /// <summary>
    /// Amount unit of symbols (e.g. lots, ounces); Factor converts it to the main unit.
    /// </summary>
    public class Unit
    {
        public long Id { get; set; }
        public string Desc { get; set; }
        public decimal Factor { get; set; }
    }
}
