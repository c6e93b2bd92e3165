// Stand-in for the Google Sign-In Unity plug-in's signed-in user (no Google services here): a plain holder; the stand-in
// never signs anybody in, so only a new empty user is ever seen.
using System;

namespace Google
{
    public class GoogleSignInUser
    {
        public string AuthCode { get; internal set; }
        public string Email { get; internal set; }
        public string IdToken { get; internal set; }
        public string DisplayName { get; internal set; }
        public string GivenName { get; internal set; }
        public string FamilyName { get; internal set; }
        public Uri ImageUrl { get; internal set; }
        public string UserId { get; internal set; }
    }
}
