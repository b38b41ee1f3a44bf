using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's deserialization: sets serialized fields by name (private and base-class ones too), gives
/// unset strings, arrays and serializable objects the empty values the engine gives them, links scene
/// references the way a designer would in the inspector, and makes ScriptableObjects from src/Data JSON.
/// </summary>
public static class Serialized
{
    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Serialized fields of the game's own classes (the engine's base classes hold none).</summary>
    static IEnumerable<FieldInfo> Fields(Type t)
    {
        for (; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Declared))
            {
                if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    yield return f;
                }
            }
        }
    }

    static FieldInfo Field(Type t, string name)
    {
        for (Type s = t; s != null; s = s.BaseType)
        {
            FieldInfo f = s.GetField(name, Declared);
            if (f != null) return f;
        }
        throw new MissingFieldException(t.Name, name);
    }

    /// <summary>Sets name/value pairs; arrays are copied into the field's element type.</summary>
    public static T With<T>(this T target, params object[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2)
        {
            FieldInfo f = Field(target.GetType(), (string)pairs[i]);
            object v = pairs[i + 1];
            if (v is Array a && f.FieldType.IsArray && v.GetType() != f.FieldType)
            {
                Array typed = Array.CreateInstance(f.FieldType.GetElementType(), a.Length);
                Array.Copy(a, typed, a.Length);
                v = typed;
            }
            f.SetValue(target, v);
        }
        return target;
    }

    /// <summary>Strings become "", arrays and lists empty, serializable classes new objects, as on load.</summary>
    public static void Normalize(object o)
    {
        foreach (FieldInfo f in Fields(o.GetType()))
        {
            Type t = f.FieldType;
            object v = f.GetValue(o);
            if (v != null || t.IsValueType || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) continue;
            if (t == typeof(string)) v = "";
            else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
            else if (typeof(IList).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute))) v = Activator.CreateInstance(t);
            else continue;
            f.SetValue(o, v);
            if (!(v is string) && !(v is IList)) Normalize(v);
        }
    }

    /// <summary>Fills each unset component reference with the one scene component of that type, if unique.</summary>
    public static void Link(List<Component> scene)
    {
        foreach (Component c in scene)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (!typeof(Component).IsAssignableFrom(f.FieldType) || (Object)f.GetValue(c) != null) continue;
                Component[] found = scene.Where(f.FieldType.IsInstanceOfType).ToArray();
                if (found.Length == 1) f.SetValue(c, found[0]);
            }
        }
    }

    /// <summary>Creates one ScriptableObject per JSON object of Data/file ("Type" names the class).</summary>
    public static T[] Load<T>(string file) where T : ScriptableObject
    {
        var list = new List<T>();
        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
        foreach (JsonElement e in doc.RootElement.EnumerateArray())
        {
            Type t = e.TryGetProperty("Type", out JsonElement tn) ? typeof(T).Assembly.GetType(tn.GetString(), true) : typeof(T);
            var so = (T)ScriptableObject.CreateInstance(t);
            Normalize(so);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "Type") continue;
                if (p.Name == "name") { so.name = p.Value.GetString(); continue; }
                FieldInfo f = Field(t, p.Name);
                f.SetValue(so, FromJson(p.Value, f.FieldType));
            }
            if (string.IsNullOrEmpty(so.name)) so.name = (Fields(t).FirstOrDefault(f => f.Name is "Description" or "MissionName")?.GetValue(so) as string) ?? t.Name;
            list.Add(so);
        }
        return list.ToArray();
    }

    static object FromJson(JsonElement v, Type t)
    {
        if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
        if (t.IsArray)
        {
            JsonElement[] items = v.EnumerateArray().ToArray();
            Array a = Array.CreateInstance(t.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++) a.SetValue(FromJson(items[i], t.GetElementType()), i);
            return a;
        }
        if (t == typeof(Vector3)) return new Vector3(v.GetProperty("x").GetSingle(), v.GetProperty("y").GetSingle(), v.GetProperty("z").GetSingle());
        if (t == typeof(LayerMask)) return (LayerMask)(v.ValueKind == JsonValueKind.Number ? v.GetInt32() : v.GetProperty("value").GetInt32());
        return JsonSerializer.Deserialize(v.GetRawText(), t);
    }
}
