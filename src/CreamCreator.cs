/*
 * Spawns a copy of creamPrefab at this object's position, under its parent, every 0.1 s, starting
 * immediately.
 */
using UnityEngine;

public class CreamCreator : MonoBehaviour
{
    public GameObject creamPrefab;


    // Use this for initialization
    void Start()
    {
        InvokeRepeating("Create", 0, 0.10f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void Create()
    {
        GameObject cream = GameObject.Instantiate(creamPrefab, transform.position, Quaternion.identity, transform.parent);
    }
}
