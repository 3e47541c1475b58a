/*
 * Exercises the FentetiaDAX client API end to end against the Core Audio device classes and the
 * DSP object. ApiFixture sets up the host once for the whole API collection: sample tuning in a
 * temporary data folder, a speaker with a DSP, a headphone endpoint without one, an initialized
 * client and a second client. Because these objects and the enumerator's device lists are shared,
 * each test first puts the client back to processing on, game_shooter and no user changes. Tests
 * that change the default device, callbacks or switches restore them in finally blocks. Results
 * are read through the API, from the speaker's property store and from the values the DSP
 * recorded.
 */
using MMDeviceAPILib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ValleRio;
using Xunit;
using static DAX.PropertyKeys;
using static DAX.Tests.Samples;

namespace DAX.Tests
{
    /// <summary>
    /// The host's part, set up once: the sample tuning files, a speaker endpoint with a DSP and a
    /// headphone endpoint, and two clients.
    /// </summary>
    public class ApiFixture : IDisposable
    {
        /// <summary>
        /// Initialized before the constructor body runs, so the temporary data folder is in place
        /// before either client is created.
        /// </summary>
        internal readonly TempDataFolder Data = new TempDataFolder();
        /// <summary>
        /// The headphones module comes first and the speakers module second, so the speaker's
        /// module is index 1.
        /// </summary>
        public readonly FentetiaDspVlldp Dsp = new FentetiaDspVlldp(
            new DspModule { FormFactor = (uint)EndpointFormFactor.Headphones, Name = "Headphones", Version = "1.2" },
            new DspModule { FormFactor = (uint)EndpointFormFactor.Speakers, Name = "Speakers", Version = "1.2" });
        public readonly MMDevice Speaker;
        /// <summary>
        /// No DSP is passed, so activating the endpoint yields nothing and it reports as not
        /// offloaded.
        /// </summary>
        public readonly MMDevice Headphone = new MMDevice("headphone-id", "Headphones", EndpointFormFactor.Headphones, 2, 44100);
        public readonly FentetiaDAX Client;
        public readonly FentetiaDAX Other;

        public ApiFixture()
        {
            // Built in the constructor because a field initializer cannot read the instance field
            // Dsp.
            Speaker = new MMDevice("speaker-id", "Speakers", EndpointFormFactor.Speakers, 2, 48000, Dsp);
            // Added first, the speaker becomes the default render endpoint and endpoint index 0,
            // while the headphones are index 1. The enumerator's lists are static, so both devices
            // stay registered for the rest of the run.
            MMDeviceEnumerator.AddDevice(Speaker);
            MMDeviceEnumerator.AddDevice(Headphone);
            Client = new FentetiaDAX();
            Client.Initialize(NewAuthCode());
            // Never initialized, yet the notification test shows its callbacks being called.
            Other = new FentetiaDAX();
        }

        public void Dispose()
        {
            Data.Dispose();
        }
    }

    /// <summary>
    /// xUnit creates one ApiFixture for every class in this collection and does not run those
    /// classes in parallel, which the shared clients and static device lists depend on.
    /// </summary>
    [CollectionDefinition("API")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }

    /// <summary>
    /// Prefixes each call with its interface so a test can tell which callback fired. The explicit
    /// implementations are needed because all four interfaces share the same OnChanged signature.
    /// </summary>
    internal class Recorder : IDAXEvent, IDAXEvent_Manager2, IDAXEvent_Manager3, IDAXEvent_Game
    {
        public readonly List<string> Calls = new List<string>();

        void IDAXEvent.OnChanged(string name) => Calls.Add("Event:" + name);
        void IDAXEvent_Manager2.OnChanged(string name) => Calls.Add("Manager2:" + name);
        void IDAXEvent_Manager3.OnChanged(string name) => Calls.Add("Manager3:" + name);
        void IDAXEvent_Game.OnChanged(string name) => Calls.Add("Game:" + name);
    }

