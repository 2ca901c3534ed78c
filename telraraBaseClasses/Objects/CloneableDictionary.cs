/*
 * Dictionary that can produce a shallow copy of itself.
 */
using System;
using System.Collections.Generic;

namespace telrara.Objects
{
    /// <summary>  
    /// Словарь, который предоставляет метод Clone()  
    /// </summary>  
    public class CloneableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ICloneable
    {
        public object Clone()
        {
            // Pairs go into a new dictionary with the default comparer; values are shared, not
            // cloned.
            CloneableDictionary<TKey, TValue> newDict = new CloneableDictionary<TKey, TValue>();
            foreach ( var kvp in this )
                newDict.Add(kvp.Key, kvp.Value);
            return newDict;
        }
    }
}
