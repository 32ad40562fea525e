using System.Collections.Generic;
using UnityEngine;

public class SetPath : MonoBehaviour {

    public static Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

    public string path;

    private void Start()
    {
        path = LoadUri.getUriName(this.transform);
        // Only the first object found at a path is kept while it exists; later objects at the
        // same path are ignored.
        if (!objects.ContainsKey(path) || objects[path] == null)
        {
            objects[path] = this.gameObject;
        }
    }
}
