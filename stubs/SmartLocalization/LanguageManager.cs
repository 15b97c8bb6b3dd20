// Stand-in for the SmartLocalization plugin: the supported languages are the language files under
// Resources/SmartLocalizationLanguage ("Language.<code>", one "key=value" a line); the device culture
// comes from Application.systemLanguage.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class SmartCultureInfo
    {
        public string languageCode, englishName;
        public override string ToString() => englishName + " (" + languageCode + ")";
    }

    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;
        public ChangeLanguageEventHandler OnChangeLanguage;
        Dictionary<string, string> texts = new Dictionary<string, string>();
        static Dictionary<SystemLanguage, string> codes = new Dictionary<SystemLanguage, string>
        {
            { SystemLanguage.English, "en" }, { SystemLanguage.Korean, "ko" }, { SystemLanguage.Chinese, "zh" }, { SystemLanguage.Japanese, "ja" }
        };

        public static bool HasInstance => instance;
        public static LanguageManager Instance
        {
            get
            {
                if (!instance)
                {
                    var go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<LanguageManager>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Only the four languages in codes can be listed, however many language files exist, and
        /// each English name is the SystemLanguage name, unlike the plugin, which is not limited to
        /// these four.
        /// </summary>
        public List<SmartCultureInfo> GetSupportedLanguages() => codes
            .Where(c => Resources.Load("SmartLocalizationLanguage/Language." + c.Value) != null)
            .Select(c => new SmartCultureInfo { languageCode = c.Value, englishName = c.Key.ToString() }).ToList();

        public int NumberOfSupportedLanguages => GetSupportedLanguages().Count;

        public SmartCultureInfo GetDeviceCultureIfSupported() =>
            GetSupportedLanguages().FirstOrDefault(c => c.englishName == Application.systemLanguage.ToString());

        public void ChangeLanguage(SmartCultureInfo culture)
        {
            var asset = Resources.Load("SmartLocalizationLanguage/Language." + culture.languageCode) as TextAsset;
            texts = new StringReader(asset.text).ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r').Split('=', 2))
                .Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
            OnChangeLanguage?.Invoke(this);
        }

        public List<string> GetAllKeys() => texts.Keys.ToList();

        /// <summary>A font entry names a font; fonts are not rendered here, so it is a placeholder.</summary>
        public Font GetFont(string key) => texts.ContainsKey(key) ? new Font { name = texts[key] } : null;
    }
}
