// Stand-in for BestHTTP.Authentication's Credentials and AuthenticationTypes. Only Basic credentials are sent (as the
// Authorization header); credentials of unknown type wait for a server challenge, which the game's server never sends.
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes { Unknown, Basic }

    public class Credentials
    {
        public Credentials(string userName, string password) : this(AuthenticationTypes.Unknown, userName, password) { }

        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            Type = type;
            UserName = userName;
            Password = password;
        }

        internal AuthenticationTypes Type { get; }
        internal string UserName { get; }
        internal string Password { get; }
    }
}
