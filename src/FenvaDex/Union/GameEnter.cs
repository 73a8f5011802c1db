/*
 * On Awake, creates the main menu prefab, points its Canvas at the assigned camera, and keeps it
 * alive across scene loads.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    public class GameEnter : MonoBehaviour
    {
        [Header("摄像机")]
        [SerializeField]
        private Camera _camera;

        /// <summary>
        /// Creates the main desktop UI, gives its Canvas this camera and keeps it across scene loads.
        /// </summary>
        private void Awake()
        {
            //加载界面并让UI
            var ui = Instantiate(PrefabLoader.LoadMainDeskTopPrefab()).transform;
            ui.GetComponent<Canvas>().worldCamera = _camera;
            DontDestroyOnLoad(ui.gameObject);
        }
    }
}