    /// <summary>
    /// One test a job, through FentetiaDAX. Each starts from processing on, game_shooter and no
    /// user changes in it.
    /// </summary>
    [Collection("API")]
    public class FentetiaDAXTests
    {
        private readonly ApiFixture F;
        private readonly FentetiaDAX Client;

        /// <summary>
        /// xUnit makes a new instance per test, so this reset runs before each one. ResetSubProfile
        /// comes last and drops any changes an earlier test left in the shooter sub-profile.
        /// </summary>
        public FentetiaDAXTests(ApiFixture fixture)
        {
            F = fixture;
            Client = fixture.Client;
            Client.FentetiaEnable = true;
            Client.ActiveProfile = (int)MainProfileType.game;
            Client.ActiveSubProfile = (int)SubProfileType.shooter;
            Client.ResetSubProfile();
        }

        /// <summary>
        /// Outside the peripheral test the speaker is the default endpoint, so the active tuning
        /// lands in its store.
        /// </summary>
        private object Stored(PropertyKey key) => F.Speaker.Properties[key];

        [Fact]
        public void Initialize_TakesOnlyABracedGuid()
        {
            var dax = new FentetiaDAX();
            // "{1234}" is braced but not a GUID, and Guid.ToString() gives the unbraced form, so
            // both are rejected.
            Assert.False(dax.Initialize("{1234}"));
            Assert.False(dax.Initialize(Guid.NewGuid().ToString()));
            Assert.True(dax.Initialize(NewAuthCode()));
        }

        [Fact]
        public void FentetiaEnable_OffPushesTheOffBlock()
        {
            // The shooter tuning writes 24 as a one-element int array under the VLLDP key.
            // Switching off writes 0 there, clears the dialog enhancer switch and sends 0 to the
            // DSP.
            Assert.Equal(new[] { 24 }, Stored(PKEY_FentetiaAPO_VLLDP_SystemGain));
            Client.FentetiaEnable = false;
            Assert.False(Client.FentetiaEnable);
            Assert.Equal(new[] { 0 }, Stored(PKEY_FentetiaAPO_VLLDP_SystemGain));
            Assert.Equal(0, Stored(PKEY_FentetiaAPO_DeEnable));
            Assert.Equal(0, F.Dsp.Values["SetSystemGain"]);
        }

        [Fact]
        public void ActiveProfile_SelectsItsTuning()
        {
            // The off profile writes the same zero gain as turning processing off, and returning
            // to game restores 24.
            Client.ActiveProfile = (int)MainProfileType.off;
            Assert.Equal((int)MainProfileType.off, Client.ActiveProfile);
            Assert.Equal(new[] { 0 }, Stored(PKEY_FentetiaAPO_VLLDP_SystemGain));
            Client.ActiveProfile = (int)MainProfileType.game;
            Assert.Equal(new[] { 24 }, Stored(PKEY_FentetiaAPO_VLLDP_SystemGain));
        }

        [Fact]
        public void SubProfile_IsDirtyAfterAChangeUntilReset()
        {
            // user1 carries its own system gain of 20 and is not dirty right after the switch. The
            // test leaves user1 active, and the next constructor goes back to shooter.
            Client.ActiveSubProfile = (int)SubProfileType.user1;
            Assert.Equal((int)SubProfileType.user1, Client.ActiveSubProfile);
            Assert.Equal(new[] { 20 }, Stored(PKEY_FentetiaAPO_VLLDP_SystemGain));
            Assert.False(Client.SubProfileDirty);
            Client.DialogEnhancerValue = 3;
            Assert.True(Client.SubProfileDirty);
            Client.ResetSubProfile();
            Assert.False(Client.SubProfileDirty);
            // Reset brings the dialog enhancer amount back to user1's tuned 6, undoing the 3 set
            // above.
            Assert.Equal(6, Stored(PKEY_FentetiaAPO_DeAmount));
        }

