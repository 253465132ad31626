// Replacement of Easy Save 2: Save, Load, LoadArray and Exists of the ints, floats, bools, strings and their
// arrays that the game saves, as plain text files in the data folder (Application.persistentDataPath).
// The file is the path's part before '?'; the part after it carries parameters (the save password) and is
// ignored: no encryption. So "cash" and "cash?password=x" are the same file.
// A file holds a first line naming the type (e.g. "int" or "int[]") and then one value a line: numbers in the
// invariant culture (floats written so they read back exactly), bools as true/false, strings with '\' and
// line breaks escaped, a null string as \N.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class ES2
{
    /// <summary>The file in the data folder that an ES2 path names (the part before '?').</summary>
    internal static string FilePath(string path)
    {
        if (string.IsNullOrEmpty(path)) throw new ArgumentException("ES2: empty path");
        int q = path.IndexOf('?');
        string name = q >= 0 ? path.Substring(0, q) : path;
        if (name.Length == 0) throw new ArgumentException("ES2: no file name in path '" + path + "'");
        return Path.Combine(Application.persistentDataPath, name);
    }

    public static bool Exists(string path) => File.Exists(FilePath(path));

    public static void Save<T>(T value, string path)
    {
        Type type = typeof(T);
        var text = new StringBuilder();
        if (type.IsArray)
        {
            Type element = type.GetElementType();
            text.Append(TypeName(element)).Append("[]\n");
            if (value != null)
                foreach (object item in (Array)(object)value)
                    text.Append(Write(element, item)).Append('\n');
        }
        else
        {
            text.Append(TypeName(type)).Append('\n');
            text.Append(Write(type, value)).Append('\n');
        }
        File.WriteAllText(FilePath(path), text.ToString(), new UTF8Encoding(false));
    }

    public static T Load<T>(string path)
    {
        Type type = typeof(T);
        if (type.IsArray) return (T)(object)ReadArray(type.GetElementType(), path);
        List<string> lines = ReadLines(path);
        if (lines.Count < 1) throw new FormatException("ES2: '" + path + "' holds no value");
        return (T)Read(type, lines[0], path);
    }

    public static T[] LoadArray<T>(string path) => (T[])ReadArray(typeof(T), path);

    static Array ReadArray(Type element, string path)
    {
        List<string> lines = ReadLines(path);
        Array result = Array.CreateInstance(element, lines.Count);
        for (int i = 0; i < lines.Count; i++) result.SetValue(Read(element, lines[i], path), i);
        return result;
    }

    /// <summary>The value lines of the file (the type line dropped).</summary>
    static List<string> ReadLines(string path)
    {
        string file = FilePath(path);
        if (!File.Exists(file)) throw new FileNotFoundException("ES2: nothing saved under '" + path + "'", file);
        string[] all = File.ReadAllText(file, Encoding.UTF8).Split('\n');
        var lines = new List<string>();
        // all[0] is the type line; the text ends with '\n', so the last piece is empty.
        for (int i = 1; i < all.Length - 1; i++) lines.Add(all[i]);
        return lines;
    }

    static string TypeName(Type t)
    {
        if (t == typeof(int)) return "int";
        if (t == typeof(float)) return "float";
        if (t == typeof(bool)) return "bool";
        if (t == typeof(string)) return "string";
        throw new NotSupportedException("ES2 stand-in: cannot save " + t.Name);
    }

    static string Write(Type t, object v)
    {
        if (t == typeof(int)) return ((int)v).ToString(CultureInfo.InvariantCulture);
        if (t == typeof(float)) return ((float)v).ToString("R", CultureInfo.InvariantCulture);
        if (t == typeof(bool)) return (bool)v ? "true" : "false";
        if (t == typeof(string)) return Escape((string)v);
        throw new NotSupportedException("ES2 stand-in: cannot save " + t.Name);
    }

    static object Read(Type t, string s, string path)
    {
        try
        {
            if (t == typeof(int)) return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
            if (t == typeof(float)) return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t == typeof(string)) return Unescape(s);
        }
        catch (FormatException)
        {
            throw new FormatException("ES2: '" + path + "' holds '" + s + "', not a " + TypeName(t));
        }
        throw new NotSupportedException("ES2 stand-in: cannot load " + t.Name);
    }

    static string Escape(string s)
    {
        if (s == null) return "\\N";
        return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");
    }

    static string Unescape(string s)
    {
        if (s == "\\N") return null;
        var sb = new StringBuilder(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (c == '\\' && i + 1 < s.Length)
            {
                char n = s[++i];
                sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n);
            }
            else sb.Append(c);
        }
        return sb.ToString();
    }
}
