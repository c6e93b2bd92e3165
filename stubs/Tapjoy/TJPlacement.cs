// Stand-in for the Tapjoy SDK for Unity's placement (no ad network here): no content is ever available; every content
// request ends with OnRequestFailure, and showing content shows nothing.
namespace TapjoyUnity
{
    public class TJPlacement
    {
        public const string NoContentError = "No content is available.";

        public delegate void OnRequestSuccessHandler(TJPlacement placement);
        public delegate void OnRequestFailureHandler(TJPlacement placement, string error);
        public delegate void OnContentReadyHandler(TJPlacement placement);
        public delegate void OnContentShowHandler(TJPlacement placement);
        public delegate void OnContentDismissHandler(TJPlacement placement);
        public delegate void OnPurchaseRequestHandler(TJPlacement placement, TJActionRequest request, string productId);
        public delegate void OnRewardRequestHandler(TJPlacement placement, TJActionRequest request, string itemId, int quantity);

        /// <summary>
        /// Only OnRequestFailure is ever raised in this stub; the other events can be subscribed to
        /// but never fire.
        /// </summary>
        public static event OnRequestSuccessHandler OnRequestSuccess;
        public static event OnRequestFailureHandler OnRequestFailure;
        public static event OnContentReadyHandler OnContentReady;
        public static event OnContentShowHandler OnContentShow;
        public static event OnContentDismissHandler OnContentDismiss;
        public static event OnPurchaseRequestHandler OnPurchaseRequest;
        public static event OnRewardRequestHandler OnRewardRequest;

        private readonly string placementName;

        private TJPlacement(string placementName)
        {
            this.placementName = placementName;
        }

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement(placementName);
        }

        public string GetName()
        {
            return placementName;
        }

        /// <summary>Fails at once: OnRequestFailure with NoContentError.</summary>
        public void RequestContent()
        {
            if (OnRequestFailure != null)
            {
                OnRequestFailure(this, NoContentError);
            }
        }

        /// <summary>There is never content to show: nothing happens.</summary>
        public void ShowContent()
        {
        }

        public bool IsContentAvailable()
        {
            // Always false here, where the real placement reports true once its content has
            // loaded.
            return false;
        }
    }
}
