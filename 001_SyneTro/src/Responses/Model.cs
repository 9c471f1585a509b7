namespace SyneTro.Responses
{
    public class Model
    {
        public double Index { get; set; }

        public double Value { get; set; }

        /// <summary>
        /// One chart point: xIndex is stored as Index and yValue as Value.
        /// </summary>
        public Model(double xIndex, double yValue)
        {
            Index = xIndex;
            Value = yValue;
        }
    }
}
