/*
 * Keeps the client sessions, one per successful Login, each holding its auth code, an optional
 * client process id and one callback per event interface. At construction it picks a tuning file,
 * enumerates the active render endpoints and builds a DAPControl for each one. It also selects the
 * default multimedia endpoint as current. Each setter writes through TuningFileManager or its
 * RuntimeManager, then usually calls ApplyTuning to push the recomputed parameters to the current
 * endpoint, and then notifies every other session. A single lock guards the sessions and the
 * current endpoint; it is re-entered by nested calls on the same thread.
 */
using MMDeviceAPILib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using ValleRio;

namespace DAX
{
    /// <summary>
    /// The one service object behind every FentetiaDAX: it keeps the client sessions, reads the
    /// tuning through TuningFileManager and pushes the result to the current endpoint's DAPControl.
    /// </summary>
    internal class DAXAPIImplement : IMMNotificationClient
    {
        public enum IEQType
        {
            IEQ_UNKNOWN,
            IEQ_OPEN,
            IEQ_RICH,
            IEQ_FOCUSED
        }

        public enum TuningStatus
        {
            MissedTuning,
            ValidTuning
        }

        private const uint DEVICE_STATE_ACTIVE = 0x1;
        private const uint STGM_READWRITE = 0x2;
        private const uint CLSCTX_ALL = 0x17;

        /// <summary>
        /// Lazy builds the instance on first GetInstance call, so endpoint enumeration and tuning
        /// loading happen then, once per process.
        /// </summary>
        private static readonly Lazy<DAXAPIImplement> _instance = new Lazy<DAXAPIImplement>(() => new DAXAPIImplement());

        public static DAXAPIImplement GetInstance()
        {
            return _instance.Value;
        }

        private class Session
        {
            public string AuthCode;
            public int ProcessID;
            public Dictionary<Type, object> Callbacks = new Dictionary<Type, object>();
        }

        /// <summary>
        /// Maps each event interface to the call that delivers OnChanged to a stored callback, so
        /// Notify&lt;T&gt; can invoke callbacks kept as plain objects.
        /// </summary>
        private static readonly Dictionary<Type, Action<object, string>> _onChanged = new Dictionary<Type, Action<object, string>>
        {
            { typeof(IDAXEvent), (c, name) => ((IDAXEvent)c).OnChanged(name) },
            { typeof(IDAXEvent_Manager2), (c, name) => ((IDAXEvent_Manager2)c).OnChanged(name) },
            { typeof(IDAXEvent_Manager3), (c, name) => ((IDAXEvent_Manager3)c).OnChanged(name) },
            { typeof(IDAXEvent_Game), (c, name) => ((IDAXEvent_Game)c).OnChanged(name) },
        };

        private readonly object _lock = new object();
        private readonly Dictionary<uint, Session> _sessions = new Dictionary<uint, Session>();
        /// <summary>
        /// Incremented before use, so the first session id is 1 and 0 is free to mean a failed
        /// login.
        /// </summary>
        private uint _lastID = 0;

        private readonly MMDeviceEnumerator _enumerator;
        private readonly List<FentetiaEndpointInfo> _endpoints = new List<FentetiaEndpointInfo>();
        /// <summary>
        /// Keyed by endpoint id; every entry in _endpoints has one, which CurrentDAP relies on.
        /// </summary>
        private readonly Dictionary<string, DAPControl> _dapControls = new Dictionary<string, DAPControl>();
        private FentetiaEndpointInfo _curEndpoint;

