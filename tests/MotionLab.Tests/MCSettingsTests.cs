using System.Reflection;
using System.Runtime.Serialization;
using MCManager.Models;
using MCSettings.ViewModels;
using Xunit;

namespace MotionLab.Tests
{
    // 010 MCSettings. The pages take their models from the online drive (MotionController, which
    // cannot load under Mono) in OnNavigatedTo, so here each page and model is made without its
    // constructor and the page is handed the model it works on. The motor page (I2t chart and
    // rated torque = torque constant * rated current / 1000) holds Visibility fields and cannot
    // load under Mono; the resolution setters of the encoder pages call the UnitsConverter, which
    // cannot either: those are not run here.
    public class MCSettingsTests
    {
        static T Made<T>() => (T)FormatterServices.GetUninitializedObject(typeof(T));

        static T Page<T>(params (string field, object value)[] fields)
        {
            T page = Made<T>();
            foreach (var (field, value) in fields)
                typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, value);
            return page;
        }

        [Fact]
        public void PdoPageAcceptsCobIdsFrom181To57FButNotTheFunctionBases()
        {
            Assert.False(PDOSettingsViewModel.IsValidCOBId(0x180));
            Assert.True(PDOSettingsViewModel.IsValidCOBId(0x181));
            Assert.False(PDOSettingsViewModel.IsValidCOBId(0x200));
            Assert.True(PDOSettingsViewModel.IsValidCOBId(0x57F));
        }

        [Fact]
        public void TorquePageSplitsRealGainsIntoRegisterGainsWithTheSmallestSharedScaling()
        {
            SettingsCurrentLoop loop = Made<SettingsCurrentLoop>();
            TorqueControlViewModel page = Page<TorqueControlViewModel>(("_currentLoop", loop));

            page.RealProportionalGain = 1.5;
            page.RealIntegralGain = 0.5;
            Assert.Equal(new[] { 24576, 8192, 1 }, new[] { (int)loop.ProportionalGain, loop.IntegralGain, loop.ConstantScaling });

            // 3.0 no longer fits 32767 with a shift of 1: both gains move to a shift of 2.
            page.RealProportionalGain = 3.0;
            Assert.Equal(new[] { 24576, 4096, 2 }, new[] { (int)loop.ProportionalGain, loop.IntegralGain, loop.ConstantScaling });
            Assert.Equal(3.0, page.RealProportionalGain);
            Assert.Equal(0.5, page.RealIntegralGain);

            // No shift up to 15 fits: the registers keep their values.
            page.RealProportionalGain = 40000;
            Assert.Equal(new[] { 24576, 4096, 2 }, new[] { (int)loop.ProportionalGain, loop.IntegralGain, loop.ConstantScaling });
        }

        [Fact]
        public void TorquePageKeepsTheIntegralRegisterWhenOnlyTheProportionalGainIsTyped()
        {
            SettingsCurrentLoop loop = Made<SettingsCurrentLoop>();
            loop.ProportionalGain = 16384;
            loop.IntegralGain = 1000;
            loop.ConstantScaling = 1;
            TorqueControlViewModel page = Page<TorqueControlViewModel>(("_currentLoop", loop));

            // The page shows both gains (the integral one rounded to six decimals), then Kp is typed.
            Assert.Equal(1.0, page.RealProportionalGain);
            Assert.Equal(0.061035, page.RealIntegralGain);
            page.RealProportionalGain = 1.5;
            Assert.Equal(new[] { 24576, 1000, 1 }, new[] { (int)loop.ProportionalGain, loop.IntegralGain, loop.ConstantScaling });
        }

        [Fact]
        public void VelocityPageTruncatesTheProportionalGainAndRoundsTheIntegralGain()
        {
            SettingsVelocityLoop loop = Made<SettingsVelocityLoop>();
            VelocityControlViewModel page = Page<VelocityControlViewModel>(("_velocityLoop", loop));

            page.RealProportionalGain = 1.5;
            Assert.Equal(98304u, loop.ProportionalGain);
            page.RealProportionalGain = 1.99999;
            Assert.Equal(131071u, loop.ProportionalGain);

            page.RealIntegralGain = 1.0;
            Assert.Equal(66u, loop.IntegralGain);
            page.RealIntegralLimit = 32768;
            Assert.Equal(1000u, loop.IntegralLimit);
        }

        [Fact]
        public void PositionPageReadsItsGainsAsFixedPoint()
        {
            SettingsPositionLoop loop = Made<SettingsPositionLoop>();
            PositionControlViewModel page = Page<PositionControlViewModel>(("_positionLoop", loop));

            loop.ProportionalGain = 131072;
            loop.IntegralGain = 65536;
            loop.DerivativeGain = 65536;
            Assert.Equal(new[] { 2.0, 1000.0, 0.001 }, new[] { page.RealProportionalGain, page.RealIntegralGain, page.RealDerivativeGain });

            page.RealVelocityFFGain = 0.5;
            Assert.Equal(32768u, loop.VelocityFFGain);
        }

        [Fact]
        public void DigitalEncoderPageShowsAQuarterOfTheCountsPerMotorRevolution()
        {
            SettingsSensors encoder = Made<SettingsSensors>();
            typeof(SettingsSensors).GetField("_u32DigitalEncoderTotalResolution", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(encoder, 40960u);
            typeof(SettingsSensors).GetField("_u32MotorRevolution", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(encoder, 10u);
            SensorDigitalEncoderViewModel page = Page<SensorDigitalEncoderViewModel>(("_digitalEncoder", encoder));

            Assert.Equal(1024m, page.DigitalEncoderChannelResolution);
            Assert.Equal(4096m, page.DigitalEncoderTotalResolution);
        }
    }
}
