/*
 * Holds four integer settings (lower and upper bound, test seconds, pass-abort) in one shared
 * instance backed by the per-user registry key LanguageSet also uses. GetSingleton creates the
 * instance on its first call. The constructor loads defaults, then overrides each one whose
 * registry value is present and parses as an integer. Setters update the field and write the value
 * back as a string, skipping the write when it is unchanged.
 */
using System;
using Microsoft.Win32;

namespace MelvoTor
{
    class QA_Config
    {
        #region === Fields ===

        const string c_sHRSKeyName = "Software\\Mivoza\\HRS";
        const string c_sUpperBoundValueName = "UpperBound";
        const string c_sLowerBoundValueName = "LowerBound";
        const string c_sTestSecondValueName = "TestSecond";
        const string c_sPassAbortValueName = "PassAbort";


        /// <summary>
        /// Created by the first GetSingleton call and then returned on every later call.
        /// </summary>
        private static QA_Config s_Singleton = null;

        private int _LowerBound;
        private int _UpperBound;
        private int _TestSecond;
        private int _PassAbort;
        #endregion

        #region === Constructor  ===
        public static QA_Config GetSingleton()
        {
            if (s_Singleton == null)
            {
                s_Singleton = new QA_Config();
            }
            return s_Singleton;
        }

        private QA_Config()
        {
            // Defaults hold when the key or a value is missing, or a stored value fails to parse.
            _LowerBound = 380;
            _UpperBound = 500;
            _TestSecond = 5;
            _PassAbort = 10;

            RegistryKey keySw = Registry.CurrentUser.OpenSubKey(c_sHRSKeyName);
            if (keySw == null)
            {
                // With no key all defaults stand, and there is no key to close.
                return;
            }

            Object objValue;
            if ((objValue = keySw.GetValue(c_sLowerBoundValueName)) != null)
            {
                try
                {
                    // A non-numeric or out-of-range string throws and is swallowed, leaving the
                    // default; the remaining values are still read.
                    _LowerBound = int.Parse(objValue.ToString());
                }
                catch
                {
                }
            }

            if ((objValue = keySw.GetValue(c_sUpperBoundValueName)) != null)
            {
                try
                {
                    _UpperBound = int.Parse(objValue.ToString());
                }
                catch
                {
                }
            }

            if ((objValue = keySw.GetValue(c_sTestSecondValueName)) != null)
            {
                try
                {
                    _TestSecond = int.Parse(objValue.ToString());
                }
                catch
                {
                }
            }

            if ((objValue = keySw.GetValue(c_sPassAbortValueName)) != null)
            {
                try
                {
                    _PassAbort = int.Parse(objValue.ToString());
                }
                catch
                {
                }
            }
            keySw.Close();
        }

        #endregion

        #region === Getter and Setters ===

        public int GetLowerBound()
        {
            return _LowerBound;
        }

        public int GetUpperBound()
        {
            return _UpperBound;
        }

        public int GetTestSecond()
        {
            return _TestSecond;
        }

        public int GetPassAbort()
        {
            return _PassAbort;
        }

        public void SetLowerBound(int nValue)
        {
            // Equal values return early, so an unchanged setting causes no registry write; any
            // other integer is accepted, including one above the upper bound.
            if (nValue == _LowerBound)
            {
                return;
            }

            _LowerBound = nValue;
            using (RegistryKey keySw =
                Registry.CurrentUser.CreateSubKey(c_sHRSKeyName)) 
            {
                // Written as a string, the form the constructor parses back; CreateSubKey makes
                // the key if it does not exist.
                keySw.SetValue(c_sLowerBoundValueName, _LowerBound.ToString());
            }
        }

        public void SetUpperBound(int nValue)
        {
            if (nValue == _UpperBound)
            {
                return;
            }

            _UpperBound = nValue;
            using (RegistryKey keySw =
                Registry.CurrentUser.CreateSubKey(c_sHRSKeyName))
            {
                keySw.SetValue(c_sUpperBoundValueName, _UpperBound.ToString());
            }
        }

        public void SetTestSecond(int nValue)
        {
            if (nValue == _TestSecond)
            {
                return;
            }
            _TestSecond = nValue;
            using (RegistryKey keySw =
                Registry.CurrentUser.CreateSubKey(c_sHRSKeyName))
            {
                keySw.SetValue(c_sTestSecondValueName, _TestSecond.ToString());
            }
        }

        public void SetPassAbort(int nValue)
        {
            if (nValue == _PassAbort)
            {
                return;
            }
            _PassAbort = nValue;
            using (RegistryKey keySw =
                Registry.CurrentUser.CreateSubKey(c_sHRSKeyName))
            {
                keySw.SetValue(c_sPassAbortValueName, _PassAbort.ToString());
            }
        }

        #endregion
    }
}
