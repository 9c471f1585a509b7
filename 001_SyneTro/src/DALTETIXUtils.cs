namespace SyneTro
{
    /// <summary>
    /// The name some callers use for VFXUtils; it adds nothing.
    /// </summary>
    public class DALTETIXUtils : VFXUtils
    {
    }
}
