/*
 * Routes a menu tap to the handler for its section. The section id picks one of four singleton
 * scripts, and the item id is passed on unchanged for that script to interpret.
 */
#region

using UnityEngine;

#endregion

namespace FenvaDex.Union
{

    /// <summary>
    ///     功能分支
    /// </summary>
    public static class FunctionDispatcher
    {
        public static void HandleItemClick(string secondListNameId, string itemNameId)
        {
            // Every tap is logged, including taps whose section id matches none of the branches
            // below; those fall through and do nothing.
            Debug.Log("itemNameId:" + itemNameId);
            // The comparisons are exact, case-sensitive string matches.
            if (secondListNameId == "login_function")
            {
                Singeton<LoginFunctionScript>.Instance.FunctionDispatch(itemNameId);
            }
            else if (secondListNameId == "payment_function")
            {
                Singeton<PaymentFunctionScript>.Instance.FunctionDispatch(itemNameId);
            }
            else if (secondListNameId == "ad")
            {
                Singeton<AdFunctionScript>.Instance.FunctionDispatch(itemNameId);
            }
            else if (secondListNameId == "game_settings")
            {
                Singeton<GameSettingsFunctionScript>.Instance.FunctionDispatch(itemNameId);
            }
        }
    }

}
