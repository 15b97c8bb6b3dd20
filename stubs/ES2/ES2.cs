// Stand-in for Easy Save 2 (ES2): a keyed store of plain values in one file under the save folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class ES2
{
    static string file => Path.Combine(Application.persistentDataPath, "es2save.txt");

    static Dictionary<string, string> Read() => File.Exists(file)
        ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2)
              .ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]))
        : new Dictionary<string, string>();

    public static void Save<T>(T value, string key)
    {
        var d = Read();
        d[key] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        File.WriteAllLines(file, d.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value ?? "")));
    }

    public static T Load<T>(string key)
    {
        if (!Read().TryGetValue(key, out string v)) throw new Exception("Key \"" + key + "\" was not found in the save file.");
        return (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool Exists(string key) => Read().ContainsKey(key);
}
