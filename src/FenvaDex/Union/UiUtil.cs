/*
 * Text and layout helpers for uGUI: measuring a string's pixel width in a font, flattening a
 * RectTransform's z position, and cutting text to what fits its box with a trailing ellipsis.
 */
#region

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace FenvaDex.Union
{
    public static class UiUtil
    {
        /// <summary>
        ///     获取文字宽度
        /// </summary>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="fontSize"></param>
        /// <returns></returns>
        public static float GetTextWidth(string text, Font font, int fontSize)
        {
            // Glyphs must be requested into the font texture at this size before GetCharacterInfo
            // can return their metrics. The width is the sum of each glyph's advance.
            font.RequestCharactersInTexture(text, fontSize, FontStyle.Normal);
            float width = 0;
            foreach (char t in text)
            {
                font.GetCharacterInfo(t, out CharacterInfo charInfo, fontSize);
                width += charInfo.advance;
            }

            return width;
        }

        /// <summary>
        ///     将z坐标设置为0
        /// </summary>
        /// <param name="gameObject"></param>
        public static void ResetPosZTo0(GameObject gameObject)
        {
            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
            Vector3 anchoredPosition3D = rectTransform.anchoredPosition3D;
            anchoredPosition3D = new Vector3(anchoredPosition3D.x, anchoredPosition3D.y, 0);
            rectTransform.anchoredPosition3D = anchoredPosition3D;
        }

        public static void SetTextWithEllipsis(this Text textComponent, string value)
        {
            TextGenerator textGenerator = new TextGenerator();
            RectTransform textRectTransform = textComponent.GetComponent<RectTransform>();
            TextGenerationSettings generationSettings = textComponent.GetGenerationSettings(textRectTransform.rect.size);

            textGenerator.Populate(value, generationSettings);

            // Populate lays the text out with the component's own settings and rect size, and
            // characterCountVisible is how many characters fit.
            int trueCharsCount = textGenerator.characterCountVisible;
            string resultValue = value;

            if (value.Length > trueCharsCount)
            {
                // When not everything fits, three more characters are dropped to make room for the
                // ellipsis. A 20-character string with 12 visible keeps the first 9, plus a single
                // ellipsis character; with fewer than three visible only the ellipsis is left.
                resultValue = value.Substring(0, trueCharsCount > 3 ? trueCharsCount - 3 : 0);
                resultValue += "…";
            }

            textComponent.text = resultValue;
        }
    }
}
