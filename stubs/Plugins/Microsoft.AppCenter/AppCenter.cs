// Stand-in for Microsoft.AppCenter.AppCenter: reports go nowhere.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}
