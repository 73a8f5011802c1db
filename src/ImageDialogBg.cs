/*
 * Copies the TextDialog child's sizeDelta to this background once in Awake; later text changes do
 * not resize it.
 */
using UnityEngine;

public class ImageDialogBg : MonoBehaviour
{
    private Transform dialogText;
    private void Awake()
    {
        dialogText = transform.Find("TextDialog");
        GetComponent<RectTransform>().sizeDelta = dialogText.GetComponent<RectTransform>().sizeDelta;
    }
}
