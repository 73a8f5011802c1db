/*
 * Fills the prompt image and text, then starts a three-second timer that asks PromptManager to
 * hide the prompt.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FenvaDex.Union
{
    public class PromptLayoutScript : MonoBehaviour
    {
        [Header("图片")]
        [SerializeField]
        private Image PromptImage;

        [Header("文本")]
        [SerializeField]
        private Text PromptText;

        public void Show(Sprite sprite, string text)
        {
            PromptImage.sprite = sprite;
            PromptText.text = text;
            // Stopping the previous timer means each new Show gets the full three seconds and is
            // not hidden early by an older timer.
            StopAllCoroutines();
            StartCoroutine(HideUI());
        }

        private static IEnumerator HideUI()
        {
            yield return new WaitForSeconds(3f);
            MonoSingletonBase<PromptManager>.Instance.HideUI();
        }
    }
}
