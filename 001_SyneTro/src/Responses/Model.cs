namespace SyneTro.Responses
{
    /// <summary>
    /// Chart point: OrdinalNo/Value for the line charts, Open/High/Low/Close for candles.
    /// </summary>
    public class Model
    {
        public double Index { get; set; }

        public double Value { get; set; }

        public double Open { get; set; }

        public double High { get; set; }

        public double Low { get; set; }

        public double Close { get; set; }

        public Model()
        {
        }

        /// <summary>
        /// One chart point: OrdinalNo is stored as Index and Value as Value.
        /// </summary>
        public Model(double OrdinalNo, double Value)
        {
            Index = OrdinalNo;
            this.Value = Value;
        }
    }
}
