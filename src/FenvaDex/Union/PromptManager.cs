/*
 * Owns the prompt view; HideUI hides it (PromptLayoutScript asks for this three seconds after a prompt).
 */
namespace FenvaDex.Union
{
    public class PromptManager : MonoSingletonBase<PromptManager>
    {
        public void HideUI()
        {
            gameObject.SetActive(false);
        }
    }
}
