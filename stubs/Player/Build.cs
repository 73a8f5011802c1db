// Part of the Player (the stand-in for the Unity player): helpers that build scene objects and
// prefabs the way the Unity editor would have laid them out, with only what the code reads.
using System;
using UnityEngine;

public static class Build
{
    /// <summary>The object at a '/' path below parent (a root when parent is null); missing parts are made.</summary>
    public static GameObject Go(GameObject parent, string path)
    {
        var current = parent;
        foreach (var part in path.Split('/'))
        {
            var found = current == null ? null : current.transform.Find(part);
            if (found != null)
            {
                current = found.gameObject;
                continue;
            }
            var go = new GameObject(part);
            if (current != null) go.transform.SetParent(current.transform, false);
            current = go;
        }
        return current;
    }

    /// <summary>Adds a component to the object at path (made if missing).</summary>
    public static T Add<T>(GameObject parent, string path) where T : Component => Go(parent, path).AddComponent<T>();

    /// <summary>Same as Go, then the object is left inactive.</summary>
    public static GameObject Hidden(GameObject parent, string path)
    {
        var go = Go(parent, path);
        go.SetActive(false);
        return go;
    }

    /// <summary>A new prefab asset at a Resources path such as "Prefabs/UIPrefabs/PanelSave", filled by fill.</summary>
    public static GameObject Prefab(string resourcePath, Action<GameObject> fill = null)
    {
        var root = Engine.RegisterPrefab(resourcePath, new GameObject(resourcePath.Substring(resourcePath.LastIndexOf('/') + 1)));
        fill?.Invoke(root);
        return root;
    }
}