        private DAXAPIImplement()
        {
            // The driver package installs one speaker tuning file named after this PC's system ID;
            // without it the default tuning is used.
            var systemID = Directory.GetFiles(Path.Combine(Util.DataFolder, "Tuning"), "*.xml")
                .Select(Path.GetFileNameWithoutExtension)
                .FirstOrDefault(t => !t.Equals(ConstStrs.DefaultSystemID, StringComparison.OrdinalIgnoreCase))
                ?? ConstStrs.DefaultSystemID;
            TuningMgr = new TuningFileManager(systemID);
            // Headphone tuning files are mapped before any endpoint is selected, since
            // SetCurrentEndpoint below already asks the manager for tuning data.
            TuningMgr.MappingHeadphoneTuningFiles();

            _enumerator = new MMDeviceEnumerator();
            IMMDeviceCollection devices;
            _enumerator.EnumAudioEndpoints(EDataFlow.eRender, DEVICE_STATE_ACTIVE, out devices);
            uint count;
            devices.GetCount(out count);
            for (uint i = 0; i < count; i++)
            {
                IMMDevice device;
                devices.Item(i, out device);
                var info = new FentetiaEndpointInfo(device);
                IPropertyStore store;
                // Opened read-write because DAPControl writes tuning values into this store.
                device.OpenPropertyStore(STGM_READWRITE, out store);
                var dap = new DAPControl(info) { IsXmlVer_VLLDP12 = TuningMgr.IsXmlVer_VLLDP12, ApoPropStore = store };
                Guid iid = typeof(IFentetiaDspVlldp).GUID;
                object dsp;
                device.Activate(ref iid, CLSCTX_ALL, IntPtr.Zero, out dsp);
                // The as cast leaves dsp null when the device does not provide the DSP interface;
                // GetEndpointInfo reports such an endpoint as not offloaded.
                dap.dsp = dsp as IFentetiaDspVlldp;
                _endpoints.Add(info);
                _dapControls[info.EndpointID] = dap;
            }

            IMMDevice defaultDevice;
            _enumerator.GetDefaultAudioEndpoint(EDataFlow.eRender, ERole.eMultimedia, out defaultDevice);
            if (defaultDevice != null)
            {
                string id;
                defaultDevice.GetId(out id);
                // Selecting the endpoint also applies its tuning, so the current endpoint is
                // configured before any client calls in.
                SetCurrentEndpoint(id);
            }
            // Registered last, after the endpoint list and current endpoint exist, so a
            // default-device event never finds them half built.
            _enumerator.RegisterEndpointNotificationCallback(this);
        }

        public TuningFileManager TuningMgr { get; private set; }

        private RuntimeManager RuntimeMgr => TuningMgr.RuntimeMgr;

        private DAPControl CurrentDAP => _curEndpoint == null ? null : _dapControls[_curEndpoint.EndpointID];

        public void OnDefaultDeviceChanged(EDataFlow flow, ERole role, string pwstrDefaultDeviceId)
        {
            // Only the render multimedia role drives the current endpoint; capture and other roles
            // are ignored.
            if (flow == EDataFlow.eRender && role == ERole.eMultimedia)
            {
                SetCurrentEndpoint(pwstrDefaultDeviceId);
            }
        }

        private void SetCurrentEndpoint(string endpointID)
        {
            lock (_lock)
            {
                var endpoint = _endpoints.FirstOrDefault(t => t.EndpointID == endpointID);
                // Endpoints that appear after construction are not in the list, so switching to
                // one leaves the current endpoint unchanged.
                if (endpoint == null)
                {
                    return;
                }
                _curEndpoint = endpoint;
                // The manager is told the form factor and id first, so ApplyTuning reads the
                // tuning for the new endpoint.
                TuningMgr.UpdateEndpointStatus(endpoint.RealFormFactor, endpoint.EndpointID);
                ApplyTuning();
            }
        }

        private void ApplyTuning()
        {
            lock (_lock)
            {
                // Before any default endpoint has been found there is nowhere to send tuning, and
                // the call does nothing.
                if (_curEndpoint == null)
                {
                    return;
                }
                var llcp = new DAPParameters();
                DAPParameters_VLLDP vlldp = null;
                TuningMgr.GetDAPTuningData(ref llcp);
                // vlldp starts as null and is filled through the ref parameter; both parameter
                // sets go to the DAPControl in one Update.
                TuningMgr.GetDAPTuningData_VLLDP(ref vlldp);
                CurrentDAP.Update(llcp, vlldp);
            }
        }

        #region Sessions
        public uint Login(string authCode)
        {
            Guid guid;
            // Accepts only the braced GUID form, 38 characters such as "{" + 32 hex digits with 4
            // dashes + "}"; null, other lengths or other formats return 0 and create no session.
            if (authCode == null || authCode.Length != 38 || !Guid.TryParseExact(authCode, "B", out guid))
            {
                return 0;
            }
            lock (_lock)
            {
                _sessions[++_lastID] = new Session { AuthCode = authCode };
                return _lastID;
            }
        }

