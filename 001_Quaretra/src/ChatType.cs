/*
 * Chat message kinds: Notice, the zero default, and Speech.
 */
namespace Quaretra
{
    public enum ChatType
    {
        Notice,// common
        Speech,
    }
}
