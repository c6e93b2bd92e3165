// Stand-in for the Adjust SDK for Unity's attribution (no tracking service here): the values an attribution callback
// carries; the stand-in never makes one.
namespace com.adjust.sdk
{
    public class AdjustAttribution
    {
        public string network { get; set; }
        public string campaign { get; set; }
        public string adgroup { get; set; }
        public string creative { get; set; }
    }
}
