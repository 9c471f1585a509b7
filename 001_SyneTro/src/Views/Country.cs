/*
 * Plain data holder with three settable string properties and no logic.
 */
namespace SyneTro.Views
{
    public class Country
    {
        public string Icon {get; set;}
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
