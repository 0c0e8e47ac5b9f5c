// Stand-in for NData (namespace EZData: contexts, properties and collections that NGUI views bind)
// and for the parts of NGUI the game calls: the root context, buttons, scroll views and Localization.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EZData
{
    public class Context
    {
    }

    public class Property<T>
    {
        T value;
        public T GetValue() { return value; }
        public void SetValue(T value) { this.value = value; }
    }

    /// <summary>A value kept in PlayerPrefs under its key.</summary>
    public class PersistentProperty<T>
    {
        readonly string key;
        T value;

        public PersistentProperty(string key, T defaultValue = default(T))
        {
            this.key = key;
            value = PlayerPrefs.HasKey(key) ? (T)System.Convert.ChangeType(PlayerPrefs.GetString(key), typeof(T)) : defaultValue;
        }

        public T GetValue() { return value; }
        public void SetValue(T value)
        {
            this.value = value;
            PlayerPrefs.SetString(key, System.Convert.ToString(value));
        }
    }

    public class Collection<T> : IEnumerable<T>
    {
        readonly List<T> items = new List<T>();
        public Collection(bool isList) { }
        public int Count { get { return items.Count; } }
        public void Add(T item) { items.Add(item); }
        public bool Remove(T item) { return items.Remove(item); }
        public void Clear() { items.Clear(); }
        public T GetItem(int index) { return items[index]; }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
}

public class NguiRootContext : MonoBehaviour
{
    public EZData.Context context;
    public void SetContext(EZData.Context context) { this.context = context; }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }
    public State state;
}

public class UIButton : UIButtonColor
{
}

public class UIScrollView : MonoBehaviour
{
    public Vector2 position;
    /// <summary>
    /// Only this field is zeroed, unlike NGUI's ResetPosition, which moves the panel's content back
    /// to its start.
    /// </summary>
    public void ResetPosition() { position = Vector2.zero; }
}

/// <summary>Reads the TextAsset "Localization": a header, then one KEY,text row a key.</summary>
public static class Localization
{
    static string _language;
    static readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    public static string language
    {
        get { return _language; }
        set
        {
            _language = value;
            texts.Clear();
            var asset = Resources.Load<TextAsset>("Localization");
            if (asset == null) return;
            foreach (string line in asset.text.Split('\n'))
            {
                int comma = line.IndexOf(',');
                // The text is everything after the first comma, header row included, whatever
                // language was set, unlike NGUI's Localization, which takes the column of the
                // chosen language.
                if (comma > 0) texts[line.Substring(0, comma)] = line.Substring(comma + 1).TrimEnd('\r');
            }
        }
    }

    public static string Get(string key)
    {
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }

    public static string Format(string key, params object[] args) { return string.Format(Get(key), args); }
}
