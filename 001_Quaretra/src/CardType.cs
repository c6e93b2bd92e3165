/*
 * Card kinds Normal, Sign and Prism; Normal is the zero default.
 */
namespace Quaretra
{
    public enum CardType
    {
        Normal,
        Sign,
        Prism,
    }
}
