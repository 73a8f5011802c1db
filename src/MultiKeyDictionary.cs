/*
 * A two-level dictionary. Indexing by the first key returns the inner dictionary and creates an
 * empty one on a miss, so m[a][b] = c works without setup.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!this.ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());

            Dictionary<T2, T3> values;
            TryGetValue(key, out values);
            return values;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> values;
        TryGetValue(key1, out values);

        if (values == null)
            return false;

        return values.ContainsKey(key2);
    }
}
