// The host program: plays Unity's part for the game. It boots the game at scene 0, plays 60 frames per
// second of game time and takes the player's input, one command a line, from SCRIPT or standard input:
//   wait S                      play S seconds of game time
//   key K / hold K S            press a key (KeyCode name) for one frame / hold it S seconds
//   click Type.Method [args]    call that public method on the scene's active object of that type
//   click Path/To/Object [X Y]  tap that object (pointer down, up and click, as a finger on a button),
//                               X Y from its centre
//   hold Path/To/Object S [X Y] a finger on that object for S seconds (a joystick pushed, a button held)
//   screen                      the active scene's name, then every active Text with its object path
//                               and every active button's path
//   print Type.member[.member]  a value, static or on the scene's object of that type
//   quit
// Lines starting with # are comments. Usage: dotnet run --project host -- [--data DIR] [--offline] [SCRIPT]
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

internal static class Program
{
    private static readonly Assembly Game = typeof(EngineLoop).Assembly;

    private static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string data = "save";
        bool offline = false;
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--offline") offline = true;
            else if (script == null) script = args[i];
            else
            {
                Console.Error.WriteLine("usage: host [--data DIR] [--offline] [SCRIPT]");
                return 2;
            }
        }

        TextReader input = script != null ? new StreamReader(script) : Console.In;
        if (offline) Application.internetReachability = NetworkReachability.NotReachable;
        EngineLoop.Boot(Path.GetFullPath(data), Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets"));

        string line;
        while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            try
            {
                if (!Run(line)) break;
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine("error: " + line + ": " + e.Message);
            }
        }
        // the player leaves the game: it loses focus and pauses, then ends
        EngineLoop.SendApplicationFocus(false);
        EngineLoop.SendApplicationPause(true);
        EngineLoop.SendApplicationQuit();
        return 0;
    }

    // false at quit
    private static bool Run(string line)
    {
        List<string> words = Split(line);
        string command = words[0];
        switch (command)
        {
            case "wait":
                EngineLoop.RunFor(Number(words, 1));
                return true;
            case "key":
                Need(words, 2);
                SetKey(words[1], true);
                EngineLoop.Frame();
                SetKey(words[1], false);
                return true;
            case "hold":
                Need(words, 3);
                if (words[1].Contains("/"))
                {
                    Tap(words[1], Offset(words, 3), Number(words, 2));
                    return true;
                }
                SetKey(words[1], true);
                EngineLoop.RunFor(Number(words, 2));
                SetKey(words[1], false);
                return true;
            case "click":
                Need(words, 2);
                if (words[1].Contains("/")) Tap(words[1], Offset(words, 2), 0f);
                else Click(words[1], words.Skip(2).ToList());
                return true;
            case "screen":
                Screen();
                return true;
            case "print":
                Need(words, 2);
                Console.WriteLine(Format(Print(words[1])));
                return true;
            case "quit":
                return false;
            default:
                throw new ArgumentException("unknown command '" + command + "'");
        }
    }

    private static void Need(List<string> words, int count)
    {
        if (words.Count < count) throw new ArgumentException("missing argument");
    }

    private static float Number(List<string> words, int index)
    {
        Need(words, index + 1);
        return float.Parse(words[index], CultureInfo.InvariantCulture);
    }

    // words separated by blanks; "double quoted" words may hold blanks
    private static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = null;
        bool quoted = false;
        foreach (char ch in line)
        {
            if (ch == '"')
            {
                quoted = !quoted;
                if (word == null) word = new StringBuilder();
            }
            else if (char.IsWhiteSpace(ch) && !quoted)
            {
                if (word != null) words.Add(word.ToString());
                word = null;
            }
            else
            {
                if (word == null) word = new StringBuilder();
                word.Append(ch);
            }
        }
        if (word != null) words.Add(word.ToString());
        return words;
    }

    #region Input

    private static void SetKey(string keyName, bool held)
    {
        Type keyCode = Game.GetType("UnityEngine.KeyCode");
        Type inputType = Game.GetType("UnityEngine.Input");
        MethodInfo setKey = inputType?.GetMethod("SetKey", BindingFlags.Public | BindingFlags.Static, null, new[] { keyCode, typeof(bool) }, null);
        if (keyCode == null || setKey == null) throw new InvalidOperationException("the input stand-in has no Input.SetKey(KeyCode, bool)");
        object key = Enum.Parse(keyCode, keyName, true);
        setKey.Invoke(null, new[] { key, held });
    }

    #endregion

    #region Types and objects

    // a type of the game by full or simple name; with several of that simple name, the one with an active object
    private static List<Type> TypesNamed(string name)
    {
        Type[] all;
        try
        {
            all = Game.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            all = e.Types.Where(t => t != null).ToArray();
        }
        List<Type> exact = all.Where(t => t.FullName == name).ToList();
        if (exact.Count > 0) return exact;
        return all.Where(t => t.Name == name && !t.IsGenericTypeDefinition).ToList();
    }

    private static Object ActiveObject(Type type)
    {
        if (!typeof(Object).IsAssignableFrom(type)) return null;
        return Object.FindObjectOfType(type);
    }

    // splits "A.B.C.member" into the longest type name that exists and the rest
    private static void ResolveTarget(string path, out Type type, out object target, out string[] rest)
    {
        string[] parts = path.Split('.');
        for (int n = parts.Length - 1; n >= 1; n--)
        {
            string typeName = string.Join(".", parts.Take(n));
            List<Type> types = TypesNamed(typeName);
            if (types.Count == 0) continue;
            string first = parts[n];
            rest = parts.Skip(n).ToArray();
            // static member first, else the scene's object of that type
            foreach (Type t in types)
            {
                if (HasStatic(t, first))
                {
                    type = t;
                    target = null;
                    return;
                }
            }
            foreach (Type t in types)
            {
                Object o = ActiveObject(t);
                if (o != null)
                {
                    type = t;
                    target = o;
                    return;
                }
            }
            throw new InvalidOperationException("no active object of type " + typeName);
        }
        throw new ArgumentException("no type in '" + path + "'");
    }

    private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

    private static bool HasStatic(Type t, string member)
    {
        return t.GetMember(member, Any | BindingFlags.Static).Length > 0;
    }

    #endregion

    #region click

    private static void Click(string path, List<string> args)
    {
        int dot = path.LastIndexOf('.');
        if (dot <= 0) throw new ArgumentException("expected Type.Method");
        string methodName = path.Substring(dot + 1);
        List<Type> types = TypesNamed(path.Substring(0, dot));
        if (types.Count == 0) throw new ArgumentException("no type " + path.Substring(0, dot));
        foreach (Type type in types)
        {
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(m => m.Name == methodName))
            {
                object[] values;
                if (!Convert(m.GetParameters(), args, out values)) continue;
                object target = null;
                if (!m.IsStatic)
                {
                    target = ActiveObject(type);
                    if (target == null) continue;
                }
                object result = m.Invoke(target, values);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                return;
            }
        }
        throw new InvalidOperationException("no active object with a public method " + path + " taking " + args.Count + " argument(s)");
    }

    // a finger on the object: its pointer handlers get down, up and click
    // a finger at offset X Y from the object's centre, held for S seconds of game time (a tap: 0)
    private static void Tap(string path, Vector2 offset, float seconds)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) throw new InvalidOperationException("no active object " + path);
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = (Vector2)go.transform.position + offset;
        data.pressPosition = data.position;
        Component[] handlers = go.GetComponents<Component>().Where(c => c is IEventSystemHandler).ToArray();
        if (handlers.Length == 0) throw new InvalidOperationException(path + " takes no taps");
        foreach (Component c in handlers) (c as IPointerDownHandler)?.OnPointerDown(data);
        if (seconds > 0f) EngineLoop.RunFor(seconds);
        foreach (Component c in handlers) (c as IPointerUpHandler)?.OnPointerUp(data);
        foreach (Component c in handlers) (c as IPointerClickHandler)?.OnPointerClick(data);
    }

    // optional X Y after the object's path
    private static Vector2 Offset(List<string> words, int index)
    {
        return words.Count > index + 1 ? new Vector2(Number(words, index), Number(words, index + 1)) : Vector2.zero;
    }

    private static bool Convert(ParameterInfo[] ps, List<string> args, out object[] values)
    {
        values = null;
        if (args.Count > ps.Length) return false;
        object[] result = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            if (i >= args.Count)
            {
                if (!ps[i].IsOptional) return false;
                result[i] = ps[i].DefaultValue;
                continue;
            }
            object v;
            if (!ConvertOne(args[i], ps[i].ParameterType, out v)) return false;
            result[i] = v;
        }
        values = result;
        return true;
    }

    private static bool ConvertOne(string word, Type type, out object value)
    {
        value = null;
        Type t = Nullable.GetUnderlyingType(type) ?? type;
        try
        {
            if (t == typeof(string) || t == typeof(object))
            {
                value = word;
            }
            else if (t == typeof(bool))
            {
                if (word != "true" && word != "false") return false;
                value = word == "true";
            }
            else if (t.IsEnum)
            {
                if (!Enum.IsDefined(t, word) && !word.All(char.IsDigit))
                {
                    string match = Enum.GetNames(t).FirstOrDefault(n => string.Equals(n, word, StringComparison.OrdinalIgnoreCase));
                    if (match == null) return false;
                    word = match;
                }
                value = Enum.Parse(t, word);
            }
            else if (t.IsPrimitive || t == typeof(decimal))
            {
                value = System.Convert.ChangeType(double.Parse(word, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
                if (t != typeof(float) && t != typeof(double) && t != typeof(decimal) && word.Contains(".")) return false;
            }
            else
            {
                return false;
            }
            return true;
        }
        catch (FormatException)
        {
            return false;
        }
        catch (OverflowException)
        {
            return false;
        }
    }

    #endregion

    #region screen and print

    private static void Screen()
    {
        Console.WriteLine(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Type text = Game.GetType("UnityEngine.UI.Text");
        if (text == null) return;
        PropertyInfo textProperty = text.GetProperty("text");
        foreach (Object o in Object.FindObjectsOfType(text))
        {
            Behaviour b = o as Behaviour;
            if (b == null || !b.isActiveAndEnabled) continue;
            Console.WriteLine(PathOf(b.transform) + ": " + textProperty?.GetValue(o));
        }
        foreach (Button b in Object.FindObjectsOfType<Button>())
        {
            if (b.isActiveAndEnabled) Console.WriteLine(PathOf(b.transform) + (b.interactable ? " [button]" : " [button, off]"));
        }
    }

    private static string PathOf(Transform t)
    {
        List<string> names = new List<string>();
        for (; t != null; t = t.parent) names.Insert(0, t.gameObject.name);
        return string.Join("/", names);
    }

    private static object Print(string path)
    {
        Type type;
        object target;
        string[] members;
        ResolveTarget(path, out type, out target, out members);
        object value = target;
        Type current = type;
        bool isStatic = target == null;
        foreach (string name in members)
        {
            if (!isStatic && value == null) throw new NullReferenceException("null before ." + name);
            value = Member(current, isStatic ? null : value, name, isStatic);
            isStatic = false;
            current = value?.GetType();
        }
        return value;
    }

    private static object Member(Type type, object target, string name, bool isStatic)
    {
        BindingFlags flags = Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, flags | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
            PropertyInfo p = t.GetProperties(flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
            if (p != null) return p.GetValue(target);
            MethodInfo m = t.GetMethods(flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.ContainsGenericParameters);
            if (m != null) return m.Invoke(target, null);
        }
        throw new MissingMemberException(type.Name + " has no member " + name);
    }

    private static string Format(object value)
    {
        if (value == null) return "null";
        if (value is Object o && o == null) return "null";
        if (value is string s) return s;
        if (value is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
        if (value is IDictionary dict)
        {
            List<string> entries = new List<string>();
            foreach (DictionaryEntry e in dict) entries.Add(Format(e.Key) + ": " + Format(e.Value));
            return "{" + string.Join(", ", entries) + "}";
        }
        if (value is IEnumerable items && !(value is Transform))
        {
            List<string> list = new List<string>();
            foreach (object item in items) list.Add(Format(item));
            return "[" + string.Join(", ", list) + "]";
        }
        return value.ToString();
    }

    #endregion
}