        public void Logout(uint id)
        {
            lock (_lock)
            {
                _sessions.Remove(id);
            }
        }

        private Session GetSession(uint id)
        {
            lock (_lock)
            {
                Session session;
                _sessions.TryGetValue(id, out session);
                return session;
            }
        }

        public bool IsFentetiaApp(uint id)
        {
            var session = GetSession(id);
            // A session counts only when its stored code parses to a non-empty GUID.
            return session != null && Guid.Parse(session.AuthCode) != Guid.Empty;
        }

        public bool IsDTTUser(uint id)
        {
            var session = GetSession(id);
            // Exact, case-sensitive comparison with the tuning's unlock string; no match is
            // possible when that string is null.
            return session != null && TuningMgr.UnlockString != null && session.AuthCode == TuningMgr.UnlockString;
        }

        public void RegisterCallback<T>(uint id, T callback)
        {
            lock (_lock)
            {
                // GetSession takes the same lock again, which the monitor allows on the same
                // thread. A callback stored under the same T replaces the earlier one.
                var session = GetSession(id);
                if (session != null)
                {
                    session.Callbacks[typeof(T)] = callback;
                }
            }
        }

        public void UnregisterCallback<T>(uint id)
        {
            lock (_lock)
            {
                GetSession(id)?.Callbacks.Remove(typeof(T));
            }
        }

        public void SetClientActive(uint id, int clientProcessID)
        {
            lock (_lock)
            {
                var session = GetSession(id);
                if (session != null)
                {
                    // A nonzero process id lets Notify drop the session once that process is gone;
                    // sessions left at 0 are never pruned.
                    session.ProcessID = clientProcessID;
                }
            }
        }

        private static bool HasExited(int processID)
        {
            try
            {
                // GetProcessById throws ArgumentException when no process has that id, and that
                // case is treated as exited.
                using (var process = Process.GetProcessById(processID))
                {
                    return process.HasExited;
                }
            }
            catch (ArgumentException)
            {
                return true;
            }
        }

        /// <summary>
        /// Tells every other session's T callback that the member name was changed. Sessions whose
        /// client process has exited are logged out first.
        /// </summary>
        private void Notify<T>(uint callerID, string name)
        {
            List<object> callbacks;
            lock (_lock)
            {
                // The session list is copied with ToList before removals, since a Dictionary
                // cannot be changed while it is being enumerated.
                foreach (var exited in _sessions.Where(t => t.Value.ProcessID != 0 && HasExited(t.Value.ProcessID)).Select(t => t.Key).ToList())
                {
                    _sessions.Remove(exited);
                }
                // The caller is skipped, so a client is not told about its own change.
                callbacks = _sessions.Where(t => t.Key != callerID && t.Value.Callbacks.ContainsKey(typeof(T)))
                    .Select(t => t.Value.Callbacks[typeof(T)]).ToList();
            }
            // Callbacks run after the lock is released, so a slow callback does not block other
            // calls that need the lock.
            foreach (var callback in callbacks)
            {
                _onChanged[typeof(T)](callback, name);
            }
        }

        /// <summary>
        /// Radar changes go to both the Manager3 and the Game callbacks.
        /// </summary>
        private void NotifyRadar(uint callerID, string name)
        {
            Notify<IDAXEvent_Manager3>(callerID, name);
            Notify<IDAXEvent_Game>(callerID, name);
        }
        #endregion

        #region Profiles and tuning values
        public bool GetFentetiaEnable(uint id)
        {
            return RuntimeMgr.FentetiaEnable;
        }

        public void SetFentetiaEnable(uint id, bool value, bool notify)
        {
            RuntimeMgr.FentetiaEnable = value;
            ApplyTuning();
            if (notify)
            {
                // With notify false the value still changes and is applied, but no session is
                // told.
                Notify<IDAXEvent>(id, "FentetiaEnable");
            }
        }

        public int GetActiveMainProfile()
        {
            var profile = RuntimeMgr.ActiveMainProfile;
            // The stored name is parsed back to the enum, and its number is returned; for example
            // "game" gives 1. An unset profile gives -1.
            return profile == null ? -1 : profile.ToEnumEx(typeof(MainProfileType)).ToIntEx();
        }

