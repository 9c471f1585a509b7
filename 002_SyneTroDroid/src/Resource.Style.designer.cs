#pragma warning disable 1591

namespace SyneTro.Droid {
    
    
    /// <summary>
    ///  This is the Resource Class
    /// </summary>
    public partial class Resource {
        
        public partial class Style {
            
            static Style() {
                 Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
    }
}
#pragma warning restore 1591
