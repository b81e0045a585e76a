/*
 * Stores the UI language code as a string under the per-user registry key that QA_Config also
 * uses, falling back to English.
 */
using System;
using Microsoft.Win32;

namespace MelvoTor
{
    class LanguageSet
    {
        internal const string c_sHRSKeyName = "Software\\Mivoza\\HRS";
        private const string c_sLangValueName = "Language";

        public static string GetLang()
        {
            string lang = "en";
            RegistryKey keySw = Registry.CurrentUser.OpenSubKey(c_sHRSKeyName);

            if (keySw != null)
            {
                Object objLang = keySw.GetValue(c_sLangValueName);
                if (objLang != null)
                {
                    string langTest = objLang.ToString();
                    // Only the two Chinese codes are honoured; any other stored value, even one
                    // SetLang wrote, reads back as "en".
                    if (langTest == "zh-Hans" || langTest == "zh-Hant")
                    {
                        lang = langTest;
                    }
                }
                keySw.Close();
            }

            return lang;
        }

        public static void SetLang(string sLang)
        {
            using (RegistryKey keySw =
                Registry.CurrentUser.CreateSubKey(c_sHRSKeyName))
            {
                // The value is written unchecked; CreateSubKey creates the key if absent.
                keySw.SetValue(c_sLangValueName, sLang);
            }
        }
    }
}
