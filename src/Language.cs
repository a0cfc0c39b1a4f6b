/*
 * Language is a lazily created singleton holding localized strings. On first access it loads the
 * "Cfg/Language" table, with one id and two texts per row. GetText returns the text for the
 * current language, chosen by SetLanguage.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageInfo
{
    public int id { get; set; } 

    public string[] contents = new string[2];
}

public class Language
{
    static private Language _instance;
    static public Language instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Language();
                // Load only runs here on creation. Calling it again appends a second copy of every
                // row.
                _instance.Load();
            }

            return _instance;
        }
    }

    public List<LanguageInfo> _infos = new List<LanguageInfo>();

    LaunguageType _type = LaunguageType.EN;
    public void Load()
    {
        DataTable table = TableFileReader.ReadTableFileFromRes("Cfg/Language");
        for (int i = 0; i < table.rows.Count; i++)
        {
            LanguageInfo info = new LanguageInfo();
            int j = 0;
            info.id = table.GetInt(i, j++);
            // Column order must match LaunguageType: index 0 is EN and index 1 is CN.
            for (int k = 0; k < 2; k++)
            {
                info.contents[k] = table.GetString(i, j++);
            }

            _infos.Add(info);
        }
    }

    public void SetLanguage(LaunguageType type)
    {
        _type = type;
    }

    /// <summary>
    /// This is a linear search where the first row with the id wins. An unknown id gives an empty
    /// string.
    /// </summary>
    public string GetText(int id)
    {
        for (int i = 0; i < _infos.Count; i++)
        {
            if (_infos[i].id == id)
                return _infos[i].contents[(int)_type];
        }

        return string.Empty;
    }
}

public enum LaunguageType { EN, CN }