        [Fact]
        public void FeatureSwitches_ReachTheStore()
        {
            Client.SurroundVirtualizerEnable = 0;
            Client.DialogEnhancerEnable = 0;
            Client.VolumeLevelerEnable = 0;
            Client.BassEnhancerEnable = 0;
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { Client.SurroundVirtualizerEnable, Client.DialogEnhancerEnable, Client.VolumeLevelerEnable, Client.BassEnhancerEnable });
            // Each switch is stored as int 0, and DialogEnhancerEnable lands under the DeEnable
            // key.
            Assert.Equal(new object[] { 0, 0, 0, 0 }, new[] { Stored(PKEY_FentetiaAPO_SurroundVirtualizerEnable), Stored(PKEY_FentetiaAPO_DeEnable), Stored(PKEY_FentetiaAPO_VolumeLevelerEnable), Stored(PKEY_FentetiaAPO_BassEnhancerEnable) });
        }

        [Fact]
        public void FeatureAmounts_AreKeptAsWholeNumbers()
        {
            Client.SurroundVirtualizerValue = 80.4f;
            Client.DialogEnhancerValue = 11.6f;
            Client.VolumeLevelerValue = 3;
            // Values are rounded to the nearest whole number rather than cut, so 11.6 gives 12,
            // and the store holds ints.
            Assert.Equal(new[] { 80f, 12f, 3f }, new[] { Client.SurroundVirtualizerValue, Client.DialogEnhancerValue, Client.VolumeLevelerValue });
            Assert.Equal(new object[] { 80, 12, 3 }, new[] { Stored(PKEY_FentetiaAPO_SurroundBoost), Stored(PKEY_FentetiaAPO_DeAmount), Stored(PKEY_FentetiaAPO_VolumeLevelerAmount) });
        }

        [Fact]
        public void GEQLevels_ReachStoreAndDspUntilReset()
        {
            var levels = new[] { 12, 8, 4, 0, 0, 0, 0, -4, -8, -12 };
            Client.GEQLevels = levels;
            Assert.Equal(levels, Client.GEQLevels);
            // The graphic equalizer blob has 13 leading values before the ten levels.
            Assert.Equal(levels, Ints(Stored(PKEY_FentetiaAPO_GraphicEqualizerBands)).Skip(13));
            // The DSP's first gain is the first optimizer gain plus the first level, which is 12
            // here.
            Assert.Equal(OptimizerGains[0] + levels[0], ((int[])F.Dsp.Values["SetAudioOptimizerGains_8CH"])[0]);
            Client.ResetGEQ();
            Assert.Equal(ShooterGeq, Client.GEQLevels);
            // 12 is the range in the sample tuning, and the levels above stay within ±12.
            Assert.Equal(12, Client.GetGEQMaximumRange());
        }

        [Fact]
        public void IEQ_SelectsAPresetUntilReset()
        {
            // Shooter tunes the focused IEQ. Choosing rich writes its gains after 13 leading
            // values, and reset returns to focused.
            Assert.Equal((int)DAXAPIImplement.IEQType.IEQ_FOCUSED, Client.IEQ);
            Client.IEQ = (int)DAXAPIImplement.IEQType.IEQ_RICH;
            Assert.Equal((int)DAXAPIImplement.IEQType.IEQ_RICH, Client.IEQ);
            Assert.Equal(IeqRich, Ints(Stored(PKEY_FentetiaAPO_IeqBands)).Skip(13));
            Client.ResetIEQ();
            Assert.Equal((int)DAXAPIImplement.IEQType.IEQ_FOCUSED, Client.IEQ);
        }

        [Fact]
        public void DeviceModes_AreTheOperatingModes()
        {
            // The sample tuning defines five operating modes: index 2 is named tablet, index 4 has
            // the icon tent.png, and the current mode is 0.
            Assert.Equal(5, Client.DeviceModeCount);
            Assert.Equal("tablet", Client.GetDeviceModeName(2));
            Assert.Equal("tent.png", Client.GetDeviceModeIcon(4));
            Assert.Equal(0, Client.DeviceMode);
        }

