// Stand-in for Easy Save 2 (ES2): a keyed store of plain values in one file under the save folder
// (the engine stand-in's key file).
using System;
using UnityEngine;

public class ES2
{
    const string file = "es2save.txt";

    public static void Save<T>(T value, string key) =>
        KeyFile.Write(file, key, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));

    public static T Load<T>(string key)
    {
        if (!KeyFile.Read(file).TryGetValue(key, out string v)) throw new Exception("Key \"" + key + "\" was not found in the save file.");
        return (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool Exists(string key) => KeyFile.Read(file).ContainsKey(key);
}
