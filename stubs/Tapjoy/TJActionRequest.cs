// Stand-in for the Tapjoy SDK for Unity's purchase/reward action request (no ad network here): never made by the
// stand-in, since no content is ever shown; completing it does nothing.
namespace TapjoyUnity
{
    public class TJActionRequest
    {
        public void Completed()
        {
        }
    }
}