        [Fact]
        public void SystemInformation_ComesFromTheTuning()
        {
            // The strings come from the sample tuning, in the order SKU, UI theme, tuning version,
            // tuning date, operator name and operator info.
            Assert.Equal(new[] { "Gaming", "dark", "1.0", "2026-12-01", "galvorio", "full" },
                new[] { Client.SKU, Client.DefaultUITheme, Client.TuningVersion, Client.TuningDate, Client.OperatorName, Client.OperatorInfo });
            Client.GetSystemCapabilities(out short mi, out short vl, out short de, out short vb, out short be, out short sv, out short hv,
                out short geq, out short ieq, out short ao, out short ar, out short sd, out short vm);
            Assert.All(new[] { mi, vl, de, vb, be, sv, hv, geq, ieq, ao, ar, sd, vm }, t => Assert.Equal(1, t));
            Assert.Equal(Environment.ProcessId, Client.GetAPIProcessID());
            // With the sample data, the status comes back as MissedTuning.
            Assert.Equal((int)DAXAPIImplement.TuningStatus.MissedTuning, Client.GetAPIStatus());
        }

        [Fact]
        public void Endpoints_AreTheActiveRenderDevices()
        {
            Assert.Equal(2, Client.EndpointCount);
            Client.GetEndpointData(0, out string name, out uint formFactor, out bool offloaded, out bool isDefault);
            // Speakers is form factor 1 and Headphones 3. Only the speaker carries the DSP and
            // reports offloaded, and it is the default endpoint.
            Assert.Equal(("Speakers", 1u, true, true), (name, formFactor, offloaded, isDefault));
            Client.GetEndpointData(1, out name, out formFactor, out offloaded, out isDefault);
            Assert.Equal(("Headphones", 3u, false, false), (name, formFactor, offloaded, isDefault));
        }

        [Fact]
        public void Peripherals_AreSelectedPerEndpointAndApplied()
        {
            // Peripheral order is not fixed, so the names are compared sorted and the studio's
            // index is looked up.
            var names = Enumerable.Range(0, Client.PeripheralCount).Select(i =>
            {
                Client.GetPeripheralData(i, out string brand, out string model, out byte[] bitmap);
                return brand + " " + model;
            }).ToList();
            Assert.Equal(new[] { "Default Generic", "galvorio Studio" }, names.OrderBy(t => t));
            int studio = names.IndexOf("galvorio Studio");
            try
            {
                // Making the headphones the default applies their tuning to the headphone store, a
                // system gain of 44.
                MMDeviceEnumerator.SetDefaultDevice("headphone-id");
                Assert.Equal(new[] { 44 }, F.Headphone.Properties[PKEY_FentetiaAPO_VLLDP_SystemGain]);
                // Endpoint index 1 is the headphones. Selecting the studio peripheral there raises
                // the gain to 64, while the speaker at index 0 keeps no selection.
                Client.SelectPeripheral(1, studio);
                Assert.Equal(studio, Client.GetSelectedPeripheral(1));
                Assert.Equal(-1, Client.GetSelectedPeripheral(0));
                Assert.Equal(new[] { 64 }, F.Headphone.Properties[PKEY_FentetiaAPO_VLLDP_SystemGain]);
            }
            finally
            {
                // Restores the speaker as default so later tests read the tuning from its store.
                MMDeviceEnumerator.SetDefaultDevice("speaker-id");
            }
        }

        [Fact]
        public void AutoSwitch_IsOnForTheOperatorUntilTurnedOff()
        {
            // On by default for the sample operator, and the finally block turns it back on for
            // later tests.
            Assert.True(Client.AutoSwitchEnabled);
            try
            {
                Client.AutoSwitchEnabled = false;
                Assert.False(Client.AutoSwitchEnabled);
            }
            finally
            {
                Client.AutoSwitchEnabled = true;
            }
        }

