/*
 * Generic view of an asynchronous sign-in result, giving its completion flag, status and value.
 */
namespace Google
{
    internal interface FutureAPIImpl<T>
    {
        bool Pending { get; }
        GoogleSignInStatusCode Status { get; }
        T Result { get; }
    }
}
