/*
 * Loads the SDK UI prefabs from Resources: the confirm dialog from "Prefabs/Dialog" and the main
 * desktop from "Prefabs/MainDeskTop".
 */
using UnityEngine;

namespace FenvaDex.Union
{
    public static class PrefabLoader
    {
        public static GameObject LoadDialogPrefab()
        {
            return Resources.Load<GameObject>("Prefabs/Dialog");
        }

        public static GameObject LoadMainDeskTopPrefab()
        {
            return Resources.Load<GameObject>("Prefabs/MainDeskTop");
        }
    }
}
