// Stand-in for the Tapjoy SDK for Unity's Android binding (no native SDK here): installing binds nothing.
namespace TapjoyUnity.Internal
{
    public static class ApiBindingAndroid
    {
        public static void Install()
        {
        }
    }
}