        [Fact]
        public void Radar_KeepsItsSettingsAndTellsTheEndpoint()
        {
            Client.RadarEnable = true;
            Client.RadarSize = 0.5f;
            Client.RadarTransparency = 0.25f;
            Client.RadarSkin = 2;
            Client.RadarMaxDirection = 4;
            Client.SetRadarPosition(0.1f, 0.9f);
            Client.RadarRefreshRate = 30;
            Client.GetRadarPosition(out float x, out float y);
            // Every setting reads back as set, and the store shows the switch as int 1 and the
            // rate as int 30.
            Assert.Equal((true, 0.5f, 0.25f, 2u, 4u, 0.1f, 0.9f, 30u),
                (Client.RadarEnable, Client.RadarSize, Client.RadarTransparency, Client.RadarSkin, Client.RadarMaxDirection, x, y, Client.RadarRefreshRate));
            Assert.Equal(1, Stored(PKEY_DAX_SoundRadar_Enable));
            Assert.Equal(30, Stored(PKEY_DAX_SoundRadar_Refresh_Rate));
        }

        [Fact]
        public void SoundMap_SplitsEdgesFromStrengths()
        {
            // Eight values written straight into the store are split in halves: four edges, then
            // four strengths. channels is 2 because the speaker was built with two.
            F.Speaker.Properties[PKEY_DAX_SoundRadar_SoundMap] = new[] { 0, 90, 180, 270, 5, 6, 7, 8 };
            Client.GetSoundMap2(out int channels, out int[] edges, out int[] strengths);
            Assert.Equal(2, channels);
            Assert.Equal(new[] { 0, 90, 180, 270 }, edges);
            Assert.Equal(new[] { 5, 6, 7, 8 }, strengths);
        }

        [Fact]
        public void Hotkeys_ReportTheKeysTheyTookOver()
        {
            // No hotkey held CTRL+ALT+R, so the first call returns -1. Setting it again reports
            // RadarEnable as the previous holder, and the hotkey stays set for later tests.
            Assert.Equal(-1, Client.SetHotkey((int)HotkeyType.RadarEnable, "CTRL+ALT+R"));
            Assert.Equal("CTRL+ALT+R", Client.GetHotkey((int)HotkeyType.RadarEnable));
            Assert.Equal((int)HotkeyType.RadarEnable, Client.SetHotkey((int)HotkeyType.RadarEnable, "CTRL+ALT+R"));
        }

        [Fact]
        public void Visualizer_KeepsItsSettingsAndReadsTheEndpointsData()
        {
            Client.VisualizerEnable = true;
            Client.VisualizerRefreshRate = 20;
            Assert.True(Client.VisualizerEnable);
            Assert.Equal(20u, Client.VisualizerRefreshRate);
            // The switch and the rate reach the store as ints 1 and 20.
            Assert.Equal(new object[] { 1, 20 }, new[] { Stored(PKEY_FentetiaAPO_VLLDP_VisEnable), Stored(PKEY_FentetiaAPO_VLLDP_VisRefreshRate) });
            // A null data value reads as an empty array.
            F.Speaker.Properties[PKEY_FentetiaAPO_VLLDP_VisData] = null;
            Assert.Empty(Client.VisualizerData);
            F.Speaker.Properties[PKEY_FentetiaAPO_VLLDP_VisData] = new[] { 3, 1, 4 };
            Assert.Equal(new[] { 3, 1, 4 }, Client.VisualizerData);
        }

