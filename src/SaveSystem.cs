using UnityEngine;
using System;

/// <summary>
/// Key/value store over PlayerPrefs for bool, int, float and string values. Save() lets every
/// holder set its values (OnWillSave) and then writes them; PlayerData calls it when the
/// application pauses or quits.
/// </summary>
public static class SaveSystem
{
    public static Action OnWillSave = () => { };

    public static T Get<T>(string key, T defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
            return defaultValue;

        object value;
        if (typeof(T) == typeof(bool))
            value = PlayerPrefs.GetInt(key) != 0;
        else if (typeof(T) == typeof(int))
            value = PlayerPrefs.GetInt(key);
        else if (typeof(T) == typeof(float))
            value = PlayerPrefs.GetFloat(key);
        else
            value = PlayerPrefs.GetString(key);

        return (T)value;
    }

    public static void Set<T>(string key, T value)
    {
        object obj = value;
        if (obj is bool)
            PlayerPrefs.SetInt(key, (bool)obj ? 1 : 0);
        else if (obj is int)
            PlayerPrefs.SetInt(key, (int)obj);
        else if (obj is float)
            PlayerPrefs.SetFloat(key, (float)obj);
        else
            PlayerPrefs.SetString(key, (string)obj);
    }

    public static void Save()
    {
        OnWillSave();
        PlayerPrefs.Save();
    }
}
