/*
 * Checks RuntimeManager against the sample tuning files: the defaults it picks by SKU and
 * operator, how main and sub profiles combine into the selected profile name, where tune values
 * are stored, and how hotkeys are reassigned. xUnit builds a new instance for each test, so every
 * test gets its own copied data folder, which Dispose removes. Managers are created through Load.
 */
using System;
using Xunit;

namespace DAX.Tests
{
    public class RuntimeManagerTests : IDisposable
    {
        private readonly TempDataFolder _data = new TempDataFolder();

        public void Dispose()
        {
            _data.Dispose();
        }

        /// <summary>
        /// A manager can only be read after LoadRuntimeConfig has run. The defaults here are
        /// Speakers and "galvorio", and with them the Gaming SKU turns on auto switch.
        /// </summary>
        private static RuntimeManager Load(string sku, EndpointFormFactor formFactor = EndpointFormFactor.Speakers, string operatorName = "galvorio")
        {
            var manager = new RuntimeManager(sku);
            manager.LoadRuntimeConfig(formFactor, operatorName);
            return manager;
        }

        [Fact]
        public void FirstRun_GivesGamingDefaultsAndOperatorAutoSwitch()
        {
            var gaming = Load("Gaming");
            Assert.True(gaming.AutoSwitchEnable);
            Assert.Equal("CTRL+SHIFT+O", gaming.GetHotkeyConfig("RadarEnable"));
            Assert.Equal("0", gaming.GetRadarConfig(ConstStrs.RadarEnabled));

            // With a Mainstream SKU, headphones and another operator, there are no hotkey or radar
            // entries at all, so the getters return null rather than an empty string.
            var mainstream = Load("Mainstream", EndpointFormFactor.Headphones, "other");
            Assert.False(mainstream.AutoSwitchEnable);
            Assert.Null(mainstream.GetHotkeyConfig("RadarEnable"));
            Assert.Null(mainstream.GetRadarConfig(ConstStrs.RadarEnabled));
        }

        [Fact]
        public void Profiles_GetSubProfilesOnlyWhenTheyFitTheSku()
        {
            var gaming = Load("Gaming");
            gaming.ActiveMainProfile = "personalize";
            gaming.ActiveSubProfile = "user1";
            // On Gaming, "personalize" takes no sub profile: setting one is ignored, and the
            // selected name stays bare.
            Assert.Null(gaming.ActiveSubProfile);
            Assert.Equal("personalize", gaming.SelectedProfile);
            gaming.ActiveMainProfile = "game";
            // Switching the main profile to "game" fills in "shooter" as its sub profile. Setting
            // "user1" afterwards changes the name to "game_user1".
            Assert.Equal("game_shooter", gaming.SelectedProfile);
            gaming.ActiveSubProfile = "user1";
            Assert.Equal("game_user1", gaming.SelectedProfile);

            // On Mainstream the rules are reversed: "game" stays bare, and "personalize" gets
            // "user1".
            var mainstream = Load("Mainstream", EndpointFormFactor.Headphones);
            mainstream.ActiveMainProfile = "game";
            Assert.Equal("game", mainstream.SelectedProfile);
            mainstream.ActiveMainProfile = "personalize";
            Assert.Equal("personalize_user1", mainstream.SelectedProfile);
        }

        [Fact]
        public void Tunes_AreKeptPerSubProfile()
        {
            var manager = Load("Gaming");
            manager.ActiveMainProfile = "game";
            // The value is stored under the current sub profile, "shooter", and sets the dirty
            // flag. Switching to "user1" hides the value and clears the flag, and switching back
            // shows "3" again.
            manager.SetSelectedProfileInfo("dialog-enhancer-amount", "3");
            Assert.True(manager.SubProfileDirty);
            manager.ActiveSubProfile = "user1";
            Assert.Null(manager.GetSelectedProfileInfo("dialog-enhancer-amount"));
            Assert.False(manager.SubProfileDirty);
            manager.ActiveSubProfile = "shooter";
            Assert.Equal("3", manager.GetSelectedProfileInfo("dialog-enhancer-amount"));
            Assert.True(manager.RemoveTuneItem("dialog-enhancer-amount"));
            Assert.Null(manager.GetSelectedProfileInfo("dialog-enhancer-amount"));
        }

        [Fact]
        public void Hotkeys_TakeOverKeysFromTheirOwner()
        {
            var manager = Load("Gaming");
            // Assigning a key that RadarEnable already holds returns the previous owner's
            // HotkeyType as an int and leaves that owner with an empty string. When no other entry
            // holds the key, the call returns -1 and other entries keep their keys.
            Assert.Equal((int)HotkeyType.RadarEnable, manager.SetHotkeyConfig("Capture", "CTRL+SHIFT+O"));
            Assert.Equal("", manager.GetHotkeyConfig("RadarEnable"));
            Assert.Equal(-1, manager.SetHotkeyConfig("RadarEnable", "CTRL+ALT+R"));
            Assert.Equal("CTRL+SHIFT+O", manager.GetHotkeyConfig("Capture"));
        }
    }
}