        [Fact]
        public void Notifications_ReachOtherSessionsUntilUnregistered()
        {
            var mine = new Recorder();
            var theirs = new Recorder();
            // mine listens on the client that makes the changes and theirs on Other, so only
            // theirs should record anything.
            Client.RegisterCallback(mine);
            Client.RegisterCallback_Manager3(mine);
            F.Other.RegisterCallback(theirs);
            F.Other.RegisterCallback_Manager2(theirs);
            F.Other.RegisterCallback_Manager3(theirs);
            F.Other.RegisterCallback_Game(theirs);
            try
            {
                // Setting the value the client already has still notifies.
                Client.FentetiaEnable = true;
                Client.IEQ = (int)DAXAPIImplement.IEQType.IEQ_OPEN;
                // One change reaches both the Manager3 and Game callbacks under the same name.
                Client.RadarSize = 1;
                F.Other.UnregisterCallback();
                // After Other drops its base callback, this reset adds nothing to theirs.
                Client.ResetGEQ();
                Assert.Equal(new[] { "Event:FentetiaEnable", "Manager2:IEQ", "Manager3:RadarSize", "Game:RadarSize" }, theirs.Calls);
                Assert.Empty(mine.Calls);
            }
            finally
            {
                // Unregisters everything so changes in later tests do not land in these recorders.
                Client.UnregisterCallback();
                Client.UnregisterCallback_Manager3();
                F.Other.UnregisterCallback_Manager2();
                F.Other.UnregisterCallback_Manager3();
                F.Other.UnregisterCallback_Game();
            }
        }

        [Fact]
        public void Notifications_LogOutClientsWhoseProcessExited()
        {
            var alive = new FentetiaDAX();
            var gone = new FentetiaDAX();
            var aliveCalls = new Recorder();
            var goneCalls = new Recorder();
            alive.RegisterCallback(aliveCalls);
            gone.RegisterCallback(goneCalls);
            alive.SetClientActive(Environment.ProcessId);
            // Runs the true command, which exits at once, so gone reports the ID of a finished
            // process. The command must be on the path.
            using (var process = Process.Start("true"))
            {
                process.WaitForExit();
                gone.SetClientActive(process.Id);
            }
            // The first change drops gone. It registers again, yet the second change still reaches
            // only alive, which ends with two calls.
            Client.FentetiaEnable = true;
            gone.RegisterCallback(goneCalls);
            Client.FentetiaEnable = true;
            Assert.Equal(2, aliveCalls.Calls.Count);
            Assert.Empty(goneCalls.Calls);
            alive.UnregisterCallback();
        }

        [Fact]
        public void Settings_SurviveAReloadOfTheRuntimeFile()
        {
            Client.ActiveSubProfile = (int)SubProfileType.user1;
            Client.DialogEnhancerValue = 4;
            Client.RadarTransparency = 0.75f;
            // Reloading the speaker endpoint's runtime state keeps the sub-profile, the changed
            // amount and the radar transparency.
            DAXAPIImplement.GetInstance().TuningMgr.UpdateEndpointStatus(EndpointFormFactor.Speakers, "speaker-id");
            Assert.Equal((int)SubProfileType.user1, Client.ActiveSubProfile);
            Assert.Equal(4f, Client.DialogEnhancerValue);
            Assert.Equal(0.75f, Client.RadarTransparency);
            // Clears the user1 change, and the next constructor returns to shooter.
            Client.ResetSubProfile();
        }

        [Fact]
        public void Sessions_TellClientsFromThePlaceholderLogin()
        {
            var api = DAXAPIImplement.GetInstance();
            // The placeholder login gives a session that does not count as a Fentetia app, unlike
            // a login with a real auth code.
            uint placeholder = api.Login("{00000000-0000-0000-0000-000000000000}");
            uint app = api.Login(NewAuthCode());
            Assert.False(api.IsFentetiaApp(placeholder));
            Assert.True(api.IsFentetiaApp(app));
            // An app session is not a DTT user, and after Logout its ID no longer counts as an
            // app.
            Assert.False(api.IsDTTUser(app));
            api.Logout(app);
            Assert.False(api.IsFentetiaApp(app));
        }
    }
}
