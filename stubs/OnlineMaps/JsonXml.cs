// Stand-in for the OnlineMaps map library's JSON and XML classes (OnlineMapsJSON, OnlineMapsJSONItem,
// OnlineMapsJSONObject, OnlineMapsReflectionHelper, OnlineMapsXML): a small working replacement that hands parsing on
// to Newtonsoft.Json and System.Xml. OnlineMapsJSONArray is in src/; it is found by name, as this library cannot
// name src/ types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class OnlineMapsJSON
{
    static Type arrayType;

    public static OnlineMapsJSONItem Parse(string json) => Convert(JToken.Parse(json));

    static OnlineMapsJSONItem Convert(JToken token)
    {
        if (token is JArray a) return NewArray(a.Select(Convert));
        if (!(token is JObject o)) return new StandIn.MapJsonValue((JValue)token);
        var r = new OnlineMapsJSONObject();
        foreach (var p in o.Properties()) r.table[p.Name] = Convert(p.Value);
        return r;
    }

    /// <summary>A new OnlineMapsJSONArray (src/) holding the items.</summary>
    internal static OnlineMapsJSONItem NewArray(IEnumerable<OnlineMapsJSONItem> items)
    {
        arrayType ??= AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType("OnlineMapsJSONArray")).First(t => t != null);
        var array = (OnlineMapsJSONItem)Activator.CreateInstance(arrayType);
        var add = arrayType.GetMethod("Add");
        foreach (var item in items) add.Invoke(array, new object[] { item });
        return array;
    }

    /// <summary>Other keys a member is read from.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class Alias : Attribute
    {
        internal readonly string[] aliases;
        public Alias(params string[] aliases) { this.aliases = aliases; }
    }
}

public abstract class OnlineMapsJSONItem
{
    public virtual OnlineMapsJSONItem this[int index] => null;
    public abstract OnlineMapsJSONItem this[string key] { get; }
    public abstract object Deserialize(Type type);
    public abstract OnlineMapsJSONItem GetAll(string k);
    public virtual IEnumerator<OnlineMapsJSONItem> GetEnumerator() { yield break; }
    public abstract void ToJSON(StringBuilder b);
    public abstract object Value(Type type);
}

public class OnlineMapsJSONObject : OnlineMapsJSONItem
{
    internal readonly Dictionary<string, OnlineMapsJSONItem> table = new Dictionary<string, OnlineMapsJSONItem>();

    /// <summary>A key, a path "a/b/c", or "//key" for every match at any depth.</summary>
    public override OnlineMapsJSONItem this[string key]
    {
        get
        {
            if (string.IsNullOrEmpty(key)) return null;
            if (key.StartsWith("//")) return GetAll(key.Substring(2));
            int i = key.IndexOf('/');
            if (i >= 0) return this[key.Substring(0, i)]?[key.Substring(i + 1)];
            return table.TryGetValue(key, out var v) ? v : null;
        }
    }

    public override OnlineMapsJSONItem GetAll(string k)
    {
        var found = new List<OnlineMapsJSONItem>();
        if (this[k] is OnlineMapsJSONItem own) found.Add(own);
        foreach (var child in table.Values)
            if (child.GetAll(k) is OnlineMapsJSONItem all) // an array
                for (var e = all.GetEnumerator(); e.MoveNext();) found.Add(e.Current);
        return found.Count > 0 ? OnlineMapsJSON.NewArray(found) : null;
    }

    public override object Deserialize(Type type) =>
        Deserialize(type, OnlineMapsReflectionHelper.GetMembers(type, BindingFlags.Instance | BindingFlags.Public));

    /// <summary>A new object of the type, with each field and settable property read from its name or aliases.</summary>
    public object Deserialize(Type type, IEnumerable<MemberInfo> members)
    {
        object o = Activator.CreateInstance(type);
        foreach (var m in members)
        {
            var names = new[] { m.Name }.Concat(m.GetCustomAttribute<OnlineMapsJSON.Alias>()?.aliases ?? new string[0]);
            var item = names.Select(n => table.TryGetValue(n, out var v) ? v : null).FirstOrDefault(v => v != null);
            if (item == null) continue;
            if (m is FieldInfo f) f.SetValue(o, item.Deserialize(f.FieldType));
            else if (m is PropertyInfo p && p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(o, item.Deserialize(p.PropertyType));
        }
        return o;
    }

    public override void ToJSON(StringBuilder b)
    {
        b.Append('{');
        foreach (var pair in table)
        {
            if (b[b.Length - 1] != '{') b.Append(',');
            b.Append(JsonConvert.ToString(pair.Key)).Append(':');
            pair.Value.ToJSON(b);
        }
        b.Append('}');
    }

    public override object Value(Type type) => Deserialize(type);
}

public static class OnlineMapsReflectionHelper
{
    public static IEnumerable<MemberInfo> GetMembers(Type type, BindingFlags flags) => type.GetMembers(flags);
    public static bool IsGenericType(Type type) => type.IsGenericType;
    public static Type[] GetGenericArguments(Type type) => type.GetGenericArguments();
    public static MethodInfo GetMethod(Type type, string name) => type.GetMethod(name);
    public static bool IsValueType(Type type) => type.IsValueType;
}

public class OnlineMapsXML
{
    readonly XmlElement element;

    OnlineMapsXML(XmlElement element) { this.element = element; }

    /// <summary>The document's root element, or null when the text is not XML.</summary>
    internal static OnlineMapsXML Load(string xml)
    {
        var document = new XmlDocument();
        try { document.LoadXml(xml ?? ""); } catch (XmlException) { return null; }
        return new OnlineMapsXML(document.DocumentElement);
    }

    internal OnlineMapsXML Find(string xpath) => element.SelectSingleNode(xpath) is XmlElement e ? new OnlineMapsXML(e) : null;

    /// <summary>One result for each element at the path under the response's root (none when it is not XML).</summary>
    internal static T[] Results<T>(string response, string xpath, Func<OnlineMapsXML, T> make) =>
        Load(response)?.element.SelectNodes(xpath).OfType<XmlElement>().Select(e => make(new OnlineMapsXML(e))).ToArray() ?? new T[0];

    /// <summary>The node's lng and lat children as (x longitude, y latitude); zero when the node is null.</summary>
    public static Vector2 GetVector2FromNode(OnlineMapsXML node)
    {
        if (node == null) return Vector2.zero;
        float Read(string name) => float.Parse(node.element[name]?.InnerText ?? "0", CultureInfo.InvariantCulture);
        return new Vector2(Read("lng"), Read("lat"));
    }
}

namespace StandIn
{
    /// <summary>A JSON string, number, boolean or null.</summary>
    internal sealed class MapJsonValue : OnlineMapsJSONItem
    {
        readonly JValue value;
        public MapJsonValue(JValue value) { this.value = value; }
        public override OnlineMapsJSONItem this[string key] => null;
        public override object Deserialize(Type type) => value.ToObject(type);
        public override OnlineMapsJSONItem GetAll(string k) => null;
        public override void ToJSON(StringBuilder b) => b.Append(value.ToString(Newtonsoft.Json.Formatting.None));
        public override object Value(Type type) => Deserialize(type);
    }
}
