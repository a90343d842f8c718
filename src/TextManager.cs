/*
 * Loads localized strings from text resources under Languages/ into a shared key-to-text table and
 * serves them by key. LoadLanguage fills the table and marks the manager as started. GetText
 * triggers that load on first use, from the saved preference or the device language.
 * GetLanguageName reads a separate Names resource once into its own table of display names.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public static class TextManager
{
    public static bool isStarted = false;
    private static bool isLanguageListLoaded = false;
    private static Dictionary<string, string> textTable; 
    public static LocalizationLanguages currentLanguage;
    private static Dictionary<string, string> languageNamesTable; 
    
    
    public static bool LoadLanguage(LocalizationLanguages language)
    {
        // The language is set, and sent when loading from the net, before the file check, so a
        // failed load still changes currentLanguage; only a found file is saved to PlayerPrefs.
        currentLanguage = language;

        if (GVar.Instance.loadFromNet)
        {
            NetClient.SendCommand("SetLocalizationLanguage", (int)currentLanguage);
        }
               
        string languageName = "Languages/" + language.ToString();

        TextAsset languageFile = (TextAsset)Resources.Load(languageName, typeof(TextAsset));
    
        if (languageFile == null)
        {
            Debug.Log(languageName + " file not found.");
            return false;
        }
        
        PlayerPrefs.SetInt(PlayerPrefsKeys.language, (int)language);
        
        if (textTable == null)
        {
            textTable = new Dictionary<string, string>();
        }
        
        textTable.Clear();
        
        // The file alternates key lines and message lines. Key lines are trimmed, and those of one
        // character or less, or starting with '<', are skipped without taking a message line. A
        // last key with no message line is dropped.
        StringReader reader = new StringReader(languageFile.text);
        
        while (true)
        {
            // read key
            string key = reader.ReadLine();
           
            if (key != null)
            {
                key = key.Trim();
                
                if (key.Length > 1)
                {
                    if (key[0] != '<')
                    {
                        string message = reader.ReadLine();
                        
                        if (message != null)
                        {
                            int currentCount = textTable.Count;
                            // A duplicate key keeps its first message, and the unchanged count
                            // then triggers the error log. Literal backslash-n sequences become
                            // real line breaks.
                            if (!textTable.ContainsKey(key))
                                textTable.Add(key, message.Replace("\\n", System.Environment.NewLine));
                            if (currentCount == textTable.Count)
                            {
                                Debug.LogError("TextManager, key: " + key + " was entered twice!!!");
                            }
                        }
                    }
                } 
            }
            else
            {
                break;
            }
        }
        
        reader.Close();
                
        // Set only after a successful load, so GetText tries the load again on each call until a
        // file is found.
        isStarted = true;
        
        return true;
    }
    
    public static bool IsAsianLanguage()
    {
        if (currentLanguage == LocalizationLanguages.Chinese ||
            currentLanguage == LocalizationLanguages.Japanese ||
            currentLanguage == LocalizationLanguages.Korean)
            return true;
        
        return false;
    }
    
    public static string GetText(string key)
    {	
        if (isStarted == false)
        {
            if (PlayerPrefs.HasKey(PlayerPrefsKeys.language))
                LoadLanguage((LocalizationLanguages)PlayerPrefs.GetInt(PlayerPrefsKeys.language));
            else
            {
                LoadLanguage(TryToDetectLanguage());
            }                
        }
        
        // A missing key logs an error and returns an empty string; a table that was never created
        // also returns empty.
        if (textTable != null)
        {
            if (textTable.ContainsKey(key))
            {
                return textTable[key];
            }
            else
            {
                Debug.LogError("TextManager, key: " + key + " doesn't exist!!!");
            }
        }
        
        return string.Empty;
    }
    
    private static LocalizationLanguages TryToDetectLanguage()
    {
        // English unless the system language is one of those listed; Portuguese maps to
        // BRPortuguese.
        LocalizationLanguages ll = LocalizationLanguages.English;
        switch(Application.systemLanguage)
        {
            case SystemLanguage.Spanish:
            {
                ll = LocalizationLanguages.Spanish;
                break;            
            }
            case SystemLanguage.French:
            {
                ll = LocalizationLanguages.French;
                break;            
            }
            case SystemLanguage.Portuguese:
            {
                ll = LocalizationLanguages.BRPortuguese;
                break;            
            }
            case SystemLanguage.Italian:
            {
                ll = LocalizationLanguages.Italian;
                break;            
            }
            case SystemLanguage.German:
            {
                ll = LocalizationLanguages.German;
                break;            
            }
            case SystemLanguage.Chinese:
            {
                ll = LocalizationLanguages.Chinese;
                break;            
            }
            case SystemLanguage.Russian:
            {
                ll = LocalizationLanguages.Russian;
                break;            
            }
            case SystemLanguage.Korean:
            {
                ll = LocalizationLanguages.Korean;
                break;            
            }
            case SystemLanguage.Japanese:
            {
                ll = LocalizationLanguages.Japanese;
                break;            
            }
        }
        return ll;
    }
    
    public static string GetLanguageName(LocalizationLanguages ll)
    {        
        // Loaded once. A missing file returns "ERROR!!!" and leaves the flag false, so the next
        // call tries again.
        if (!isLanguageListLoaded)
        {
            string languageName = "Languages/Names";
    
            TextAsset languageListFile = (TextAsset)Resources.Load(languageName, typeof(TextAsset));
    
            if (languageListFile == null)
            {
                Debug.Log(languageName + " file not found.");
                return "ERROR!!!";
            }
       
            if (languageNamesTable == null)
            {
                languageNamesTable = new Dictionary<string, string>();
            }
            
            languageNamesTable.Clear();
            
            StringReader reader = new StringReader(languageListFile.text);
            
            // Lines pair as English name, then native name, keyed by the English name to match the
            // enum's name. A duplicate English name makes Add throw.
            while (true)
            {
                string EnglishName = reader.ReadLine();
                string NativeName;
                
                if (EnglishName != null)
                {
                    NativeName = reader.ReadLine();
                    if(NativeName != null)
                    {
                        languageNamesTable.Add(EnglishName, NativeName);
                    }
                }
                else
                {
                    break;
                }
            }
            
            isLanguageListLoaded = true;
        }

        // The indexer throws KeyNotFoundException when the enum name has no entry in the file.
        return languageNamesTable[ll.ToString()];
        
    }   
}
