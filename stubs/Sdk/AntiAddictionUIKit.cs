// Stand-in for the TapTap anti-addiction kit: Startup answers code 500 (the player may play) through
// the callback given to Init; it never answers 9002.
using System;

namespace Plugins.AntiAddictionUIKit
{
    public class AntiAddictionCallbackData
    {
        public int code;
        public string extras;
    }

    public static class AntiAddictionUIKit
    {
        private static Action<AntiAddictionCallbackData> callback;

        public static void Init(string gameId, bool useTapLogin, bool showSwitchAccount, bool useAgeRange, Action<AntiAddictionCallbackData> callback, Action<string> onException)
        {
            AntiAddictionUIKit.callback = callback;
        }

        public static void Startup(bool useTapLogin, string userIdentifier)
        {
            callback?.Invoke(new AntiAddictionCallbackData { code = 500, extras = "" });
        }

        public static void EnterGame() { }
    }
}
