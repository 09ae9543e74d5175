/*
 * Picks the interface language at Awake from the device's system language: "Russian" for Russian,
 * and "English" for English and every other language.
 */
using UnityEngine;

public class SetupLocalization : MonoBehaviour
{
    void Awake()
    {
        InitializeLanguage();
    }

    void InitializeLanguage()
    {
        string selectLanguage = "English";

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                selectLanguage = "Russian";
                break;
            case SystemLanguage.English:
                selectLanguage = "English";
                break;
        }

        Localization.language = selectLanguage;
    }
}
