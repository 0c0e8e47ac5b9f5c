// A console view of the NGUI windows (Ngui.inst) and the game view: one command a line, then a
// short stretch of frames. See README.md for the commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EZData;
using UnityEngine;

public static class ConsoleView
{
    /// <summary>
    /// Public members only, instance and static alike. Every lookup here uses these flags, so
    /// private members can't be read, set or called.
    /// </summary>
    const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
    /// <summary>The one instance of each item class that no window holds, made on first use.</summary>
    static readonly Dictionary<Type, object> items = new Dictionary<Type, object>();

    /// <summary>
    /// Blank lines do nothing. Any other line, even a failing one, is followed by half a second of
    /// frames. An invoked method's exception arrives wrapped in TargetInvocationException, so the
    /// inner message is the one printed.
    /// </summary>
    public static void Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0) return;
        try { Execute(line); }
        catch (Exception e) { Console.WriteLine("Error: " + (e is TargetInvocationException ? e.InnerException : e).Message); }
        Engine.Run(0.5f);
    }

    static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "panels": Panels(); return;
            // A tap holds the press for 2/30 s, about two frames; hold lasts 0.8 s.
            case "tap": Press(words, 2 / 30f); return;
            case "hold": Press(words, 0.8f); return;
            case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); return;
            // Everything after the player name is rejoined as the character, since character names
            // contain spaces. With no character given, Scenes.Characters[1] is used.
            case "@join": GameServer.Join(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : Scenes.Characters[1]); return;
            case "@leave": GameServer.Leave(words[1]); return;
            case "@rpc": GameServer.Rpc(words[1], words[2], words.Skip(3).ToArray<object>()); return;
            // Coordinates are rejoined with commas, so "@move bob 1 2 3" passes "1,2,3" to
            // GameServer.Parse.
            case "@move": GameServer.Move(words[1], (Vector3)GameServer.Parse(string.Join(",", words.Skip(2)), typeof(Vector3))); return;
        }
        int equals = line.IndexOf('=');
        // An assignment needs an '=' past the first character and no space before it. "Chat.Text =
        // hi there" sets Text, while "Chat.Send a=b" is a call, since its left side contains a
        // space.
        if (equals > 0 && !line.Substring(0, equals).Trim().Contains(' '))
        {
            string[] path = line.Substring(0, equals).Trim().Split('.');
            Set(Walk(path), path.Last(), line.Substring(equals + 1).Trim());
            return;
        }
        string[] names = words[0].Split('.');
        object target = Walk(names);
        string last = names.Last();
        // On a Type target, which is reached for statics, only static methods qualify, as there is
        // no instance to call.
        var methods = Type(target).GetMethods(Members).Where(m => m.Name == last && (m.IsStatic || !(target is Type))).ToArray();
        // With no method of that name, the last segment, with an optional [n] index, is read as a
        // member and printed in full.
        if (methods.Length == 0)
        {
            Console.WriteLine(Describe(Index(Get(target, Name(last)), last), true));
            return;
        }
        string[] args = words.Skip(1).ToArray();
        // Argument count is matched first. Failing that, a one-parameter method takes the whole
        // rest of the line. With neither, First throws, and Run prints the error.
        MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length)
            ?? methods.First(m => m.GetParameters().Length == 1);
        ParameterInfo[] parameters = method.GetParameters();
        // Example: "Chat.Send hello world" with only Send(string) has two words for one parameter,
        // so args becomes the single string "hello world".
        if (parameters.Length == 1 && args.Length > 1) args = new[] { rest };
        object result = method.Invoke(target is Type ? null : target, parameters.Select((p, i) => GameServer.Parse(args[i], p.ParameterType)).ToArray());
        if (method.ReturnType != typeof(void)) Console.WriteLine(Describe(result, true));
    }

    /// <summary>A press on the game view at a screen point, through NguiFonInput.</summary>
    static void Press(string[] words, float seconds)
    {
        Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
        var background = UnityEngine.Object.FindObjectOfType<NguiFonInput>();
        if (background == null) { Console.WriteLine("No game view"); return; }
        background.gameObject.SendMessage("OnPress", true);
        Engine.Run(seconds);
        background.gameObject.SendMessage("OnPress", false);
    }

    static void Panels()
    {
        // Prints each Ui window whose Visible property is true; windows without a Visible property
        // are skipped.
        foreach (PropertyInfo panel in typeof(Ui).GetProperties())
        {
            object value = panel.GetValue(Ngui.inst);
            PropertyInfo visible = value.GetType().GetProperty("Visible");
            if (visible != null && (bool)visible.GetValue(value))
                Console.WriteLine(panel.Name + (value is BanerPanel baner ? ": " + baner.Text : ""));
        }
    }

    /// <summary>Finds what all but the last name point at: a panel, a behaviour in the scene by its class, or a class's statics.</summary>
    static object Walk(string[] names)
    {
        // Example: "Shop.Items[2].Name" resolves Shop through Root, reads Items, takes element 2
        // and leaves Name to the caller. A one-segment path returns the root itself.
        object current = Index(Root(Name(names[0])), names[0]);
        for (int i = 1; i < names.Length - 1; i++) current = Index(Get(current, Name(names[i])), names[i]);
        return current;
    }

    static object Root(string name)
    {
        // A Ui window wins. Otherwise a class of that name is taken from the Ngui or Engine
        // assembly, preferring top-level classes and then those without a namespace.
        PropertyInfo panel = typeof(Ui).GetProperty(name);
        if (panel != null) return panel.GetValue(Ngui.inst);
        Type type = new[] { typeof(Ngui).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes())
            .Where(t => t.Name == name).OrderBy(t => t.IsNested).ThenBy(t => t.Namespace != null).FirstOrDefault();
        if (type == null) throw new ArgumentException("unknown name " + name);
        // A Context class that no window provides gets one shared instance, so later commands see
        // values assigned earlier.
        if (typeof(Context).IsAssignableFrom(type) && type.GetConstructor(new Type[0]) != null && !Held(type))
        {
            if (!items.ContainsKey(type)) items[type] = Activator.CreateInstance(type);
            return items[type];
        }
        // A Component class gives its first live instance in the scene, or the class itself when
        // none exists, so its statics stay reachable.
        return typeof(Component).IsAssignableFrom(type) ? (object)UnityEngine.Object.FindObjectOfType(type) ?? type : type;
    }

    /// <summary>Whether a window is of that class or holds items of it.</summary>
    static bool Held(Type type)
    {
        Type[] windows = typeof(Ui).GetProperties().Select(p => p.PropertyType).ToArray();
        // A type is also held when some window has a property generic over it, such as a
        // collection of it.
        return type == typeof(Ui) || windows.Contains(type) || windows.SelectMany(w => w.GetProperties())
            .Any(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericArguments()[0] == type);
    }

    static string Name(string segment) { int i = segment.IndexOf('['); return i < 0 ? segment : segment.Substring(0, i); }

    static object Index(object value, string segment)
    {
        int i = segment.IndexOf('[');
        if (i < 0) return value;
        // Element n counts from 0. A value that isn't enumerable or an index that is too large
        // throws, and Run prints the error.
        return ((IEnumerable)value).Cast<object>().ElementAt(int.Parse(segment.Substring(i + 1).TrimEnd(']')));
    }

    static Type Type(object target) { return target as Type ?? target.GetType(); }

    static object Get(object target, string name)
    {
        object instance = target is Type ? null : target;
        PropertyInfo property = Type(target).GetProperty(name, Members);
        if (property != null) return property.GetValue(instance);
        FieldInfo field = Type(target).GetField(name, Members);
        if (field == null) throw new ArgumentException("no member " + name);
        return field.GetValue(instance);
    }

    static void Set(object target, string name, string text)
    {
        object instance = target is Type ? null : target;
        PropertyInfo property = Type(target).GetProperty(name, Members);
        if (property != null) property.SetValue(instance, GameServer.Parse(text, property.PropertyType));
        else
        {
            FieldInfo field = Type(target).GetField(name, Members);
            if (field == null) throw new ArgumentException("no member " + name);
            field.SetValue(instance, GameServer.Parse(text, field.FieldType));
        }
    }

    public static string Describe(object value, bool deep)
    {
        // string is matched before IEnumerable, which it also is, so text isn't listed character
        // by character.
        switch (value)
        {
            case null: return "null";
            case string text: return text;
            case GameObject go: return go.name + " at " + go.transform.position;
            case Component c: return c.name + " at " + c.transform.position;
            case Context context:
                // Generic-typed properties are left out unless deep and their type name starts
                // with Collection. Nested values are always described shallowly, so an inner list
                // prints as its count.
                var props = value.GetType().GetProperties().Where(p => !p.PropertyType.IsGenericType || deep && p.PropertyType.Name.StartsWith("Collection"));
                return string.Join(deep ? "\n" : ", ", props.Select(p => p.Name + "=" + Describe(p.GetValue(value), false)));
            case IEnumerable items:
                var list = items.Cast<object>().Select((item, i) => "[" + i + "] " + Describe(item, false)).ToList();
                // Deep lists one "[i] item" line per element, or "(empty)"; shallow gives just a
                // count such as "3 items".
                return deep ? string.Join("\n", list.DefaultIfEmpty("(empty)")) : list.Count + " items";
            default: return value.ToString();
        }
    }
}
