/*
 * String key names for stored player preferences, covering the language, the open ID and the mail
 * state.
 */
namespace FenvaDex.Union
{
    public static class PlayerPreferenceConstant
    {
        public const string KeyLanguage = "language_key";
        public const string KeyOpenId = "key_open_id";
        public const string KeyMailState = "key_mail_state_";
    }
}
