using System.Collections.Generic;

/// <summary>
/// Dictionary from a key to the list of values added under it, in the order they were added.
/// </summary>
public class MultiDictionary<K, V>
{
    public Dictionary<K, List<V>> dic = new Dictionary<K, List<V>>();

    public void Add(K Key, V Value)
    {
        List<V> Values;
        if (!dic.TryGetValue(Key, out Values))
        {
            Values = new List<V>();
            dic.Add(Key, Values);
        }

        Values.Add(Value);
    }

    public void Clear()
    {
        dic.Clear();
    }
}
