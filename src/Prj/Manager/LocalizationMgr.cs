/*
 * Sets up the Smart Localization language manager on wake. It switches to the device's language
 * when that language is supported and otherwise stays on the default. It then records the key list
 * and supported languages and caches the font asset named "Font". It subscribes to language change
 * events so the key list follows each switch, and unsubscribes on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Prj.Manager
{
    public class LocalizationMgr : MonoBehaviour
    {
        #region Private Variables

        /// <summary>
        /// Reference to the LanguageManager instance.
        /// </summary>
        private SmartLocalization.LanguageManager languageManager;
        /// <summary>
        /// Stays null when no languages exist, since it is filled only when at least one is
        /// supported; OnLanguageChanged refills it.
        /// </summary>
        private List<string> currentLanguageKeys;
        private List<SmartLocalization.SmartCultureInfo> availableLanguages;

        static public LocalizationMgr Inst = null;

        UnityEngine.Font myFont;
        #endregion Private Variables

        #region MonoBehaviour Functions

        void Awake()
        {
            Inst = this;

            // Get the LanguageManager reference.
            languageManager = SmartLocalization.LanguageManager.Instance;

            SmartLocalization.SmartCultureInfo deviceCulture = languageManager.GetDeviceCultureIfSupported();
            Debug.Log("deviceCulture : " + deviceCulture);
            // A null culture means the device language is not supported, and the manager keeps its
            // default language.
            if (deviceCulture != null)
            {
                languageManager.ChangeLanguage(deviceCulture);
            }
            else
            {
                Debug.Log("The device language is not available in the current application. Loading default.");
            }

            if (languageManager.NumberOfSupportedLanguages > 0)
            {
                // Get a list of all keys for the current language
                currentLanguageKeys = languageManager.GetAllKeys();

                // Get all available languages
                availableLanguages = languageManager.GetSupportedLanguages();
            }
            else
            {
                Debug.LogError("No languages are created!, Open the Smart Localization plugin at Window->Smart Localization and create your language!");
            }

            // The font is read once here, after any language switch; OnLanguageChanged does not
            // read it again, so GetFont returns the font loaded at wake.
            SetFont();

            // Register for the OnChangeLanguage event
            SmartLocalization.LanguageManager.Instance.OnChangeLanguage += this.OnLanguageChanged;
        }
        void OnDestroy()
        {
            Debug.Log("LocalizationMgr OnDestroy");
            // Unregister for the OnChangeLanguage event
            if (SmartLocalization.LanguageManager.HasInstance)
            {
                SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= this.OnLanguageChanged;
            }
        }

        /// <summary>
        /// The parameter shadows the field, so the keys come from the manager passed with the
        /// event.
        /// </summary>
        void OnLanguageChanged(SmartLocalization.LanguageManager languageManager)
        {
            Debug.Log("OnLanguageChanged");
            currentLanguageKeys = languageManager.GetAllKeys();
        }

        void SetFont()
        {
            myFont = SmartLocalization.LanguageManager.Instance.GetFont("Font");
        }

        public Font GetFont()
        {
            return myFont;
        }
        #endregion  MonoBehaviour Functions
    }
}
