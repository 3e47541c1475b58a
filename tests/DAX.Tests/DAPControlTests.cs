/*
 * Drives DAPControl directly, without FentetiaDAX in front of it. Each test builds a control over
 * a fresh two-channel speaker endpoint and fills DAPParameters and DAPParameters_VLLDP from the
 * sample tuning with game_shooter selected. It then calls Update and checks the blobs in the
 * endpoint's property store and the values the DSP object recorded. xUnit makes a new instance for
 * each test, so every test gets its own temporary data folder and tuning manager, released in
 * Dispose.
 */
using MMDeviceAPILib;
using System;
using System.Linq;
using ValleRio;
using Xunit;
using static DAX.PropertyKeys;
using static DAX.Tests.Samples;

namespace DAX.Tests
{
    public class DAPControlTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this folder is set up before the
        /// tuning manager is made.
        /// </summary>
        private readonly TempDataFolder _data = new TempDataFolder();
        private readonly TuningFileManager _tuning;

        public DAPControlTests()
        {
            _tuning = new TuningFileManager("default");
            _tuning.RuntimeMgr.SelectedProfile = "game_shooter";
        }

        public void Dispose()
        {
            // Releases the tuning manager before the folder that holds its files.
            _tuning.Dispose();
            _data.Dispose();
        }

        private static MMDevice NewSpeaker(uint samplesPerSec = 48000)
        {
            return new MMDevice("id", "Speakers", EndpointFormFactor.Speakers, 2, samplesPerSec);
        }

        /// <summary>
        /// A control for the device, over its own store or the one given. The DSP is set through
        /// reflection: its interface is an embedded COM type that other assemblies cannot name.
        /// </summary>
        private static DAPControl NewControl(MMDevice device, IPropertyStore store = null, FentetiaDspVlldp dsp = null)
        {
            IPropertyStore deviceStore;
            device.OpenPropertyStore(0, out deviceStore);
            var control = new DAPControl(new FentetiaEndpointInfo(device)) { IsXmlVer_VLLDP12 = true, ApoPropStore = store ?? deviceStore };
            // With a null DSP, the control only writes to the store.
            typeof(DAPControl).GetProperty("dsp").SetValue(control, dsp);
            return control;
        }

        private void Update(DAPControl control, Action<DAPParameters, DAPParameters_VLLDP> change = null)
        {
            // Builds fresh parameters on every call, so a change made in one call does not carry
            // into the next.
            var (llcp, vlldp) = Parameters(_tuning);
            change?.Invoke(llcp, vlldp);
            control.Update(llcp, vlldp);
        }

        [Fact]
        public void Update_WritesBandBlobsInTheirLayout()
        {
            var device = NewSpeaker();
            Update(NewControl(device));
            // The IEQ blob holds two 10s, then the band frequencies, then a 10, then the focused
            // IEQ gains.
            var ieq = new[] { 10, 10 }.Concat(Frequencies.Select(t => (int)t)).Concat(new[] { 10 }).Concat(IeqFocused);
            Assert.Equal(ieq, Ints(device.Properties[PKEY_FentetiaAPO_IeqBands]));
            var optimizer = Ints(device.Properties[PKEY_FentetiaAPO_AudioOptimizerBands_10ch]);
            // The blob holds two leading values, ten frequencies and ten blocks of eleven values,
            // 122 in all.
            Assert.Equal(2 + 10 + 10 * 11, optimizer.Length);
            // Skipping 12 + 11 values lands on the second block: a 10 followed by the optimizer
            // gains.
            Assert.Equal(new[] { 10 }.Concat(OptimizerGains), optimizer.Skip(12 + 11).Take(11));
            Assert.Equal(optimizer, Ints(device.Properties[PKEY_FentetiaAPO_AudioOptimizerBands_8ch]));
            Assert.Equal(new[] { 35, 160 }, Ints(device.Properties[PKEY_FentetiaAPO_VirtualBassSrcFreqs]));
        }

        [Fact]
        public void Update_WritesOnlyWhatChanged()
        {
            var store = new CountingStore();
            var control = NewControl(NewSpeaker(), store);
            Update(control);
            Assert.NotEmpty(store.Writes);
            store.Writes.Clear();
            Update(control, (llcp, vlldp) => llcp.DeAmount = 3);
            // The second update writes only the changed dialog enhancer amount.
            Assert.Equal(new[] { PKEY_FentetiaAPO_DeAmount }, store.Writes);
        }

