/*
 * Holds a JSON array as a list of items plus a separate count, and answers lookups by index or by
 * slash-separated key paths. In these paths '*' fans out over all items and a leading '//'
 * searches every nesting level. Path lookups hand the rest of the key to the chosen child items,
 * so resolution walks down the tree one segment at a time. Deserialize builds a typed array or a
 * generic collection from the items by reflection, and ToJSON writes them back as compact text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;
using System.Text;

    /// <summary>
    /// JSON array
    /// </summary>
    public class OnlineMapsJSONArray : OnlineMapsJSONItem
    {
        private List<OnlineMapsJSONItem> array;
        /// <summary>
        /// Add and AddRange keep this equal to the list's length; the indexer, loops and
        /// serialization all use it as their bound.
        /// </summary>
        private int _count;

        /// <summary>
        ///Returns the number of items in the array
        /// </summary>
        public int count => _count;

        /// <summary>
        ///Gets the item at that index. If the index is out of range, it will return null.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>JSON item</returns>
        public override OnlineMapsJSONItem this[int index]
        {
            get
            {
                // Indices that are negative or too large give null rather than an exception.
                if (index < 0 || index >= _count) return null;
                return array[index];
            }
        }

        /// <summary>
        /// Gets an item from a JSON object based on the key. Key can contain '/' to determine path to the element.
        /// </summary>
        /// <param name="key">Key sheme</param>
        /// <returns>JSON item</returns>
        public override OnlineMapsJSONItem this[string key] => Get(key);

        /// <summary>
        /// Create new JSON array
        /// </summary>
        public OnlineMapsJSONArray()
        {
            array = new List<OnlineMapsJSONItem>();
        }

        /// <summary>
        /// Adds an item to the array
        /// </summary>
        /// <param name="item">JSON item</param>
        public void Add(OnlineMapsJSONItem item)
        {
            array.Add(item);
            _count++;
        }

        /// <summary>
        /// Adds all items of an array to the current array
        /// </summary>
        /// <param name="collection">JSON array</param>
        public void AddRange(OnlineMapsJSONArray collection)
        {
            // A null collection adds nothing; otherwise the other array's item objects are
            // appended by reference, not copied.
            if (collection == null) return;
            array.AddRange(collection.array);
            _count += collection._count;
        }

        public override object Deserialize(Type type)
        {
            // An empty array deserializes to null for every target type, not to an empty array or
            // list.
            if (_count == 0) return null;

            if (type.IsArray)
            {
                Type arrayType = type.GetElementType();
                Array arr = Array.CreateInstance(arrayType, _count);

                // Only the first item decides the branch. If it is a JSON object, every item is
                // cast to one, and the element type's public instance members are looked up once
                // and shared.
                if (array[0] is OnlineMapsJSONObject)
                {
                    IEnumerable<MemberInfo> memberInfos = OnlineMapsReflectionHelper.GetMembers(arrayType, BindingFlags.Instance | BindingFlags.Public);

                    for (int i = 0; i < _count; i++)
                    {
                        OnlineMapsJSONItem item = array[i];
                        object val = ((OnlineMapsJSONObject) item).Deserialize(arrayType, memberInfos);
                        arr.SetValue(val, i);
                    }
                }
                else
                {
                    for (int i = 0; i < _count; i++)
                    {
                        OnlineMapsJSONItem item = array[i];
                        // Other items, such as values or nested arrays, deserialize themselves to
                        // the element type.
                        object val = item.Deserialize(arrayType);
                        arr.SetValue(val, i);
                    }
                }

                return arr;
            }
            // For a generic type, the first type argument is the element type and an instance is
            // made with the parameterless constructor; the items then go to its Add method one by
            // one.
            if (OnlineMapsReflectionHelper.IsGenericType(type))
            {
                Type listType = OnlineMapsReflectionHelper.GetGenericArguments(type)[0];
                object o = Activator.CreateInstance(type);

                if (array[0] is OnlineMapsJSONObject)
                {
                    IEnumerable<MemberInfo> memberInfos = OnlineMapsReflectionHelper.GetMembers(listType, BindingFlags.Instance | BindingFlags.Public);

                    for (int i = 0; i < _count; i++)
                    {
                        OnlineMapsJSONItem item = array[i];
                        object val = ((OnlineMapsJSONObject) item).Deserialize(listType, memberInfos);
                        try
                        {
                            // Add is looked up again for each item; if it is missing or throws,
                            // that item is skipped silently and the rest still go in.
                            MethodInfo mi = OnlineMapsReflectionHelper.GetMethod(type, "Add");
                            if (mi != null) mi.Invoke(o, new[] {val});
                        }
                        catch
                        {

                        }
                    }
                }
                else
                {
                    for (int i = 0; i < _count; i++)
                    {
                        OnlineMapsJSONItem item = array[i];
                        object val = item.Deserialize(listType);
                        try
                        {
                            MethodInfo mi = OnlineMapsReflectionHelper.GetMethod(type, "Add");
                            if (mi != null) mi.Invoke(o, new[] {val});
                        }
                        catch
                        {

                        }
                    }
                }
                return o;
            }

            return null;
        }
        
        private OnlineMapsJSONItem Get(string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            // '//name' runs GetAll on the remainder and searches all depths; a bare '//' or a key
            // starting with four slashes gives null.
            if (key.StartsWith("//"))
            {
                string r = key.Substring(2);
                if (string.IsNullOrEmpty(r) || r.StartsWith("//")) return null;
                return GetAll(r);
            }
            return GetThis(key);
        }

        private OnlineMapsJSONItem GetThis(string key)
        {
            int index;
            if (key.Contains("/"))
            {
                int i1 = key.IndexOf("/");
                string begin = key.Substring(0, i1);
                string end = key.Substring(i1 + 1);
                if (begin == "*")
                {
                    OnlineMapsJSONArray r = new OnlineMapsJSONArray();
                    for (int j = 0; j < _count; j++)
                    {
                        OnlineMapsJSONItem item = array[j][end];
                        if (item != null) r.Add(item);
                    }
                    return r;
                }
                if (int.TryParse(begin, out index))
                {
                    // A numeric first segment that is out of range returns null before the rest of
                    // the key is looked at.
                    if (index < 0 || index >= _count) return null;
                    OnlineMapsJSONItem item = array[index];
                    return item[end];
                }
            }
            // Without a slash, '*' returns the array itself and a number goes through the
            // bounds-checked indexer.
            if (key == "*") return this;
            if (int.TryParse(key, out index)) return this[index];
            return null;
        }

        /// <summary>
        /// Returns a JSON element with a specified key scheme
        /// </summary>
        /// <param name="k">Key sheme</param>
        /// <returns>JSON array of items</returns>

        public override OnlineMapsJSONItem GetAll(string k)
        {
            // Takes the direct match for the key, then merges what each item's own GetAll returns,
            // so matches from all depths end up in one flat array; results that are not arrays are
            // dropped. Returns null, not an empty array, when nothing matched.
            OnlineMapsJSONItem t = GetThis(k);
            OnlineMapsJSONArray r = null;
            if (t != null)
            {
                r = new OnlineMapsJSONArray();
                r.Add(t);
            }
            for (int j = 0; j < _count; j++)
            {
                OnlineMapsJSONItem item = array[j];
                OnlineMapsJSONArray elems = item.GetAll(k) as OnlineMapsJSONArray;
                if (elems != null)
                {
                    if (r == null) r = new OnlineMapsJSONArray();
                    r.AddRange(elems);
                }
            }
            return r;
        }

        public override IEnumerator<OnlineMapsJSONItem> GetEnumerator()
        {
            // The list's struct enumerator is boxed to the interface, so enumeration walks the
            // list itself rather than _count.
            return array.GetEnumerator() as IEnumerator<OnlineMapsJSONItem>;
        }

        /// <summary>
        /// Deserializes object from string
        /// </summary>
        /// <param name="json">JSON string</param>
        /// <returns>Deserialized object</returns>
        public static OnlineMapsJSONArray ParseArray(string json)
        {
            // Gives null when the parsed root is not an array.
            return OnlineMapsJSON.Parse(json) as OnlineMapsJSONArray;
        }

        /// <summary>
        /// Serializes this item in JSON string
        /// </summary>
        /// <param name="b">StringBuilder instance</param>
        public override void ToJSON(StringBuilder b)
        {
            // Items are separated by commas with no whitespace, so an empty array writes '[]'.
            b.Append("[");
            for (int i = 0; i < _count; i++)
            {
                if (i != 0) b.Append(",");
                array[i].ToJSON(b);
            }
            b.Append("]");
        }

        /// <summary>
        /// [Not used]
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns></returns>
        public override object Value(Type type)
        {
            // Value types get a default instance, such as 0 for int; all other types get null.
            if (OnlineMapsReflectionHelper.IsValueType(type)) return Activator.CreateInstance(type);
            return null;
        }
    }
