/*
 * Wraps a native Google Sign-In future pointer and reads its pending flag, status and result
 * through GoogleSignInImpl calls on SelfPtr(). Result builds a managed GoogleSignInUser by copying
 * each string field out of the native user object. Dispose releases the native future before
 * running the base Dispose.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Google.Impl
{
  // Simple handle to a FutureAPI-backed object.
  internal class NativeFuture : BaseObject, FutureAPIImpl<GoogleSignInUser>
  {
    internal NativeFuture(IntPtr ptr) : base(ptr) { }

    public override void Dispose()
    {
      // The native future is released first, while SelfPtr() is still usable, and only then is the
      // base object disposed.
      GoogleSignInImpl.GoogleSignIn_DisposeFuture(SelfPtr());
      base.Dispose();
    }

    public bool Pending
    {
      get
      {
        return GoogleSignInImpl.GoogleSignIn_Pending(SelfPtr());
      }
    }

    public GoogleSignInUser Result
    {
      get
      {
        // A zero pointer means no user is available, and the caller gets null. HandleRef keeps
        // result alive while each native getter runs with the user pointer.
        var ptr = GoogleSignInImpl.GoogleSignIn_Result(SelfPtr());
        if (ptr == IntPtr.Zero) { return null; }
        var result = new GoogleSignInUser();
        var userPtr = new HandleRef(result, ptr);
        result.DisplayName =
            OutParamsToString(
                (byte[] out_string, UIntPtr out_size) =>
                    GoogleSignInImpl.GoogleSignIn_GetDisplayName(userPtr, out_string, out_size));
        result.Email =
            OutParamsToString(
                (byte[] out_string, UIntPtr out_size) =>
                    GoogleSignInImpl.GoogleSignIn_GetEmail(userPtr, out_string, out_size));
        result.FamilyName =
            OutParamsToString(
                (byte[] out_string, UIntPtr out_size) =>
                    GoogleSignInImpl.GoogleSignIn_GetFamilyName(userPtr, out_string, out_size));
        result.GivenName =
            OutParamsToString(
                (byte[] out_string, UIntPtr out_size) =>
                    GoogleSignInImpl.GoogleSignIn_GetGivenName(userPtr, out_string, out_size));
        result.IdToken =
            OutParamsToString(
                (byte[] out_string, UIntPtr out_size) =>
                    GoogleSignInImpl.GoogleSignIn_GetIdToken(userPtr, out_string, out_size));
        result.AuthCode =
            OutParamsToString(
                (byte[] out_string, UIntPtr out_size) =>
                    GoogleSignInImpl.GoogleSignIn_GetServerAuthCode(userPtr, out_string, out_size));
        var imageUrl =
            OutParamsToString(
                (byte[] out_string, UIntPtr out_size) =>
                    GoogleSignInImpl.GoogleSignIn_GetImageUrl(userPtr, out_string, out_size));
        // ImageUrl is set only for a non-empty string; the Uri constructor throws if that string
        // is not an absolute URI.
        if (imageUrl.Length > 0)
        {
          result.ImageUrl = new Uri(imageUrl);
        }
        result.UserId =
            OutParamsToString(
                (byte[] out_string, UIntPtr out_size) =>
                    GoogleSignInImpl.GoogleSignIn_GetUserId(userPtr, out_string, out_size));
        return result;
      }
    }

    public GoogleSignInStatusCode Status
    {
      get
      {
        // Casts the raw native status value directly to the managed enum.
        return
            (GoogleSignInStatusCode)
            GoogleSignInImpl.GoogleSignIn_Status(SelfPtr());
      }
    }
  }
}
