/*
 * Exercises TuningFileManager on the sample XML files: settings read at construction, parameter
 * blocks for the selected profile, rejection of a malformed setting, headphone band frequencies,
 * runtime overrides, operating-mode fallback, the older format version, and the peripheral list.
 * The manager reads its file when it is constructed, so several tests edit a copied sample with
 * text replacements first. Parameters reads the LLCP and VLLDP structures together, and both
 * depend on RuntimeMgr.SelectedProfile at the time of the call.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static DAX.Tests.Samples;

namespace DAX.Tests
{
    public class TuningFileManagerTests : IDisposable
    {
        private readonly TempDataFolder _data = new TempDataFolder();

        public void Dispose()
        {
            _data.Dispose();
        }

        [Fact]
        public void Settings_ComeFromTheSystemsTuningFile()
        {
            // The manager is built with the name "PC1234", so a copy of default.xml is given that
            // name. The expected values below are the ones in the sample file.
            File.Copy(_data.TuningFile("default.xml"), _data.TuningFile("PC1234.xml"));
            using (var tuning = new TuningFileManager("PC1234"))
            {
                // The selected profile starts as "game", the value taken from the file.
                Assert.Equal(new[] { "Gaming", "galvorio", "dark", "full", "1.0", "2026-12-01", "game" },
                    new[] { tuning.SKU, tuning.Operator, tuning.DefaultUITheme, tuning.InstallOptions, tuning.TuningVersion, tuning.TuningDate, tuning.RuntimeMgr.SelectedProfile });
                Assert.Equal(12, tuning.GEQRange);
                Assert.Null(tuning.UnlockString);
                Assert.True(tuning.IsXmlVer_VLLDP12);
                Assert.Equal(DAXAPIImplement.TuningStatus.ValidTuning, tuning.CurTuningStatus);
                Assert.Equal(3, tuning.IEQConstants.Count);
                // IEQConstants is keyed by the comma-joined target list, so
                // "0,0,0,0,16,48,64,48,0,0" maps to IEQ_FOCUSED.
                Assert.Equal(DAXAPIImplement.IEQType.IEQ_FOCUSED, tuning.IEQConstants[string.Join(",", IeqFocused)]);
            }
        }

        [Fact]
        public void TuningData_HoldsTheSelectedProfilesBlock()
        {
            using (var tuning = new TuningFileManager("default"))
            {
                // The profile has to be set before reading, because the parameters come from the
                // selected profile's block.
                tuning.RuntimeMgr.SelectedProfile = "game_shooter";
                var (llcp, vlldp) = Parameters(tuning);

                Assert.Equal(9, llcp.DeAmount);
                Assert.Equal(Frequencies, llcp.IeqBandsCenters);
                Assert.Equal(IeqFocused, llcp.IeqBandsTargets);
                Assert.Equal(OptimizerGains, llcp.AudioOptimizerBandsGains[1]);
                Assert.Equal(20, llcp.ProcessOptimizerBandsGains.Length);
                Assert.Equal(new[] { -192, 0, 0 }, new[] { llcp.RegulatorTuningLowThresholds[0], llcp.RegulatorTuningHighThresholds[0], llcp.RegulatorTuningIsolatedBands[0] });
                Assert.Equal(11583, llcp.TuningPartialOutputModeMatrix[4]);

                Assert.Equal(24, vlldp.system_gain);
                Assert.Equal(ShooterGeq, vlldp.graphic_equalizer_gains);
                // The VLLDP optimizer gains hold two rows, each equal to the same ten gains, next
                // to max_num_channels of 2.
                Assert.Equal(new[] { OptimizerGains, OptimizerGains }, vlldp.audio_optimizer_gains);
                Assert.Equal(new[] { 961, 962, 963 }, vlldp.coefficient_96);
                Assert.Equal(2, vlldp.max_num_channels);
            }
        }

        [Fact]
        public void Settings_WithALineWithoutAValue_FailTheConstruction()
        {
            var file = _data.TuningFile("default.xml");
            // Inserts a CR LF, written as XML character references, and a second line "lite" into
            // install_option. The constructor is expected to throw.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<install_option>full<", "<install_option>full&#13;&#10;lite<"));
            Assert.ThrowsAny<Exception>(() => new TuningFileManager("default"));
        }

        [Fact]
        public void BandFrequencies_FollowTheCurrentDevice()
        {
            var file = _data.TuningFile("Headphone/Headphone_Default_Generic.xml");
            // Changes the first headphone band from 20 to 30, so the test can tell which file
            // supplies the band centres.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<frequency>20,", "<frequency>30,"));
            using (var tuning = new TuningFileManager("default"))
            {
                // The headphone files are mapped and parameters are read once before any endpoint
                // change. After that, headphones report 30 and speakers go back to the default
                // list.
                tuning.MappingHeadphoneTuningFiles();
                Parameters(tuning);
                tuning.UpdateEndpointStatus(EndpointFormFactor.Headphones, "hp");
                Assert.Equal(30u, Parameters(tuning).Item1.IeqBandsCenters[0]);
                tuning.UpdateEndpointStatus(EndpointFormFactor.Speakers, "speaker");
                Assert.Equal(Frequencies, Parameters(tuning).Item1.IeqBandsCenters);
            }
        }

        [Fact]
        public void UserValues_OverrideTheFileWhileProcessingIsOn()
        {
            using (var tuning = new TuningFileManager("default"))
            {
                // The runtime value "3" overrides the file's "5", and passing true returns the
                // file's value. With FentetiaEnable off, the same lookup returns "0".
                tuning.SetRuntimeTuningValue("dialog-enhancer-amount", "3");
                Assert.Equal("3", tuning.GetDAPTuningValue("dialog-enhancer-amount"));
                Assert.Equal("5", tuning.GetDAPTuningValue("dialog-enhancer-amount", true));
                tuning.RuntimeMgr.FentetiaEnable = false;
                Assert.Equal("0", tuning.GetDAPTuningValue("dialog-enhancer-amount"));
            }
        }

        [Fact]
        public void OperatingMode_FallsBackToAModeWithTuning()
        {
            using (var tuning = new TuningFileManager("default"))
            {
                // After switching to "laptop" the lookup still returns the file's "5". Selecting
                // "personalize" afterwards makes the same lookup throw.
                tuning.UpdateOperatingMode("laptop");
                Assert.Equal("5", tuning.GetDAPTuningValue("dialog-enhancer-amount"));
                tuning.RuntimeMgr.SelectedProfile = "personalize";
                Assert.ThrowsAny<Exception>(() => tuning.GetDAPTuningValue("dialog-enhancer-amount"));
            }
        }

        [Fact]
        public void OlderFormat_UsesTheHdacRulesAndChannelNames()
        {
            var file = _data.TuningFile("default.xml");
            // Lowering format_version to 3.1.0 and renaming ch_00/ch_01 to gain_l/gain_r makes the
            // manager read the file under the older rules. The same file then yields Mainstream,
            // blue, no VLLDP 1.2 and a null coefficient_48.
            File.WriteAllText(file, File.ReadAllText(file).Replace("format_version=\"3.3.0\"", "format_version=\"3.1.0\"")
                .Replace("ch_00:", "gain_l:").Replace("ch_01:", "gain_r:"));
            using (var tuning = new TuningFileManager("default"))
            {
                Assert.Equal("Mainstream", tuning.SKU);
                Assert.Equal("blue", tuning.DefaultUITheme);
                Assert.False(tuning.IsXmlVer_VLLDP12);
                tuning.RuntimeMgr.SelectedProfile = "game_user1";
                var (llcp, vlldp) = Parameters(tuning);
                Assert.Equal(5, llcp.DeAmount);
                Assert.Equal(OptimizerGains, llcp.AudioOptimizerBandsGains[1]);
                Assert.Null(vlldp.coefficient_48);
            }
        }

        [Fact]
        public void Peripherals_AreTheDefaultAndTheOperatorsHeadphones()
        {
            // Copies the galvorio Studio headphone file under another operator's name. Only the
            // default and the configured operator's headphones are expected to be listed.
            File.Copy(_data.TuningFile("Headphone/Headphone_galvorio_Studio.xml"), _data.TuningFile("Headphone/Headphone_acme_Pro.xml"));
            using (var tuning = new TuningFileManager("default"))
            {
                tuning.MappingHeadphoneTuningFiles();
                // Peripherals are read by index up to GetPeripheralCount. The names are sorted
                // before comparison, so their order does not matter.
                var names = Enumerable.Range(0, tuning.GetPeripheralCount()).Select(tuning.GetPeripheralData).Select(t => t.brand + " " + t.model);
                Assert.Equal(new[] { "Default Generic", "galvorio Studio" }, names.OrderBy(t => t));
            }
        }
    }
}
