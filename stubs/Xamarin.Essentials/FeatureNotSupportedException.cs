// Stand-in for Xamarin.Essentials.FeatureNotSupportedException.
using System;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        /// <summary>
        /// Only this constructor; the real class also has parameterless and inner-exception ones.
        /// </summary>
        public FeatureNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
