
/*
 * Login record tying a userObjectID to an AuthProvider, a userID and a localPassword.
 */
namespace Quaretra.Network.Model.Entity
{
    public class Authentication
    {
        public long userObjectID; //유저 고유 번호
        public AuthProvider provider; 
        public string userID;
        public string localPassword;
    }
}