        public void SetActiveMainProfile(uint id, int value, bool notify)
        {
            // An int outside the enum becomes its digits, for example 7 becomes "7", which
            // GetActiveMainProfile can still parse back.
            RuntimeMgr.ActiveMainProfile = ((MainProfileType)value).ToStrEx();
            ApplyTuning();
            if (notify)
            {
                Notify<IDAXEvent>(id, "ActiveProfile");
            }
        }

        public int GetActiveSubProfile()
        {
            var profile = RuntimeMgr.ActiveSubProfile;
            return profile == null ? -1 : profile.ToEnumEx(typeof(SubProfileType)).ToIntEx();
        }

        public void SetActiveSubProfile(uint id, int value)
        {
            RuntimeMgr.ActiveSubProfile = ((SubProfileType)value).ToStrEx();
            ApplyTuning();
            // Unlike the main profile setter, this setter always notifies, through the Manager2
            // callback.
            Notify<IDAXEvent_Manager2>(id, "ActiveSubProfile");
        }

        public bool SubProfileDirty => RuntimeMgr.SubProfileDirty;

        public void ResetSubProfile(uint id)
        {
            // Drops the sub-profile's tuning entries, so the profile's own tuning applies again.
            RuntimeMgr.RemoveSubProfileTunes();
            ApplyTuning();
            Notify<IDAXEvent_Manager2>(id, "ResetSubProfile");
        }

        public bool GetAutoSwitchEnabled()
        {
            return RuntimeMgr.AutoSwitchEnable;
        }

        public void SetAutoSwitchEnabled(uint id, bool value)
        {
            RuntimeMgr.AutoSwitchEnable = value;
            // Only a runtime flag; no tuning is reapplied.
            Notify<IDAXEvent_Manager2>(id, "AutoSwitchEnabled");
        }

        private int GetTuningInt(string tuningName)
        {
            // Convert.ToInt32 on the stored text parses it with the current culture and throws on
            // non-numeric text.
            return Convert.ToInt32(TuningMgr.GetDAPTuningValue(tuningName));
        }

