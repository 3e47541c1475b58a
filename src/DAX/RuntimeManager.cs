/*
 * Keeps the per-device runtime settings in a RuntimeConfig object. The object is loaded from an
 * XML file chosen by form factor, and the whole object is written back to that file after each
 * change it makes. LoadRuntimeConfig must run first, because the other members read _runtimeCfg.
 * When no file loads, it builds defaults from the operator name and SKU and saves them at once.
 * Profiles form a tree: ProfileList holds main profiles, each with a selected sub-profile, a
 * SubProfileList and tune lists, and full profile names are split and joined through ProfNameUtil.
 * Reads and writes take one static lock; C# locks are re-entrant, so members that call other
 * locked members inside their own lock do not block.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAX
{
    internal class RuntimeManager
    {
        /// <summary>
        /// Static, so one lock is shared by every RuntimeManager instance, and two instances
        /// serialize against each other as well as threads on one instance.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// The SKU string decides IsGaming and the default hotkey and radar settings chosen in
        /// LoadRuntimeConfig.
        /// </summary>
        public RuntimeManager(string sku)
        {
            SKU = sku;
        }

        public void LoadRuntimeConfig(EndpointFormFactor curFormFactor, string operatorName)
        {
            _runtimeFile = Util.GetRuntimeXmlFile(curFormFactor);
            // A null result from LoadObj means there is no usable configuration, and the branch
            // below builds one from scratch.
            _runtimeCfg = RuntimeConfig.LoadObj(_runtimeFile);
            if (null == _runtimeCfg)
            {
                // Defaults are applied only to a newly created configuration; an existing file
                // keeps its own auto-switch, hotkey and radar values.
                _runtimeCfg = new RuntimeConfig();

                // Auto-switch is turned on by default only for this one operator name.
                if (operatorName == "galvorio")
                {
                    _runtimeCfg.AutoSwitchEnabled = true;
                }

                // Gaming devices have HotKey as default
                if (SKU == SKU_20.Gaming.ToStrEx() || SKU == SKU_20.FentetiaAtmosSpeakerSystemForGaming.ToStrEx())
                {
                    // Both gaming SKUs get a radar hotkey and a radar settings list with
                    // RadarEnabled stored as "0"; other SKUs leave both lists as the new
                    // RuntimeConfig created them.
                    _runtimeCfg.HotkeyConfig = new List<Setting>()
                    {
                        new Setting(HotkeyType.RadarEnable.ToStrEx() , "CTRL+SHIFT+O" ),
                    };
                    _runtimeCfg.RadarConfig = new List<Setting>()
                    {
                        new Setting(ConstStrs.RadarEnabled ,  "0" ),
                        new Setting(ConstStrs.RadarSize,  "1.0" ),
                        new Setting(ConstStrs.RadarTransparency,  "1.0" ),
                        new Setting(ConstStrs.RadarPositionX,  "1.0" ),
                        new Setting(ConstStrs.RadarPositionY,  "0.0" ),
                    };
                }
                // Saving right away writes the file, so the next load finds it and skips these
                // defaults.
                SaveChanges();
            }
        }

        /// <summary>
        /// Writes the whole configuration to the file chosen in LoadRuntimeConfig and passes back
        /// RuntimeConfig.SaveObjToFile's result.
        /// </summary>
        private bool SaveChanges()
        {
            return RuntimeConfig.SaveObjToFile(_runtimeCfg, _runtimeFile);
        }

        /// <summary>
        /// Write-only; the file is rewritten only when the ID differs from the stored one.
        /// </summary>
        public string SystemID
        {
            set
            {
                lock (_lock)
                {
                    if (_runtimeCfg.SystemID != value)
                    {
                        _runtimeCfg.SystemID = value;
                        SaveChanges();
                    }
                }
            }
        }

        private string SKU { get; set; }

        private RuntimeConfig _runtimeCfg;
        private string _runtimeFile;

        public bool FentetiaEnable
        {
            get
            {
                lock (_lock)
                {
                    return _runtimeCfg.FentetiaEnabled;
                }
            }
            set
            {
                lock (_lock)
                {
                    // Assigning the current value is ignored and causes no save; the getter takes
                    // the same lock again, which re-entrancy allows.
                    if (FentetiaEnable != value)
                    {
                        _runtimeCfg.FentetiaEnabled = value;
                        SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// True when the selected sub-profile of the active main profile has at least one tune. If
        /// the main profile or sub-profile is missing, First throws; that exception, like a null
        /// ProfileList, is swallowed and the result is false. After RemoveSubProfileTunes nulls the
        /// list, this also reads false.
        /// </summary>
        public bool SubProfileDirty
        {
            get
            {
                lock (_lock)
                {
                    try
                    {
                        var mainProf = _runtimeCfg.ProfileList.First(t => t.Name == ActiveMainProfile);
                        if (null != mainProf.SubProfileList)
                        {
                            var prof = mainProf.SubProfileList.First(t => t.Name == mainProf.SelectedSubProfile);
                            if (null != prof.TuneList)
                            {
                                return prof.TuneList.Count > 0;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // NOP
                    }
                }
                return false;
            }
        }

        public string ActiveMainProfile
        {
            get
            {
                lock (_lock)
                {
                    return _runtimeCfg.SelectedMainProfile;
                }
            }
            set
            {
                lock (_lock)
                {
                    if (ActiveMainProfile == value)
                    {
                        return;
                    }
                    // Only the main profile that fits the SKU gets a ProfileItem: game on gaming
                    // SKUs, personalize on others. Any other value is still stored as
                    // SelectedMainProfile below, but no entry is made for it.
                    if ((value == MainProfileType.game.ToStrEx() && IsGaming())
                        || (value == MainProfileType.personalize.ToStrEx() && !IsGaming()))
                    {
                        if (null == _runtimeCfg.ProfileList)
                        {
                            _runtimeCfg.ProfileList = new List<ProfileItem>();
                        }
                        var prof = _runtimeCfg.ProfileList.FirstOrDefault(t => t.Name == value);
                        if (null == prof)
                        {
                            prof = new ProfileItem();
                            prof.Name = value;
                            _runtimeCfg.ProfileList.Add(prof);
                        }
                        if (null == prof.SelectedSubProfile)
                        {
                            // A new or unset entry starts on a default sub-profile: shooter for
                            // game, user1 for personalize. An entry that already has one keeps it,
                            // so switching back restores the last sub-profile chosen.
                            prof.SelectedSubProfile = value == MainProfileType.game.ToStrEx() ? SubProfileType.shooter.ToStrEx() : SubProfileType.user1.ToStrEx();
                        }
                    }

                    // Saved even when no entry was created, so SelectedMainProfile holds the last
                    // distinct value assigned.
                    _runtimeCfg.SelectedMainProfile = value;
                    SaveChanges();
                }
            }
        }

        public string ActiveSubProfile
        {
            get
            {
                lock (_lock)
                {
                    // Null is returned when no main profile is selected, no list exists, or the
                    // active main profile has no entry yet.
                    if (null != ActiveMainProfile && null != _runtimeCfg.ProfileList)
                    {
                        var prof = _runtimeCfg.ProfileList.FirstOrDefault(t => t.Name == ActiveMainProfile);
                        if (null != prof)
                        {
                            return prof.SelectedSubProfile;
                        }
                    }
                }
                return null;
            }
            set
            {
                if (ActiveSubProfile == value)
                {
                    return;
                }
                lock (_lock)
                {
                    // As with the main-profile setter, a sub-profile is stored only while the
                    // active main profile fits the SKU; otherwise the assignment is dropped
                    // without saving.
                    if (ActiveMainProfile == MainProfileType.game.ToStrEx() && IsGaming()
                           || ActiveMainProfile == MainProfileType.personalize.ToStrEx() && !IsGaming())
                    {
                        if (null == _runtimeCfg.ProfileList)
                        {
                            _runtimeCfg.ProfileList = new List<ProfileItem>();
                        }
                        // Creates the main entry if it is absent, so a sub-profile can be chosen
                        // before any tune exists.
                        var prof = _runtimeCfg.ProfileList.FirstOrDefault(t => t.Name == ActiveMainProfile);
                        if (null == prof)
                        {
                            prof = new ProfileItem();
                            prof.Name = ActiveMainProfile;
                            _runtimeCfg.ProfileList.Add(prof);
                        }
                        prof.SelectedSubProfile = value;
                        SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Same two SKUs as the default-hotkey check in LoadRuntimeConfig; it decides which main
        /// profile, game or personalize, the profile setters accept.
        /// </summary>
        public bool IsGaming()
        {
            return SKU == SKU_20.Gaming.ToStrEx() || SKU == SKU_20.FentetiaAtmosSpeakerSystemForGaming.ToStrEx();
        }

        // WARNING: for internal use only, to select the profile (main and sub-profile combination)
        internal string SelectedProfile
        {
            // Returns the main name alone when the main profile has no entry. Otherwise it returns
            // the full main-plus-sub name built by ProfNameUtil, which GetProfileInfo and
            // SetProfileInfo split again.
            get
            {
                lock (_lock)
                {
                    var profile = _runtimeCfg.SelectedMainProfile;
                    if (null != _runtimeCfg.ProfileList)
                    {
                        var prof = _runtimeCfg.ProfileList.FirstOrDefault(t => t.Name == profile);
                        if (null != prof)
                        {
                            profile = new ProfNameUtil(_runtimeCfg.SelectedMainProfile, prof.SelectedSubProfile).FullName;
                        }
                    }

                    return profile;
                }
            }
            // Unlike ActiveMainProfile and ActiveSubProfile, this setter applies no SKU check. Any
            // name is stored, and a name with a sub-profile part creates the main entry if needed.
            set
            {
                if (SelectedProfile == value)
                {
                    return;
                }
                lock (_lock)
                {
                    ProfNameUtil pu = new ProfNameUtil(value);
                    if (pu.HasSubProfile)
                    {
                        var mp = pu.MainName;
                        var sp = pu.SubName;
                        _runtimeCfg.SelectedMainProfile = mp;
                        if (null == _runtimeCfg.ProfileList)
                        {
                            _runtimeCfg.ProfileList = new List<ProfileItem>();
                        }
                        var prof = _runtimeCfg.ProfileList.FirstOrDefault(t => t.Name == mp);
                        if (null == prof)
                        {
                            prof = new ProfileItem();
                            prof.Name = mp;
                            _runtimeCfg.ProfileList.Add(prof);
                        }
                        prof.SelectedSubProfile = sp;
                    }
                    else
                    {
                        // A name without a sub-profile part changes only the main selection and
                        // leaves the entry's selected sub-profile as it was. The getter therefore
                        // still reports the full main-plus-sub name when that entry exists.
                        _runtimeCfg.SelectedMainProfile = value;
                    }
                    SaveChanges();
                }
            }
        }

        // Remove a parameter from current profile
        public bool RemoveTuneItem(string tuneName)
        {
            // When the main profile has a selected sub-profile, the tune is removed from that
            // sub-profile's list; otherwise it is removed from the main profile's own list. A
            // missing profile or list throws, and that is reported as false. An unknown tune name
            // makes Find return null, so Remove removes nothing; the method still saves and
            // returns true.
            lock (_lock)
            {
                try
                {
                    // fetch profile
                    var mainProf = _runtimeCfg.ProfileList.First(t => t.Name == ActiveMainProfile);
                    if (null != mainProf.SelectedSubProfile)
                    {
                        var prof = mainProf.SubProfileList.First(t => t.Name == mainProf.SelectedSubProfile);

                        prof.TuneList.Remove(prof.TuneList.Find((t) => t.Name == tuneName));
                    }
                    else
                    {
                        mainProf.TuneList.Remove(mainProf.TuneList.Find((t) => t.Name == tuneName));
                    }
                    SaveChanges();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Drops every tune of the active sub-profile by nulling its list, which makes
        /// SubProfileDirty false. False is returned when the profile path is missing.
        /// </summary>
        public bool RemoveSubProfileTunes()
        {
            lock (_lock)
            {
                try
                {
                    var mainProf = _runtimeCfg.ProfileList.First(t => t.Name == ActiveMainProfile);
                    var prof = mainProf.SubProfileList.First(t => t.Name == mainProf.SelectedSubProfile);
                    prof.TuneList = null;
                    SaveChanges();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Both go through SelectedProfile, so they act on the active sub-profile's tunes when one
        /// is selected and on the main profile's own tunes otherwise.
        /// </summary>
        public string GetSelectedProfileInfo(string tuneName)
        {
            return GetProfileInfo(SelectedProfile, tuneName);
        }

        public void SetSelectedProfileInfo(string tuneName, string tuneValue)
        {
            SetProfileInfo(SelectedProfile, tuneName, tuneValue);
        }

        /// <summary>
        /// A name with a sub-profile part is read from that sub-profile's TuneList, and other names
        /// from the main profile's TuneList. Any missing level returns null, and nothing is
        /// created.
        /// </summary>
        private string GetProfileInfo(string profile, string childName)
        {
            lock (_lock)
            {
                ProfNameUtil pu;
                if (null != _runtimeCfg.ProfileList)
                {
                    pu = new ProfNameUtil(profile);
                    if (pu.HasSubProfile)
                    {
                        var mp = pu.MainName;
                        var sp = pu.SubName;
                        var prof = _runtimeCfg.ProfileList.FirstOrDefault(t => t.Name == mp);
                        if (null != prof && null != prof.SubProfileList)
                        {
                            var sprof = prof.SubProfileList.FirstOrDefault(t => t.Name == sp);
                            if (null != sprof && null != sprof.TuneList)
                            {
                                var item = sprof.TuneList.FirstOrDefault(t => t.Name == childName);
                                if (null != item)
                                {
                                    return item.Value;
                                }
                            }
                        }
                    }
                    else
                    {
                        var prof = _runtimeCfg.ProfileList.FirstOrDefault(t => t.Name == profile);
                        if (null != prof && null != prof.TuneList)
                        {
                            var item = prof.TuneList.FirstOrDefault(t => t.Name == childName);
                            if (null != item)
                            {
                                return item.Value;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Creates each missing level on the way down before storing the value and saving:
        /// ProfileList, main entry, SubProfileList, sub entry, TuneList, then the Setting itself.
        /// For example, on an empty configuration, setting tune T under main M with sub-profile S
        /// leaves one ProfileItem M holding one SubProfileItem S with one Setting T. A main entry
        /// created here gets no SelectedSubProfile.
        /// </summary>
        private void SetProfileInfo(string profile, string childName, string value)
        {
            lock (_lock)
            {
                ProfNameUtil pu = new ProfNameUtil(profile);
                if (pu.HasSubProfile)
                {
                    var mp = pu.MainName;
                    var sp = pu.SubName;
                    if (null == _runtimeCfg.ProfileList)
                    {
                        _runtimeCfg.ProfileList = new List<ProfileItem>();
                    }
                    var prof = _runtimeCfg.ProfileList.FirstOrDefault(t => t.Name == mp);
                    if (null == prof)
                    {
                        prof = new ProfileItem();
                        prof.Name = mp;
                        _runtimeCfg.ProfileList.Add(prof);
                    }
                    if (null == prof.SubProfileList)
                    {
                        prof.SubProfileList = new List<SubProfileItem>();
                    }
                    var sprof = prof.SubProfileList.FirstOrDefault((t) => t.Name == sp);
                    if (null == sprof)
                    {
                        sprof = new SubProfileItem();
                        sprof.Name = sp;
                        prof.SubProfileList.Add(sprof);
                    }
                    if (null == sprof.TuneList)
                    {
                        sprof.TuneList = new List<Setting>();
                    }
                    var item = sprof.TuneList.FirstOrDefault(t => t.Name == childName);
                    if (null == item)
                    {
                        item = new Setting();
                        item.Name = childName;
                        sprof.TuneList.Add(item);
                    }
                    item.Value = value;
                    SaveChanges();
                }
                else
                {
                    if (null == _runtimeCfg.ProfileList)
                    {
                        _runtimeCfg.ProfileList = new List<ProfileItem>();
                    }
                    var prof = _runtimeCfg.ProfileList.FirstOrDefault(t => t.Name == profile);
                    if (null == prof)
                    {
                        prof = new ProfileItem();
                        prof.Name = profile;
                        _runtimeCfg.ProfileList.Add(prof);
                    }
                    if (null == prof.TuneList)
                    {
                        prof.TuneList = new List<Setting>();
                    }
                    var item = prof.TuneList.FirstOrDefault(t => t.Name == childName);
                    if (null == item)
                    {
                        item = new Setting();
                        item.Name = childName;
                        prof.TuneList.Add(item);
                    }
                    item.Value = value;
                    SaveChanges();
                }
            }
        }

        /// <summary>
        /// Only one peripheral is remembered; each call overwrites both the endpoint ID and the
        /// tuning file of the previous one.
        /// </summary>
        public void SetSelectedPeripheral(string endpointGuid, string tuningFileName)
        {
            lock (_lock)
            {
                if (_runtimeCfg.SelectedPeripheral == null)
                {
                    _runtimeCfg.SelectedPeripheral = new PeripheralInfo();
                }
                _runtimeCfg.SelectedPeripheral.EndpointUniqueID = endpointGuid;
                _runtimeCfg.SelectedPeripheral.TuningFileName = tuningFileName;
                SaveChanges();
            }
        }

        public string GetSelectedPeripheral(string endpointGuid)
        {
            lock (_lock)
            {
                // The tuning file is returned only when the stored endpoint ID matches; a
                // different endpoint, or none stored, gives null.
                if (_runtimeCfg.SelectedPeripheral != null && _runtimeCfg.SelectedPeripheral.EndpointUniqueID == endpointGuid)
                {
                    return _runtimeCfg.SelectedPeripheral.TuningFileName;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null for a null list or an unknown name; the radar and visualizer getters go
        /// through here.
        /// </summary>
        public string GetConfigValue(List<Setting> config, string configName)
        {
            lock (_lock)
            {
                if (null != config)
                {
                    var item = config.FirstOrDefault(t => t.Name == configName);
                    if (null != item)
                    {
                        return item.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The list is passed by ref so that a null list can be replaced by a new one that the
        /// caller's field then holds. C# cannot pass a property by ref, so callers pass
        /// RuntimeConfig fields. An existing name is updated in place, a new one is appended, and
        /// the whole configuration is saved.
        /// </summary>
        public void SetConfigValue(ref List<Setting> config, string configName, string value)
        {
            lock (_lock)
            {
                if (null == config)
                {
                    config = new List<Setting>();
                }
                var item = config.FirstOrDefault(t => t.Name == configName);
                if (null == item)
                {
                    item = new Setting();
                    config.Add(item);
                }
                item.Name = configName;
                item.Value = value;
                SaveChanges();
            }
        }

        public string GetRadarConfig(string configName)
        {
            lock (_lock)
            {
                // GetConfigValue takes this lock again, which re-entrancy allows.
                return GetConfigValue(_runtimeCfg.RadarConfig, configName);
            }
        }

        public void SetRadarConfig(string configName, string value)
        {
            lock (_lock)
            {
                // Passing the field itself lets SetConfigValue store a newly created list straight
                // into the configuration.
                SetConfigValue(ref _runtimeCfg.RadarConfig, configName, value);
            }
        }

        public string GetVisualizerConfig(string configName)
        {
            lock (_lock)
            {
                return GetConfigValue(_runtimeCfg.VisualizerConfig, configName);
            }
        }

        public void SetVisualizerConfig(string configName, string value)
        {
            lock (_lock)
            {
                SetConfigValue(ref _runtimeCfg.VisualizerConfig, configName, value);
            }
        }

        public string GetHotkeyConfig(string configName)
        {
            lock (_lock)
            {
                // Same lookup as GetConfigValue, done directly on the hotkey list; a null list or
                // unknown name gives null.
                if (null != _runtimeCfg.HotkeyConfig)
                {
                    var item = _runtimeCfg.HotkeyConfig.FirstOrDefault(t => t.Name == configName);
                    if (null != item)
                    {
                        return item.Value;
                    }
                }
            }
            return null;
        }

        /// <returns>Returns HotKeyType of the keys to unregister</returns>
        public int SetHotkeyConfig(string configName, string value)
        {
            lock (_lock)
            {
                if (null == _runtimeCfg.HotkeyConfig)
                {
                    _runtimeCfg.HotkeyConfig = new List<Setting>();
                }

                // Minus one means no other hotkey lost this key combination.
                int retVal = -1;

                // Clear existing item with same value
                var item = _runtimeCfg.HotkeyConfig.FirstOrDefault(t => t.Value == value);
                if (null != item)
                {
                    item.Value = "";
                    // Converting from String to HotKey Enum (HotKey name) to an Integer
                    retVal = item.Name.ToEnumEx(typeof(HotkeyType)).ToIntEx();
                }
                item = _runtimeCfg.HotkeyConfig.FirstOrDefault(t => t.Name == configName);
                if (null == item)
                {
                    item = new Setting();
                    _runtimeCfg.HotkeyConfig.Add(item);
                }
                item.Name = configName;
                item.Value = value;
                SaveChanges();

                return retVal;
            }
        }

        /// <summary>
        /// A newly created configuration turns this on only for the operator name checked in
        /// LoadRuntimeConfig. Assigning the current value causes no save.
        /// </summary>
        public bool AutoSwitchEnable
        {
            get
            {
                lock (_lock)
                {
                    return _runtimeCfg.AutoSwitchEnabled;
                }
            }
            set
            {
                lock (_lock)
                {
                    if (AutoSwitchEnable != value)
                    {
                        _runtimeCfg.AutoSwitchEnabled = value;
                        SaveChanges();
                    }
                }
            }
        }
    }
}
