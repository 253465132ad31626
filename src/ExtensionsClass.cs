using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shared helpers: save-file names for ES2, colour, list and string extensions, and an unscaled
/// wait for coroutines.
/// </summary>
public static class ExtensionsClass
{
    /// <summary>
    /// ES2 path of a saved value. The password travels as an ES2 parameter after "?", so the file
    /// is named by the key alone and Exists(key) names the same file. An empty password gives just
    /// the key: "cash" with "" stays "cash", with "abc" it becomes "cash?password=abc".
    /// </summary>
    public static string ToFile(this string key, string password)
    {
        if (string.IsNullOrEmpty(password))
        {
            return key;
        }
        return key + "?password=" + password;
    }

    /// <summary>
    /// ES2 path used to test whether a value was saved; the password is not needed to find the
    /// file.
    /// </summary>
    public static string Exists(string key)
    {
        return key;
    }

    /// <summary>
    /// Same colour with another alpha, e.g. white.WithAlpha(0.5f) is half-transparent white.
    /// </summary>
    public static Color WithAlpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates), drawing from UnityEngine.Random so a seeded
    /// Random gives the same order.
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // The int overload excludes its upper bound, so j runs from 0 to i.
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    /// <summary>
    /// Upper-cases only the first character: "bread crust" becomes "Bread crust". Null and empty
    /// strings come back unchanged.
    /// </summary>
    public static string FirstCharToUpper(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        return char.ToUpperInvariant(text[0]) + text.Substring(1);
    }

    /// <summary>
    /// Names are typed and stored in capitals; this writes them as a proper name for share text,
    /// each word capitalised and the rest lower case: "THE CLASSIC" becomes "The Classic".
    /// </summary>
    public static string ToProperName(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        char[] chars = text.ToCharArray();
        bool wordStart = true;
        for (int i = 0; i < chars.Length; i++)
        {
            if (char.IsWhiteSpace(chars[i]))
            {
                wordStart = true;
                continue;
            }
            chars[i] = wordStart ? char.ToUpperInvariant(chars[i]) : char.ToLowerInvariant(chars[i]);
            wordStart = false;
        }
        return new string(chars);
    }

    /// <summary>
    /// Absolute value, e.g. (-12.5f).Positive() is 12.5.
    /// </summary>
    public static float Positive(this float value)
    {
        return Mathf.Abs(value);
    }

    public static class CoroutineUtil
    {
        /// <summary>
        /// Waits real seconds, so it still ends while Time.timeScale is 0 (WaitForSeconds would
        /// not). Run it with StartCoroutine and yield on the result.
        /// </summary>
        public static IEnumerator WaitForRealSeconds(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
        }
    }
}
