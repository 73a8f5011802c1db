/*
 * Static accessor that returns the single shared VAdService instance.
 */
namespace FenvaDex.Union{
	public class VGameAd
	{
        public static VAdService AdService()
        {
            return Singeton<VAdService>.Instance;
        }
    }
}