        [Fact]
        public void Queries_TakeOverAStoreOnlyWhenItHoldsEveryValue()
        {
            var store = new CountingStore();
            Update(NewControl(NewSpeaker(), store));
            store.Writes.Clear();
            // A second control over a store that already holds every value writes nothing.
            Update(NewControl(NewSpeaker(), store));
            Assert.Empty(store.Writes);

            // With one value missing, the next control writes the values again, yet the VLLDP
            // system gain is not among the writes.
            store.Inner[PKEY_FentetiaAPO_IeqBands] = null;
            Update(NewControl(NewSpeaker(), store));
            Assert.Contains(PKEY_FentetiaAPO_SystemGain, store.Writes);
            Assert.DoesNotContain(PKEY_FentetiaAPO_VLLDP_SystemGain, store.Writes);
        }

        [Fact]
        public void Vlldp_AddsTheEqualizerToEachOptimizerChannel()
        {
            var device = NewSpeaker();
            var dsp = new FentetiaDspVlldp(new DspModule { FormFactor = (uint)EndpointFormFactor.Speakers, Version = "1.2" });
            var control = NewControl(device, null, dsp);
            Update(control);
            // Each optimizer gain plus the equalizer gain of the same band, sent once for each of
            // the two channels.
            var fused = OptimizerGains.Zip(ShooterGeq, (a, g) => a + g).ToArray();
            Assert.Equal(fused.Concat(fused), (int[])dsp.Values["SetAudioOptimizerGains_8CH"]);
            Assert.Equal(fused.Concat(fused), (int[])device.Properties[PKEY_FentetiaAPO_VLLDP_AudioOptimizerGains_8CH]);
            // The thresholds are twenty zeros followed by twenty values of -192.
            Assert.Equal(new int[20].Concat(Enumerable.Repeat(-192, 20)), (int[])dsp.Values["SetRegulatorThresholds"]);

            Update(control, (llcp, vlldp) => vlldp.graphic_equalizer_gains = new int[5]);
            Assert.Equal(OptimizerGains.Concat(OptimizerGains), (int[])dsp.Values["SetAudioOptimizerGains_8CH"]);

            var (sameLlcp, sameVlldp) = Parameters(_tuning);
            // The same parameter objects passed twice must still give a single sum. If the
            // equalizer gains were added into the shared arrays, the second update would give the
            // optimizer gains plus twice the equalizer gains.
            control.Update(sameLlcp, sameVlldp);
            control.Update(sameLlcp, sameVlldp);
            Assert.Equal(fused.Concat(fused), (int[])dsp.Values["SetAudioOptimizerGains_8CH"]);
        }

        [Fact]
        public void Dsp_GetsTheCoefficientsOfTheStreamRate()
        {
            // The first coefficient follows the stream rate, and 32000 Hz gets the same first
            // coefficient as 48000 Hz.
            foreach (var (rate, first) in new[] { (44100u, 441), (48000u, 481), (96000u, 961), (192000u, 1921), (32000u, 481) })
            {
                var dsp = new FentetiaDspVlldp(new DspModule { FormFactor = (uint)EndpointFormFactor.Speakers, Version = "1.2" });
                Update(NewControl(NewSpeaker(rate), null, dsp));
                Assert.Equal(first, ((int[])dsp.Values["SetFilterCoefficientValues"])[0]);
            }
        }

        [Fact]
        public void Dsp_SelectsTheEndpointsModuleAndFollowsItsVersion()
        {
            var dsp = new FentetiaDspVlldp(
                new DspModule { FormFactor = (uint)EndpointFormFactor.Headphones, Version = "1.2" },
                new DspModule { FormFactor = (uint)EndpointFormFactor.Speakers, Version = "1.1" });
            var control = NewControl(NewSpeaker(), null, dsp);
            Update(control);
            // The module whose form factor matches the speaker, index 1, is selected. Its version
            // 1.1 leads to SetAudioOptimizerGains with no filter coefficients.
            Assert.Equal(1, dsp.SelectedModule);
            Assert.False(control.IsDSPVer12);
            Assert.True(dsp.Values.ContainsKey("SetAudioOptimizerGains"));
            Assert.False(dsp.Values.ContainsKey("SetFilterCoefficientValues"));
        }
    }
}
