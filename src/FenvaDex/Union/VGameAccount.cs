/*
 * Static shortcut to the shared VAccountService instance held by Singeton.
 */
namespace FenvaDex.Union
{
    public static class VGameAccount
    {
        public static VAccountService AccountService
        {
            get
            {
                return Singeton<VAccountService>.Instance;
            }
        }
    }
}
