/*
 * Keeps small player values in PlayerPrefs: the chosen language as an int, the user open id as a
 * string, and one read flag per mail id stored as 0 or 1 through the private bool helpers.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    /// <summary>
    ///     本地存储数据
    /// </summary>
    public static class LiteDataUtil {
        private const string KeyLanguage = "language_key";

        private const string KeyMailCfg = "key_mail_state_";
        
        private const string KeyOpenId = "key_open_id";

        public static LanguageType GetLanguageType() {
            // When nothing is stored yet, the value 1 is cast to LanguageType, so that enum member
            // is the first-run default.
            return (LanguageType)PlayerPrefs.GetInt(KeyLanguage, 1);
        }

        public static void SetLanguageType(LanguageType languageType) {
            PlayerPrefs.SetInt(KeyLanguage, (int)languageType);
        }

        public static void SetOpenId(string openId) {
            PlayerPrefs.SetString(KeyOpenId,openId);
        }
        public static string GetOpenId() {
            // Returns an empty string until SetOpenId has been called.
            return PlayerPrefs.GetString(KeyOpenId, string.Empty);
        }

        /// <summary>
        ///     邮件是否已读
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsReadMail(int id) {
            // Each mail gets its own key, the prefix plus the id, so id 7 is stored under
            // key_mail_state_7. Unread mails have no key and read as false.
            return GetBool(KeyMailCfg + id);
        }

        /// <summary>
        ///     邮件已读
        /// </summary>
        /// <param name="id"></param>
        public static void SetMailHaveRead(int id)
        {
            SetBool(KeyMailCfg + id, true);
        }

        /// <summary>
        ///     设置Bool类型，保存在本地
        /// </summary>
        /// <param name="key"></param>
        /// <param name="result"></param>
        private static void SetBool(string key, bool result) {
            PlayerPrefs.SetInt(key, result ? 1 : 0);
        }

        /// <summary>
        ///     获取本地储存的Bool类型值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static bool GetBool(string key, bool defaultValue = false) {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }
    }
}
