using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using MCLocalization;
using MCLocalization.Resources;
using MCManager.Models;
using Microsoft.Win32;
using Xunit;

namespace MotionLab.Tests
{
    // 009 MCManager models. MotionController (its ITreeItem members return WPF types),
    // MCManagerClass (brush fields) and UnitsConverter (Visibility fields) cannot load under Mono,
    // so the drive jobs through them (connect, read/write, .xdc, units, CategoryHelper) are not
    // run here.
    public class MCManagerModelsTests
    {
        [Fact]
        public void TwoMacrosSavedToMlmLoadBackWithTheirInstructionsAndComments()
        {
            EmclMacro first = new EmclMacro(), second = new EmclMacro();
            first.Instructions.Add(new MacroInstruction("0x2c05", "0x01", "0x1"));
            first.Instructions.Add(new MacroInstruction("0x607A", "0x00", "1000", "target"));
            second.Instructions.Add(new MacroInstruction("0x2c05", "0x01", "0x2"));
            second.Instructions.Add(new MacroInstruction("0x6081", "0x00", "50"));
            // The random name keeps runs from reading each other's files.
            string folder = Path.GetTempPath(), file = Path.GetRandomFileName() + ".mlm";

            MacroFileSerializer serializer = new MacroFileSerializer();
            serializer.SaveMacrosToMlmFile(folder, file, new ObservableCollection<EmclMacro> { first, second });
            var macros = serializer.LoadMacrosFromMlmFile(folder, file);

            Assert.Equal(2, macros.Count);
            // Indexes come back with upper-case hex digits; values keep the text they were written
            // with.
            Assert.Equal(new[] { "0x2C05", "0x607A" }, macros[0].Instructions.ConvertAll(i => i.Index));
            Assert.Equal("1000", macros[0].Instructions[1].Value);
            Assert.Equal("target", macros[0].Instructions[1].Comment);
            Assert.Equal("0x2", macros[1].Instructions[0].Value);
            Assert.Equal("50", macros[1].Instructions[1].Value);
        }

        [Fact]
        public void DriveErrorTextComesFromTheResourcesForTheLowWordOfTheCode()
        {
            // Only the low 16 bits pick the text: 0x00052291 gives the entry for 0x2291. An
            // unknown code gives an empty string, not an exception.
            Assert.Equal("EMCYERRC_CURRENT_PHASE_A_OVER", DriveErrorManager.GetFormattedErrorMessage(0x00052291));
            Assert.Equal(ResourceTexts.EMCYERRC_INPUT_STAGES_TOOLTIP, DriveErrorManager.GetFormattedErrorTooltip(0x5430));
            Assert.Equal(string.Empty, DriveErrorManager.GetFormattedErrorMessage(0x1234));
        }

        [Fact]
        public void NewLanguageIsReportedAndAsksForARestartUntilSetBack()
        {
            ConfigParametersManager.Instance.LoadConfigurationParameters();
            string current = LanguageManager.GetCurrentLanguage();

            // The round trip through the friendly name must give "de-DE" back.
            LanguageManager.SetNewLanguage(LanguageManager.GetNonFriendlyLanguageName(LanguageManager.GetFriendlyLanguageName("de-DE")));
            Assert.Equal("de-DE", LanguageManager.GetNewLanguage());
            // The new language is only pending: the current one stays until a restart.
            Assert.Equal(current, LanguageManager.GetCurrentLanguage());
            Assert.True(LanguageManager.MustRestartApplication());

            LanguageManager.SetNewLanguage(current);
            // Setting the current language back clears the restart request.
            Assert.False(LanguageManager.MustRestartApplication());
        }

        // Settings are kept under the current user's registry key, where a bool is stored as the
        // text "True" or "False". Loaded again, bool settings are bool, as callers cast them
        // ((bool)GetValue("GTUNING_ENABLED") in the toolbar). The test uses a key of its own.
        [Fact]
        public void BoolSettingsSavedToTheRegistryLoadBackAsBool()
        {
            ConfigParametersManager.Instance.LoadConfigurationParameters();
            // The private base key is pointed at a unique key, so the user's real settings are
            // never written. It is restored in finally.
            FieldInfo baseKey = typeof(ConfigurationManager).GetField("sCBaseKey", BindingFlags.NonPublic | BindingFlags.Static);
            string realKey = (string)baseKey.GetValue(null), testKey = realKey + "Tests" + Guid.NewGuid().ToString("N");
            baseKey.SetValue(null, testKey);
            try
            {
                var saved = (ConfigurationManager)Activator.CreateInstance(typeof(ConfigurationManager), true);
                saved.SetValue(ConfigurationManager.sCShowRemoteConfiguration, true);
                saved.SaveConfiguration();

                // A second instance reads the key again, so it sees only what was saved.
                var loaded = (ConfigurationManager)Activator.CreateInstance(typeof(ConfigurationManager), true);
                Assert.True((bool)loaded.GetValue(ConfigurationManager.sCShowRemoteConfiguration));
                Assert.False((bool)loaded.GetValue(ConfigurationManager.sGuidedTuningModeEnabled));
                // Unsaved settings fall back to defaults. The timeout comes back as a boxed int; a
                // long or string 500 would fail this Equal.
                Assert.Equal(500, loaded.GetValue(ConfigurationManager.sCIOTimeout));
            }
            finally
            {
                // With false, a missing key throws nothing.
                Registry.CurrentUser.DeleteSubKeyTree(testKey, false);
                baseKey.SetValue(null, realKey);
            }
        }

        [Fact]
        public void GlitchFilterIsChosenTheSameUnderACommaDecimalCulture()
        {
            SettingsSensors sensors = (SettingsSensors)FormatterServices.GetUninitializedObject(typeof(SettingsSensors));
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // de-DE writes decimals with a comma, but the chosen filter must still read
                // "0.625".
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal("0.625", sensors.GetGlitchFilterFromAproximatedValue(500000));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SinCosOptimizationLeavesAZeroResolutionAsItIs()
        {
            SettingsSensors sensors = (SettingsSensors)FormatterServices.GetUninitializedObject(typeof(SettingsSensors));
            typeof(SettingsSensors).GetField("_u32MotorRevolution", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sensors, 10u);

            sensors.OptimizeSincosResolution();

            // With the resolution left at 0 the optimization changes nothing, not even the motor
            // revolution.
            Assert.Equal(0u, sensors.SinCosResolution);
            Assert.Equal(10u, sensors.MotorRevolution);
        }
    }
}
