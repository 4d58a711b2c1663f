/*
 * A lazily created singleton that translates English strings into the device language. Its
 * constructor picks a language code from Application.systemLanguage. Init must then be called to
 * load the "Language" text asset, parse it as a JSON object and build one LangItem per entry,
 * keyed by that entry's English text. GetLang looks up a string by its English text and returns
 * its translation for the current code or a given one, falling back to the English text when the
 * entry or the language is missing.
 */
using SimpleJSON;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class MultiLanguage
{
    /// <summary>
    /// Created on the first read of Instance.
    /// </summary>
    private static MultiLanguage _instance;
    private readonly string _langFile = @"Language";
    /// <summary>
    /// Maps each entry's English text to its translations. Only Init fills it, so a lookup made
    /// before Init returns the key unchanged.
    /// </summary>
    private Dictionary<string, LangItem> langDic = new Dictionary<string, LangItem>();
    /// <summary>
    /// Language code used by the one-argument GetLang. The constructor sets it once from the system
    /// language.
    /// </summary>
    private string _lanType = "en";
    private MultiLanguage()
    {
        FindLang();
    }
    public static MultiLanguage Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MultiLanguage();
            }
            return _instance;
        }
    }

    private void FindLang()
    {
        _lanType = GetLangKey(Application.systemLanguage);
    }
    public void Init()
    {
        LoadJsonFile();
    }
    private void LoadJsonFile()
    {
        // Resources.Load reads the text asset from a Resources folder, and the StreamReader below
        // decodes its raw bytes as UTF-8.
        MemoryStream stream = new MemoryStream(Resources.Load<TextAsset>(_langFile).bytes);

        using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8))
        {
            JSONClass jData = JSON.Parse(streamReader.ReadToEnd()).AsObject;
            // Each member of the top-level object is one entry. Only the member's value is used,
            // not its name.
            foreach (var item in jData)
            {
                LangItem l = new LangItem(item.Value);
                // Entries without English text are skipped, and a later entry with the same
                // English text replaces an earlier one.
                if (!string.IsNullOrEmpty(l.Key))
                {
                    langDic[l.Key] = l;
                }
            }
        }

    }
    /// <summary>
    /// Maps Unity's system language to the code used as a field name in the JSON entries. Any
    /// language not listed, including English, yields "en".
    /// </summary>
    private string GetLangKey(SystemLanguage slang)
    {
        string lang = "en";
        switch (slang)
        {
            case SystemLanguage.ChineseSimplified:
                lang = "zh-CN";
                break;
            case SystemLanguage.French:
                lang = "fr";
                break;
            case SystemLanguage.German:
                lang = "de";
                break;
            case SystemLanguage.Italian:
                lang = "it";
                break;
            case SystemLanguage.Japanese:
                lang = "ja";
                break;
            case SystemLanguage.Korean:
                lang = "ko";
                break;
            case SystemLanguage.Russian:
                lang = "ru";
                break;
            case SystemLanguage.Spanish:
                lang = "es";
                break;
            case SystemLanguage.Portuguese:
                lang = "pt";
                break;
            case SystemLanguage.Romanian:
                lang = "ro";
                break;
            case SystemLanguage.Ukrainian:
                lang = "uk";
                break;
            case SystemLanguage.ChineseTraditional:
                lang = "zh-CN";
                break;
            case SystemLanguage.Chinese:
                lang = "zh";
                break;
            case SystemLanguage.Indonesian:
                lang = "id";
                break;
            case SystemLanguage.Turkish:
                lang = "tr";
                break;
        }
        return lang;
    }
    public string GetLang(string key)
    {
        return GetLang(key, _lanType);
    }
    /// <summary>
    /// Returns key unchanged when no entry has that English text. For example, GetLang("Play",
    /// "fr") returns "Play" if no entry's "en" field is "Play".
    /// </summary>
    public string GetLang(string key, string langkey)
    {
        if (langDic.ContainsKey(key))
        {
            key = langDic[key].GetTxt(langkey);
        }
        return key;
    }

}
/// <summary>
/// Holds one JSON entry's texts, keyed by language code, with its English text as Key.
/// </summary>
class LangItem
{
    public string Key = string.Empty;
    private Dictionary<string, string> _langDic = new Dictionary<string, string>();
    public LangItem(JSONNode jdata)
    {
        Key = jdata["en"];
        // The English text is stored with itself as the key. A request for "en" finds nothing and
        // falls back to Key, which gives the same text.
        _langDic[Key] = Key;
        SetLang("zh", jdata);
        SetLang("zh-CN", jdata);
        SetLang("es", jdata);
        SetLang("de", jdata);
        SetLang("it", jdata);
        SetLang("fr", jdata);
        SetLang("pt", jdata);
        SetLang("ru", jdata);
        SetLang("ja", jdata);
        SetLang("ko", jdata);
        SetLang("uk", jdata);
        SetLang("ro", jdata);
        SetLang("id", jdata);
        SetLang("tr", jdata);
    }
    private void SetLang(string key,JSONNode data)
    {
        // A language with no text is not stored, so GetTxt falls back to English.
        if (!string.IsNullOrEmpty(data[key]))
        {
            _langDic[key] = data[key];
        }
    }
    /// <summary>
    /// Returns the stored text for the code, or the English text when that code has none.
    /// </summary>
    public string GetTxt(string langkey)
    {
        if (_langDic.ContainsKey(langkey))
        {
            return _langDic[langkey];
        }
        return Key;
    }

}
