/*
 * Runs at Awake. It stores the language and country from LanguageChecker in PlayerPrefs under
 * "lang" and "flag", then loads every LanguageSO under Resources/LanguageData into the static
 * LanguageController.langs. The load happens only while langs is still null.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageStarter: MonoBehaviour
{

 
    void Awake ()
    {
        //セットしたデフォルト言語をPlayerPrefsに適応する
        string lang = LanguageChecker.CurrentLanguage();
        PlayerPrefs.SetString("lang", lang);


        //セットした国Codeを　PlayerPrefsに適応する
        string country = LanguageChecker.CurrentCountry();
        PlayerPrefs.SetString("flag", country);
        PlayerPrefs.Save();


        //LanguageSOを取得する
        if (LanguageController.langs == null)
        {
            object[] objs = Resources.LoadAll("LanguageData", typeof(LanguageSO));
            LanguageSO[] res = new LanguageSO[objs.Length];

            for (int i = 0; i < objs.Length; i++)
            {
                res[i] = (LanguageSO)objs[i];
            }

            LanguageController.langs = res;

        }
    }
}
