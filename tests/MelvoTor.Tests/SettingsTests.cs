/*
 * Tests the two settings stored under LanguageSet's registry key: the language chosen in the menu,
 * and the QA limits set in QASettingDlg. Both tests run inside a RegistrySnapshot, so the user's
 * own values come back afterwards. The QA test also puts the shared QA_Config singleton back to
 * its starting values.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace MelvoTor.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void Language_ChosenInTheMenuIsStoredAndReadBack()
        {
            using (new RegistrySnapshot())
            using (DialogAnswerer answerer = new DialogAnswerer(dialog => DialogResult.OK))
            using (MainForm form = Ui.StartMainForm())
            {
                Ui.Field<ToolStripMenuItem>(form, "zhHantToolStripMenuItem").PerformClick();
                Assert.Equal("zh-Hant", LanguageSet.GetLang());
                Assert.True(Ui.Field<ToolStripMenuItem>(form, "zhHantToolStripMenuItem").Checked);
                Assert.False(Ui.Field<ToolStripMenuItem>(form, "englishToolStripMenuItem").Checked);
                Assert.Equal(new[] { "The language applies at the next start." }, answerer.Texts);

                // An unsupported language and a missing Language value both read back as "en".
                LanguageSet.SetLang("fr");
                Assert.Equal("en", LanguageSet.GetLang());
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LanguageSet.c_sHRSKeyName))
                    key.DeleteValue("Language");
                Assert.Equal("en", LanguageSet.GetLang());
            }
        }

        [Fact]
        public void QA_OkStoresTheValuesAsDecimalTextAndAnUnparsableOneFallsBack()
        {
            QA_Config config = QA_Config.GetSingleton();
            int[] before = { config.GetLowerBound(), config.GetUpperBound(), config.GetTestSecond(), config.GetPassAbort() };
            // Each chosen value differs from the current one by 7, so a value that was not stored
            // cannot pass by chance.
            int[] chosen = before.Select(value => value + 7).ToArray();
            using (new RegistrySnapshot())
            {
                using (QASettingDlg dialog = new QASettingDlg())
                {
                    // Show, not ShowDialog, keeps the dialog modeless, so the test can set the
                    // fields and click OK without an answerer.
                    dialog.Show();
                    Assert.Equal(before[0], Ui.Field<NumericUpDown>(dialog, "numericLowerBound").Value);
                    Ui.Field<NumericUpDown>(dialog, "numericLowerBound").Value = chosen[0];
                    Ui.Field<NumericUpDown>(dialog, "numericUpperBound").Value = chosen[1];
                    Ui.Field<NumericUpDown>(dialog, "numericTestSecond").Value = chosen[2];
                    Ui.Field<NumericUpDown>(dialog, "numericPassAbort").Value = chosen[3];
                    Ui.Field<Button>(dialog, "buttonOK").PerformClick();
                }
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(LanguageSet.c_sHRSKeyName, true))
                {
                    Assert.Equal(chosen.Select(value => value.ToString()), new[] { key.GetValue("LowerBound"),
                        key.GetValue("UpperBound"), key.GetValue("TestSecond"), key.GetValue("PassAbort") });
                    // Corrupts one stored value to check the fallback when a value cannot be
                    // parsed.
                    key.SetValue("UpperBound", "5x0");
                }
                // The constructor is not public, so Activator creates a second instance that reads
                // the registry afresh. The unparsable UpperBound is expected to read back as 500.
                QA_Config reloaded = (QA_Config)Activator.CreateInstance(typeof(QA_Config), true);
                Assert.Equal(new[] { chosen[0], 500, chosen[2], chosen[3] }, new[] { reloaded.GetLowerBound(),
                    reloaded.GetUpperBound(), reloaded.GetTestSecond(), reloaded.GetPassAbort() });

                // Resets the shared singleton for later tests. These calls run inside the
                // snapshot, so any registry writes they make are undone when it is disposed.
                config.SetLowerBound(before[0]);
                config.SetUpperBound(before[1]);
                config.SetTestSecond(before[2]);
                config.SetPassAbort(before[3]);
            }
        }
    }
}
