/*
 * Callback contract: implementers handle an animation event identified by a string parameter.
 */
namespace Quaretra
{
    public interface IAnimationEventListener
    {
        void OnEventAnimation(string param);
    }
}
