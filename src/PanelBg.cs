/*
 * Drives day-dependent background effects from Open and NextDay events. On Open it starts a
 * particle effect for days 30–40, or for days 51–67 together with a darkening mask, and spawns one
 * random ad car after day 2. On NextDay it stops the current particle, hides the mask and re-arms
 * the car spawn. CreateAdCar unsubscribes itself, so the car spawns at most once per Open/NextDay
 * cycle.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;
using UnityEngine.UI;

public class PanelBg : MonoBehaviour
{
    [SerializeField] private ParticleSystem[] particle;
    [SerializeField] private GameObject[] adCarPrefabs;
    /// <summary>
    /// Last particle system started; StopParticle stops it and compares it against particle[1] to
    /// decide whether to hide the mask.
    /// </summary>
    private ParticleSystem curParticle;

    void Awake()
    {
        EventCenter.AddListener(EventType.Open, ShowParticle);
        EventCenter.AddListener(EventType.Open, CreateAdCar);
        EventCenter.AddListener(EventType.NextDay, StopParticle);
        EventCenter.AddListener(EventType.NextDay, OnDayEnd);
    }

    void ShowParticle()
    {
        // Both ranges are inclusive; the isPlaying checks stop an Open event from restarting an
        // effect that is already running.
        if (GameManager.Instance.dataManager.gameDay >= 30 && GameManager.Instance.dataManager.gameDay <= 40 && !particle[0].isPlaying)
        {
            particle[0].Play();
            curParticle = particle[0];
        }
        else if (GameManager.Instance.dataManager.gameDay >= 51 && GameManager.Instance.dataManager.gameDay <= 67 && !particle[1].isPlaying)
        {
            particle[1].Play();
            curParticle = particle[1];
            transform.Find("Mask").gameObject.SetActive(true);
            // Fades the mask to alpha 70/255 over half a second.
            transform.Find("Mask").GetComponent<Image>().DOFade(70f / 255f, 1f / 2f);
        }
    }

    void StopParticle()
    {
        if (curParticle != null)
        {
            curParticle.Stop();
            if (curParticle == particle[1])
            {
                transform.Find("Mask").gameObject.SetActive(false);
                // Resets alpha to zero so the next fade starts from transparent.
                transform.Find("Mask").GetComponent<Image>().color = new Color(0, 0, 0, 0);
            }
        }
    }

    void CreateAdCar()
    {
        EventCenter.RemoveListener(EventType.Open, CreateAdCar);
        // The integer overload of Random.Range excludes its upper bound, so any index from 0 to
        // Length-1 can be picked.
        if (GameManager.Instance.dataManager.gameDay > 2)
            Instantiate(adCarPrefabs[Random.Range(0, adCarPrefabs.Length)], transform.Find("Bg/ImageBg"));
    }

    void OnDayEnd()
    {
        // Re-adds the one-shot listener that CreateAdCar removed.
        EventCenter.AddListener(EventType.Open, CreateAdCar);
    }
}
