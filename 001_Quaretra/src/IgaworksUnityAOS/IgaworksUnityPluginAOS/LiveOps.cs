/*
 * Holds one static method that accepts three icon style strings and does nothing with them.
 */
namespace IgaworksUnityAOS.IgaworksUnityPluginAOS {
  public static class LiveOps {
    public static void setNotificationIconStyle(string smallIcon, string largeIcon, string iconColor){ }
  }
}
