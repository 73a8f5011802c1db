/*
 * Holds the logged-in user's token, identity, login type, profile fields and verification flags,
 * and offers a ToString that joins them all into one line for logging.
 */
namespace FenvaDex.Union
{
    public class VUser
    {
        public string Token { get; set; }
        public string OpenID { get; set; }
        public VLoginType LoginType { get; set; }
        public string NickName { get; set; }
        public string Avatar { get; set; }

        public bool IsLogin { get; set; }

        public string Mobile { get; set; }

        public bool IsRealNameVerified { get; set; }

        public bool IsAdult { get; set; }

        public override string ToString()
        {
            // Null string properties print as nothing after their label, because string
            // concatenation treats null as an empty string.
            return "Token = " + Token 
                              + ", OpenID = " + OpenID + ","
                              + $" LoginType = {LoginType}," 
                              + " NickName = " + NickName + ", Avatar = " + Avatar + ","
                              + $"IsLogin = {IsLogin}, "
                              + "Mobile = " + Mobile +", "
                              + $"IsRealNameVerified = {IsRealNameVerified}, "
                              + $"IsAdult = {IsAdult}";
        }
    }
}
