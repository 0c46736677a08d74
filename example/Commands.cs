// The player's commands: wait, tap, touch, get, set, answer, prefs, scene and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Turns one text line into a call on the running scene. The first word picks the command and the
/// rest are its arguments. Targets are found by reflection over loaded types and active components.
/// Any failure surfaces as an exception for the caller to report.
/// </summary>
public static class Commands
{
    public static void Run(string line)
    {
        // Splits on whitespace, but a double-quoted run becomes one word without its quotes. So
        // set Text.text "two words" passes "two words" as a single argument, and "" yields an
        // empty word.
        List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
        // A blank or whitespace-only line does nothing.
        if (words.Count == 0) return;
        // Commands index rest directly, so a missing argument throws IndexOutOfRangeException,
        // which Program's read loop prints as an error.
        string[] rest = words.Skip(1).ToArray();
        switch (words[0])
        {
            // The number is parsed with the invariant culture, so "0.5" needs a dot whatever the
            // machine's locale.
            case "wait": Player.Play(Single(rest[0])); break;
            // The first argument is "Type[#n].Method"; every following word is an argument to that
            // method.
            case "tap": Tap(rest[0], rest.Skip(1).ToArray()); break;
            case "touch": Touch(rest); break;
            case "get": Player.Print(Format(Get(rest[0]))); break;
            case "set": Set(rest[0], rest[1]); break;
            // "answer Camera Granted" stores the Permission value, parsed case-insensitively,
            // under the name Camera. The dictionary is locked while written, and App.Start clears
            // it on each start.
            case "answer": lock (AndroidRuntimePermissions.deviceAnswers) AndroidRuntimePermissions.deviceAnswers[rest[0]] = (AndroidRuntimePermissions.Permission)Value(typeof(AndroidRuntimePermissions.Permission), rest[1]); break;
            // Prints "(none)" for a missing key, otherwise the string reading. An empty string
            // reading falls back to the int reading.
            case "prefs": Player.Print(!PlayerPrefs.HasKey(rest[0]) ? "(none)" : PlayerPrefs.GetString(rest[0]) != string.Empty ? PlayerPrefs.GetString(rest[0]) : PlayerPrefs.GetInt(rest[0]).ToString()); break;
            case "scene": SceneManager.LoadScene(rest[0]); break;
            // Setting quit ends Program's read loop before it reads another line.
            case "quit": Player.quit = true; break;
            default: throw new ArgumentException("unknown command: " + words[0]);
        }
    }

    /// <summary>
    /// Invariant culture, so the decimal separator is always a dot.
    /// </summary>
    static float Single(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>"Type" or "Type#n": the n-th (from 1) component of that type on an active object, in hierarchy order.</summary>
    public static Component Find(string spec)
    {
        // "Button#2" splits into the type name Button and n = 2; without '#', n is 1.
        string[] parts = spec.Split('#');
        Type type = FindType(parts[0]);
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        // Keeps components of the type or a subtype and takes the n-th. A zero or negative n skips
        // nothing and yields the first.
        Component found = UnityEngine.Object.FindObjectsOfType<Component>().Where(type.IsInstanceOfType).Skip(n - 1).FirstOrDefault();
        if (found == null) throw new ArgumentException("no active " + spec);
        return found;
    }

    static Type FindType(string name)
    {
        // Every type in every loaded assembly is scanned, matching the short or the full name, and
        // the first match wins. Two types sharing a short name need the full name to be told
        // apart. Open generic definitions are skipped.
        Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => (t.Name == name || t.FullName == name) && !t.IsGenericTypeDefinition);
        if (type == null) throw new ArgumentException("no type " + name);
        return type;
    }

    static void Tap(string target, string[] args)
    {
        // The last dot separates the method, so in "A.B#2.Run" the component spec is "A.B#2".
        int dot = target.LastIndexOf('.');
        Component component = Find(target.Substring(0, dot));
        string method = target.Substring(dot + 1);
        // Candidates are public instance methods with the right name and argument count whose
        // parameters all convert. Fewer string parameters sort first because a string accepts any
        // text. With overloads Set(int) and Set(string), "tap X.Set 5" calls Set(int).
        var calls = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .Where(m => m.Name == method && m.GetParameters().Length == args.Length)
            .Select(m => new { m, values = Convert(m.GetParameters(), args) })
            .Where(c => c.values != null)
            .OrderBy(c => c.m.GetParameters().Count(p => p.ParameterType == typeof(string)));
        var call = calls.FirstOrDefault();
        if (call == null) throw new ArgumentException("no method " + target + " taking " + args.Length + " argument(s) like these");
        // An exception inside the method arrives wrapped in TargetInvocationException; Program
        // prints its InnerException message.
        object result = call.m.Invoke(component, call.values);
        // Void methods print nothing. A returned IEnumerator is neither printed nor stepped here.
        if (call.m.ReturnType != typeof(void) && !(result is IEnumerator)) Player.Print(Format(result));
    }