        private float GetTuningFloat(string tuningName)
        {
            return Convert.ToSingle(TuningMgr.GetDAPTuningValue(tuningName), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Stores the value as the user's setting for the selected profile, applies the tuning and
        /// tells the other sessions through T.
        /// </summary>
        private void SetTuningValue<T>(uint id, string tuningName, string value, string memberName)
        {
            TuningMgr.SetRuntimeTuningValue(tuningName, value);
            ApplyTuning();
            Notify<T>(id, memberName);
        }

        private void ResetTuningValue<T>(uint id, string tuningName, string memberName)
        {
            // Removing the user's entry lets the profile's tuning value show again on the next
            // read.
            RuntimeMgr.RemoveTuneItem(tuningName);
            ApplyTuning();
            Notify<T>(id, memberName);
        }

        public int GetSurroundVirtualizerEnable(uint id)
        {
            return GetTuningInt("output-mode-partial-surround-virtualizer-enable");
        }

        public void SetSurroundVirtualizerEnable(uint id, int value)
        {
            SetTuningValue<IDAXEvent>(id, "output-mode-partial-surround-virtualizer-enable", value.ToString(), "SurroundVirtualizerEnable");
        }

        public int GetDialogEnhancerEnable(uint id)
        {
            return GetTuningInt("dialog-enhancer-enable");
        }

        public void SetDialogEnhancerEnable(uint id, int value)
        {
            SetTuningValue<IDAXEvent>(id, "dialog-enhancer-enable", value.ToString(), "DialogEnhancerEnable");
        }

        public int GetVolumeLevelerEnable(uint id)
        {
            return GetTuningInt("volume-leveler-enable");
        }

        public void SetVolumeLevelerEnable(uint id, int value)
        {
            SetTuningValue<IDAXEvent>(id, "volume-leveler-enable", value.ToString(), "VolumeLevelerEnable");
        }

        public int GetBassEnhancerEnable(uint id)
        {
            return GetTuningInt("bass-enhancer-enable");
        }

        public void SetBassEnhancerEnable(uint id, int value)
        {
            SetTuningValue<IDAXEvent>(id, "bass-enhancer-enable", value.ToString(), "BassEnhancerEnable");
        }

        // The three amounts are kept as whole numbers, the form GetDAPTuningData reads.
        public float GetSurroundVirtualizerValue()
        {
            return GetTuningFloat("surround-boost");
        }

        public void SetSurroundVirtualizerValue(uint id, float value)
        {
            // Math.Round uses banker's rounding, so 8.6 stores "9" and 2.5 stores "2".
            SetTuningValue<IDAXEvent_Manager2>(id, "surround-boost", ((int)Math.Round(value)).ToString(), "SurroundVirtualizerValue");
        }

        public float GetDialogEnhancerValue()
        {
            return GetTuningFloat("dialog-enhancer-amount");
        }

        public void SetDialogEnhancerValue(uint id, float value)
        {
            SetTuningValue<IDAXEvent_Manager2>(id, "dialog-enhancer-amount", ((int)Math.Round(value)).ToString(), "DialogEnhancerValue");
        }

        public float GetVolumeLevelerValue()
        {
            return GetTuningFloat("volume-leveler-amount");
        }

        public void SetVolumeLevelerValue(uint id, float value)
        {
            SetTuningValue<IDAXEvent_Manager2>(id, "volume-leveler-amount", ((int)Math.Round(value)).ToString(), "VolumeLevelerValue");
        }

        public int[] GetGEQLevels(uint id)
        {
            return Util.ConvertStringToIntArray(TuningMgr.GetDAPTuningValue("graphic-equalizer-bands"));
        }

        public void SetGEQLevels(uint id, int[] value)
        {
            // Stored as comma-joined text, for example {48,32,16} becomes "48,32,16"; GetGEQLevels
            // parses the same form back.
            SetTuningValue<IDAXEvent>(id, "graphic-equalizer-bands", String.Join(",", value), "GEQLevels");
        }

        public void ResetGEQ(uint id)
        {
            ResetTuningValue<IDAXEvent>(id, "graphic-equalizer-bands", "ResetGEQ");
        }

        public int GetGEQMaximumRange(uint id)
        {
            return TuningMgr.GEQRange;
        }

        public int GetIEQ()
        {
            IEQType type;
            // The stored preset name is looked up in IEQConstants; a name with no entry returns
            // IEQ_UNKNOWN (0).
            return (int)(TuningMgr.IEQConstants.TryGetValue(TuningMgr.GetDAPTuningValue("ieq-bands-set"), out type) ? type : IEQType.IEQ_UNKNOWN);
        }

        public void SetIEQ(uint id, int value)
        {
            // First throws InvalidOperationException when no preset maps to the given type, for
            // example IEQ_UNKNOWN unless it is listed.
            var preset = TuningMgr.IEQConstants.First(t => t.Value == (IEQType)value).Key;
            SetTuningValue<IDAXEvent_Manager2>(id, "ieq-bands-set", preset, "IEQ");
        }

        public void ResetIEQ(uint id)
        {
            ResetTuningValue<IDAXEvent_Manager2>(id, "ieq-bands-set", "ResetIEQ");
        }
        #endregion

        #region Device modes and system information
        public int GetDeviceModeCount(uint id)
        {
            return ConstStrs.OperatingModes.Length;
        }

        public string GetDeviceModeName(uint id, int index)
        {
            // An index outside 0..4 throws IndexOutOfRangeException.
            return ConstStrs.OperatingModes[index];
        }

        public string GetDeviceModeIcon(uint id, int index)
        {
            return ConstStrs.OperatingModes[index] + ".png";
        }

        public int GetDeviceMode(uint id)
        {
            // The current operating mode's position in OperatingModes, for example "tablet" gives
            // 2; a mode not in the list gives -1.
            return Array.IndexOf(ConstStrs.OperatingModes, TuningMgr.CurDevState.operatingMode);
        }

        public string GetOperatorInfo(uint id)
        {
            return TuningMgr.InstallOptions;
        }

        public string GetOperatorName()
        {
            return TuningMgr.Operator;
        }

        public string SKU => TuningMgr.SKU;

        public string DefaultUITheme => TuningMgr.DefaultUITheme;

        public string GetTuningVersion()
        {
            return TuningMgr.TuningVersion;
        }

        public string GetTuningDate()
        {
            return TuningMgr.TuningDate;
        }

        public int GetAPIProcessID(uint id)
        {
            // The id of the process hosting this service, not the client's.
            return Environment.ProcessId;
        }

        public int GetAPIStatus(uint id)
        {
            return (int)TuningMgr.CurTuningStatus;
        }
        #endregion

        #region Endpoints and peripherals
        public int GetEndpointCount(uint id)
        {
            return _endpoints.Count;
        }

        public void GetEndpointInfo(uint id, int index, out string friendlyName, out uint formFactor, out bool offloaded, out bool defaultDevice)
        {
            var endpoint = _endpoints[index];
            friendlyName = endpoint.FriendlyName;
            formFactor = (uint)endpoint.RealFormFactor;
            // Offloaded means the DSP interface was obtained for the endpoint during construction.
            offloaded = _dapControls[endpoint.EndpointID].dsp != null;
            // Default here means the current endpoint, which follows multimedia default changes
            // that are in the list.
            defaultDevice = endpoint == _curEndpoint;
        }

        public int GetPeripheralCount(uint id)
        {
            return TuningMgr.GetPeripheralCount();
        }

        public void GetPeripheralData(uint id, int index, out string brand, out string model, out byte[] deviceBitmap)
        {
            var data = TuningMgr.GetPeripheralData(index);
            brand = data.brand;
            model = data.model;
            deviceBitmap = data.deviceBitmap;
        }

        public void SelectPeripheral(uint id, int endpointIndex, int peripheralIndex)
        {
            var endpoint = _endpoints[endpointIndex];
            TuningMgr.SelectPeripheral(endpoint.EndpointID, peripheralIndex);
            // The choice is always stored, but tuning is pushed only when the peripheral belongs
            // to the endpoint being played to.
            if (endpoint == _curEndpoint)
            {
                ApplyTuning();
            }
            Notify<IDAXEvent>(id, "SelectPeripheral");
        }

        public int GetSelectedPeripheral(uint id, int endpointIndex)
        {
            return TuningMgr.GetPeripheralIndex(_endpoints[endpointIndex].EndpointID);
        }
        #endregion

        #region Radar, hotkeys and visualizer
        private static string ToConfig(float value)
        {
            // Invariant culture keeps the decimal point as ".", for example 0.5 stays "0.5", so
            // values read back the same on any locale.
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private float GetRadarFloat(string configName)
        {
            return Convert.ToSingle(RuntimeMgr.GetRadarConfig(configName), CultureInfo.InvariantCulture);
        }

        private void SetPropertyStoreInt(ref PropertyKey key, int value)
        {
            // With no current endpoint the value is kept only in the runtime config.
            CurrentDAP?.SetPropertyStoreInt(ref key, value);
        }

        public bool GetRadarEnable()
        {
            return RuntimeMgr.GetRadarConfig(ConstStrs.RadarEnabled) == "1";
        }

        public void SetRadarEnable(uint id, bool value)
        {
            RuntimeMgr.SetRadarConfig(ConstStrs.RadarEnabled, value ? "1" : "0");
            // Enable is written to the endpoint's property store as well as to the config; size,
            // transparency, skin and position stay in the config only.
            SetPropertyStoreInt(ref PropertyKeys.PKEY_DAX_SoundRadar_Enable, value ? 1 : 0);
            NotifyRadar(id, "RadarEnable");
        }

        public float GetRadarSize()
        {
            return GetRadarFloat(ConstStrs.RadarSize);
        }

        public void SetRadarSize(uint id, float value)
        {
            RuntimeMgr.SetRadarConfig(ConstStrs.RadarSize, ToConfig(value));
            NotifyRadar(id, "RadarSize");
        }

        public float GetRadarTransparency()
        {
            return GetRadarFloat(ConstStrs.RadarTransparency);
        }

        public void SetRadarTransparency(uint id, float value)
        {
            RuntimeMgr.SetRadarConfig(ConstStrs.RadarTransparency, ToConfig(value));
            NotifyRadar(id, "RadarTransparency");
        }

        public uint GetRadarSkin()
        {
            return Convert.ToUInt32(RuntimeMgr.GetRadarConfig(ConstStrs.RadarSkin));
        }

        public void SetRadarSkin(uint id, uint value)
        {
            RuntimeMgr.SetRadarConfig(ConstStrs.RadarSkin, value.ToString());
            NotifyRadar(id, "RadarSkin");
        }

        public uint GetRadarMaxDirection()
        {
            return Convert.ToUInt32(RuntimeMgr.GetRadarConfig(ConstStrs.RadarMaxDirection));
        }

        public void SetRadarMaxDirection(uint id, uint value)
        {
            RuntimeMgr.SetRadarConfig(ConstStrs.RadarMaxDirection, value.ToString());
            // Only Manager3 callbacks hear this change; Game callbacks are not told.
            Notify<IDAXEvent_Manager3>(id, "RadarMaxDirection");
        }

        public void GetRadarPosition(out float x, out float y)
        {
            x = GetRadarFloat(ConstStrs.RadarPositionX);
            y = GetRadarFloat(ConstStrs.RadarPositionY);
        }

        public void SetRadarPosition(uint id, float x, float y)
        {
            RuntimeMgr.SetRadarConfig(ConstStrs.RadarPositionX, ToConfig(x));
            RuntimeMgr.SetRadarConfig(ConstStrs.RadarPositionY, ToConfig(y));
            NotifyRadar(id, "RadarPosition");
        }

        public uint GetRadarRefreshRate()
        {
            return Convert.ToUInt32(RuntimeMgr.GetRadarConfig(ConstStrs.RadarRefreshRate));
        }

        public void SetRadarRefreshRate(uint id, uint value)
        {
            RuntimeMgr.SetRadarConfig(ConstStrs.RadarRefreshRate, value.ToString());
            SetPropertyStoreInt(ref PropertyKeys.PKEY_DAX_SoundRadar_Refresh_Rate, (int)value);
            Notify<IDAXEvent_Manager3>(id, "RadarRefreshRate");
        }

        /// <summary>
        /// The sound map holds the sector edges followed by the same number of strengths.
        /// </summary>
        public void GetSoundMap(out int[] sectEdges, out int[] strengths)
        {
            var map = CurrentDAP?.GetPropertyStoreIntArray(ref PropertyKeys.PKEY_DAX_SoundRadar_SoundMap) ?? new int[0];
            // With 6 values, the first 3 are edges and the last 3 are strengths; an odd length
            // such as 7 gives 3 edges and 4 strengths. No current endpoint gives two empty arrays.
            sectEdges = map.Take(map.Length / 2).ToArray();
            strengths = map.Skip(map.Length / 2).ToArray();
        }

        public void GetSoundMap2(out int channelNum, out int[] sectEdges, out int[] strengths)
        {
            // 0 when there is no current endpoint.
            channelNum = (int)(CurrentDAP?.ChannelNumber ?? 0);
            GetSoundMap(out sectEdges, out strengths);
        }

        public string GetHotkey(int index)
        {
            return RuntimeMgr.GetHotkeyConfig(((HotkeyType)index).ToStrEx());
        }

        public int SetHotkey(uint id, int index, string hotkey)
        {
            // Other sessions are notified whatever result the runtime manager returns.
            int ret = RuntimeMgr.SetHotkeyConfig(((HotkeyType)index).ToStrEx(), hotkey);
            Notify<IDAXEvent_Manager3>(id, "Hotkey");
            return ret;
        }

        public bool GetVisualizerEnable()
        {
            return RuntimeMgr.GetVisualizerConfig(ConstStrs.VisualizerEnabled) == "1";
        }

        public void SetVisualizerEnable(uint id, bool value)
        {
            RuntimeMgr.SetVisualizerConfig(ConstStrs.VisualizerEnabled, value ? "1" : "0");
            SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_VisEnable, value ? 1 : 0);
            Notify<IDAXEvent_Manager3>(id, "VisualizerEnable");
        }

        public uint GetVisualizerRefreshRate()
        {
            return Convert.ToUInt32(RuntimeMgr.GetVisualizerConfig(ConstStrs.VisualizerRefreshRate));
        }

        public void SetVisualizerRefreshRate(uint id, uint value)
        {
            RuntimeMgr.SetVisualizerConfig(ConstStrs.VisualizerRefreshRate, value.ToString());
            SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_VisRefreshRate, (int)value);
            Notify<IDAXEvent_Manager3>(id, "VisualizerRefreshRate");
        }

        public int[] GetVisualizerData()
        {
            return CurrentDAP?.GetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_VisData) ?? new int[0];
        }
        #endregion
    }
}
