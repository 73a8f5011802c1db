/*
 * Shows short notices to the player; the notice text goes to the log.
 */
namespace FenvaDex.Union
{
    public class ToastManager : MonoSingletonBase<ToastManager>
    {
        public void ShowToast(string text)
        {
            Log.D("Toast: " + text);
        }
    }
}
