/*
 * Drives the game from standard input with no player: Main registers the scenes, loads Title and
 * hands each trimmed line to Command until input ends or a line reads quit. Command either
 * advances time through UnityHost.Run, or prints the visible texts or one object's public fields.
 * Otherwise it finds an active object by name and calls a public method on it through reflection,
 * then runs one frame step. Command returns its output as a string, which Main writes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host example: does Unity's part of starting the game. It registers the scenes, loads Title,
/// then reads one command a line: `wait <seconds>`, `<object> <method> [argument]` (a button
/// press), `show`, `show <object>` or `quit`.
/// </summary>
public static class Program
{
    /// <summary>
    /// Both `wait` and every button press pass this step to UnityHost, so 1/30 s (about 0.0333) is
    /// the only frame length used.
    /// </summary>
    public const float FrameStep = 1f / 30f;

    public static void Main()
    {
        // Money shows as on a US phone.
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
        Scenes.Register();
        UnityHost.LoadScene("Title");
        string line;
        // Blank lines still reach Command and print nothing; end of input (null) stops the loop
        // just as quit does.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(Command(line.Trim()));
        }
    }

    /// <summary>
    /// Runs one command and gives back what it prints.
    /// </summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // A `wait` whose number fails to parse falls through to the object search, which then
        // looks for an object named wait.
        if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            UnityHost.Run(seconds, FrameStep);
            return "";
        }
        // The rest of the words are rejoined with single spaces, so runs of spaces inside a name
        // collapse to one.
        if (words[0] == "show") return words.Length == 1 ? ShowScreen() : Inspect(string.Join(" ", words.Skip(1)));
        // The object's name may hold spaces: the first split that names an object and its method wins.
        for (int k = 1; k < words.Length; k++)
        {
            // For the words a b c d it tries the name a, then a b, and so on; the first name found
            // decides which word is the method and which words form the argument.
            GameObject target = FindObject(string.Join(" ", words.Take(k)), true);
            if (target == null) continue;
            string argument = k + 1 < words.Length ? string.Join(" ", words.Skip(k + 1)) : null;
            return Press(target, words[k], argument);
        }
        return "No active object named in: " + line + "\n";
    }

    /// <summary>
    /// The components are tried in GetComponents order, then the GameObject itself, and each type's
    /// public instance methods are matched by name. A method needs no parameters when no argument
    /// is given, or exactly one parameter when there is one. The first match is invoked, so a later
    /// overload is never reached.
    /// </summary>
    static string Press(GameObject target, string method, string argument)
    {
        List<object> receivers = new List<object>(target.GetComponents<Component>()) { target };
        foreach (object receiver in receivers)
        {
            foreach (MethodInfo m in receiver.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == method))
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length != (argument == null ? 0 : 1)) continue;
                object[] values = new object[parameters.Length];
                try
                {
                    // A conversion failure returns at once rather than trying the next overload of
                    // the same name.
                    if (argument != null) values[0] = Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return "The argument '" + argument + "' doesn't fit " + method + "(" + parameters[0].ParameterType.Name + ")\n";
                }
                try
                {
                    m.Invoke(receiver, values);
                }
                catch (TargetInvocationException e)
                {
                    // An exception thrown by the method goes to standard error; the frame still
                    // runs and nothing is printed.
                    Console.Error.WriteLine(e.InnerException);
                }
                UnityHost.Frame(FrameStep);
                return "";
            }
        }
        return "No method " + method + (argument == null ? "()" : "(argument)") + " on " + target.name + "\n";
    }

    /// <summary>
    /// An object by name or path, the first in hierarchy order.
    /// </summary>
    public static GameObject FindObject(string name, bool activeOnly)
    {
        foreach (GameObject root in UnityHost.Roots)
        {
            GameObject found = Find(root.transform, name, "", activeOnly);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>
    /// Depth-first, parent before children. With activeOnly, an inactive object hides its whole
    /// subtree. A match is the own name, the full path or any trailing part of it: Top GUI/Carrots
    /// matches Canvas/Top GUI/Carrots.
    /// </summary>
    static GameObject Find(Transform t, string name, string parentPath, bool activeOnly)
    {
        if (activeOnly && !t.gameObject.activeSelf) return null;
        string path = parentPath + t.name;
        if (t.name == name || path == name || path.EndsWith("/" + name)) return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject found = Find(t.GetChild(i), name, path + "/", activeOnly);
            if (found != null) return found;
        }
        return null;
    }

    static string ShowScreen()
    {
        StringWriter o = new StringWriter();
        o.WriteLine("scene " + UnityHost.SceneName + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + ", camera " + (Camera.main != null ? Camera.main.transform.position.ToString() : "none"));
        foreach (GameObject root in UnityHost.Roots) Texts(root.transform, "", o);
        return o.ToString();
    }

    static void Texts(Transform t, string parentPath, StringWriter o)
    {
        // An inactive object stops the walk here, so no text below it is listed, whatever its own
        // state.
        if (!t.gameObject.activeSelf) return;
        string path = parentPath + t.name;
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled && text.color.a > 0) o.WriteLine(path + ": " + text.text);
        for (int i = 0; i < t.childCount; i++) Texts(t.GetChild(i), path + "/", o);
    }

    static string Inspect(string name)
    {
        // Finds inactive objects too, unlike button presses.
        GameObject g = FindObject(name, false);
        if (g == null) return "No object named " + name + "\n";
        StringWriter o = new StringWriter();
        o.WriteLine(name + ": " + (g.activeInHierarchy ? "active" : "inactive") + " at " + g.transform.position);
        foreach (Component c in g.GetComponents<Component>())
        {
            o.WriteLine("  " + c.GetType().Name);
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = f.GetValue(c);
                // Strings are enumerable but print as they are; other collections print as their
                // elements in brackets, e.g. [30, 25, 20, 15, 10].
                if (value is System.Collections.IEnumerable items && !(value is string)) value = "[" + string.Join(", ", items.Cast<object>()) + "]";
                o.WriteLine("    " + f.Name + " = " + value);
            }
        }
        return o.ToString();
    }
}