    static object[] Convert(ParameterInfo[] parameters, string[] args)
    {
        try
        {
            // One argument that fails to convert rejects the whole overload: null is returned and
            // Tap's filter drops it.
            return parameters.Select((p, i) => Value(p.ParameterType, args[i])).ToArray();
        }
        catch (Exception)
        {
            return null;
        }
    }

    static object Value(Type type, string text)
    {
        // Strings pass unchanged. Enums parse by name or number, ignoring case. Other types go
        // through ChangeType in the invariant culture, so "1.5" becomes a float and "true" a bool.
        return type == typeof(string) ? text
            : type.IsEnum ? Enum.Parse(type, text, true)
            : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void Touch(string[] args)
    {
        var touches = new List<UnityEngine.Touch>();
        // Each group of five words (phase, x, y, dx, dy) makes one touch, and leftover words short
        // of five are ignored. "touch Began 100 200 0 0 Moved 300 400 5 5" gives fingers 0 and 1.
        for (int i = 0; i + 4 < args.Length; i += 5)
        {
            touches.Add(new UnityEngine.Touch
            {
                fingerId = touches.Count,
                phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), args[i], true),
                position = new Vector2(Single(args[i + 1]), Single(args[i + 2])),
                deltaPosition = new Vector2(Single(args[i + 3]), Single(args[i + 4])),
            });
        }
        // The touches are queued, then one Player.Frame runs with them.
        Input.SetNextTouches(touches.ToArray());
        Player.Frame();
    }

    /// <summary>"Type[#n].member[.member…]"; a static member needs no object.</summary>
    public static object Get(string path)
    {
        object owner;
        return Read(Member(path, out owner), owner);
    }

    static object Read(MemberInfo member, object owner)
    {
        // Member only returns fields or properties, so anything that is not a field is read as a
        // property.
        return member is FieldInfo f ? f.GetValue(owner) : ((PropertyInfo)member).GetValue(owner);
    }

    /// <summary>Sets the member that get reads at the same path.</summary>
    static void Set(string path, string text)
    {
        object owner;
        MemberInfo member = Member(path, out owner);
        // The text converts with the same Value rules as tap arguments.
        if (member is FieldInfo f) f.SetValue(owner, Value(f.FieldType, text));
        else if (member is PropertyInfo p) p.SetValue(owner, Value(p.PropertyType, text));
    }

    /// <summary>The last member of the path and the object that holds it (null for a static one).</summary>
    static MemberInfo Member(string path, out object owner)
    {
        // "App.server.url" gives parts App, server and url. server is a static field, so owner
        // starts null and no component is searched. Reading server then makes the ContentServer
        // the owner, and url is looked up on its runtime type.
        string[] parts = path.Split('.');
        // Includes non-public members and static members inherited from base types.
        const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        Type type = FindType(parts[0].Split('#')[0]);
        FieldInfo staticField = type.GetField(parts[1], any);
        // Only a static field as the first member skips Find; otherwise an active component of the
        // type must exist.
        owner = staticField != null && staticField.IsStatic ? null : Find(parts[0]);
        MemberInfo member = null;
        foreach (string name in parts.Skip(1))
        {
            // Each name after the first is looked up on the value of the one before it.
            if (member != null) owner = Read(member, owner);
            Type t = owner != null ? owner.GetType() : type;
            member = (MemberInfo)t.GetField(name, any) ?? t.GetProperty(name, any);
            if (member == null) throw new ArgumentException("no member " + name + " on " + t.Name);
        }
        return member;
    }

    public static string Format(object value)
    {
        // Unity objects come first: a destroyed one is not C# null but tests false, so it prints
        // "null". Live objects print their name.
        if (value is UnityEngine.Object o) return o ? o.name : "null";
        if (value == null) return "null";
        // Checked before IEnumerable; otherwise a string would print as a list of its characters.
        if (value is string s) return s;
        // Elements format recursively, so a list of components prints as "[Main Camera, Canvas]".
        if (value is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        // Invariant culture, so a float prints as "1.5" on every machine.
        return System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
