/*
 * Supplies a MonoBehaviour helper for the sign-in code. In play mode it lives on a new GameObject
 * that persists across scene loads; outside play mode it is created with new.
 */
using UnityEngine;

namespace Google.Impl
{
    public class SignInHelperObject : MonoBehaviour
    {
        static SignInHelperObject instance;
        internal static SignInHelperObject Instance
        {
            get
            {
                // Each read creates a new object and overwrites the stored field instead of
                // returning an existing instance.
                if (Application.isPlaying)
                {
                    var newObject = new GameObject("GoogleSignInHelperObject");
                    DontDestroyOnLoad(newObject);
                    instance = newObject.AddComponent<SignInHelperObject>();
                }
                else
                {
                    instance = new SignInHelperObject();
                }

                return instance;
            }
        }
    }
}
