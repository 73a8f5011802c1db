/*
 * The liquid surface in the juicer (on its child LiquidWave, beside a RawImage). The juicer sets the
 * wave speed, its height parameter and the fill height; a started wave advances its phase each frame.
 */
using UnityEngine;

public class LiquidWave : MonoBehaviour
{
    public float speed;
    public float waveHeightParame;
    public float heightPercent;

    private bool isWaving;
    private float phase;

    public void StartWave()
    {
        isWaving = true;
    }

    public void StopWave()
    {
        isWaving = false;
    }

    /// <summary>
    /// Moves the wave one frame on.
    /// </summary>
    public void Wave()
    {
        phase += speed * Time.deltaTime;
    }

    private void Update()
    {
        if (isWaving)
        {
            Wave();
        }
    }
}
