/*
 * Each time the object is enabled, snaps the straw back to its Awake position and tweens it to
 * local (0, -120) over one second.
 */
using DG.Tweening;
using UnityEngine;

public class Straw : MonoBehaviour
{
    private Vector3 startPos;
    private void Awake()
    {
        startPos = transform.localPosition;
    }
    void OnEnable()
    {
        transform.localPosition = startPos;
        transform.DOLocalMove(new Vector2(0, -120), 1);
    }
}
