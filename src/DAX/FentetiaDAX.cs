/*
 * Exposes audio-processing controls to COM clients as one object that implements six interfaces.
 * Nearly every member forwards to the shared DAXAPIImplement instance, and capability reporting is
 * the only part answered locally. The constructor or a later Initialize call gets a session id
 * from Login and keeps it in the id field. That id is passed on every write and on most basic
 * reads, while many of the newer reads take no id at all. Logout happens only in Uninitialize,
 * which the finalizer reaches when a session exists.
 */
using System;
using System.Runtime.InteropServices;

namespace DAX
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this class only through the interfaces it
    /// implements. The fixed Guid keeps its CLSID the same across builds.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("03E1BA78-2AA5-4E3A-A544-C72A17C242E1")]
    public class FentetiaDAX : IDAXManager, IDAXAdvanced, IDAXEndpoint, IDAXManager2, IDAXManager3, IDAXGame
    {
        /// <summary>
        /// Logs in at once with a fixed code, so a new COM object has a session if that login
        /// succeeds. The bool result is ignored, so on failure id stays 0 and every forwarded call
        /// passes 0 until Initialize succeeds.
        /// </summary>
        public FentetiaDAX()
        {
            Initialize("{00000000-0000-0000-0000-000000000000}");
        }

        /// <summary>
        /// Runs on the finalizer thread, so logout happens only when the object is collected, not
        /// at a time the caller chooses.
        /// </summary>
        ~FentetiaDAX()
        {
            Uninitialize();
        }

        /// <summary>
        /// The id check makes repeated calls harmless and skips Logout when no login ever
        /// succeeded. Clearing id afterwards keeps a second call from logging out the same session
        /// twice.
        /// </summary>
        private void Uninitialize()
        {
            if (id != 0)
            {
                apiObj.Logout(id);
                id = 0;
                _isFentetiaApp = false;
                _isDTTUser = false;
            }
        }

        //Activate the API by calling this. authCode is a 38-Byte string including '{' and '}'
        public bool Initialize(string authCode)
        {
            // Logs in before touching the current session. If Login returns 0, the method returns
            // false and the existing id and flags stay as they were.
            uint tempID = apiObj.Login(authCode);

            if (tempID != 0)
            {
                // A successful call on an object that already has a session replaces it. The old
                // id is logged out only after the new one is in hand.
                if (id != 0)
                {
                    apiObj.Logout(id);
                }

                id = tempID;
                // Both flags are read once per successful login and are not refreshed by any later
                // call.
                _isFentetiaApp = apiObj.IsFentetiaApp(id);
                _isDTTUser = apiObj.IsDTTUser(id);
            }
            else
            {
                return false;
            }

            return true;
        }

        #region "Basics Features"
        /// <summary>
        /// The setter passes true as a third argument, as the ActiveProfile setter does. The other
        /// toggles pass only id and value.
        /// </summary>
        public bool FentetiaEnable
        {
            get
            {
                return apiObj.GetFentetiaEnable(id);
            }
            set
            {
                apiObj.SetFentetiaEnable(id, value, true);
            }
        }

        public int ActiveProfile
        {
            get
            {
                // This read takes no session id, while the matching write passes id.
                return apiObj.GetActiveMainProfile();
            }

            set
            {
                apiObj.SetActiveMainProfile(id, value, true);
            }
        }

        /// <summary>
        /// This toggle and the three after it are ints, not bools, and each value passes through to
        /// the API unchanged.
        /// </summary>
        public int SurroundVirtualizerEnable
        {
            get
            {
                return apiObj.GetSurroundVirtualizerEnable(id);
            }
            set
            {
                apiObj.SetSurroundVirtualizerEnable(id, value);
            }
        }

        public int DialogEnhancerEnable
        {
            get
            {
                return apiObj.GetDialogEnhancerEnable(id);
            }

            set
            {
                apiObj.SetDialogEnhancerEnable(id, value);
            }
        }

        public int VolumeLevelerEnable
        {
            get
            {
                return apiObj.GetVolumeLevelerEnable(id);
            }

            set
            {
                apiObj.SetVolumeLevelerEnable(id, value);
            }
        }

        public int BassEnhancerEnable
        {
            get
            {
                return apiObj.GetBassEnhancerEnable(id);
            }

            set
            {
                apiObj.SetBassEnhancerEnable(id, value);
            }
        }

        /// <summary>
        /// The array is passed as is in both directions. Neither band count nor per-band limits are
        /// checked here; GetGEQMaximumRange reports the range.
        /// </summary>
        public int[] GEQLevels
        {
            get
            {
                return apiObj.GetGEQLevels(id);
            }

            set
            {
                apiObj.SetGEQLevels(id, value);
            }
        }

        public void ResetGEQ()
        {
            apiObj.ResetGEQ(id);
        }

        public int DeviceMode
        {
            get
            {
                return apiObj.GetDeviceMode(id);
            }
        }

        public int DeviceModeCount
        {
            get
            {
                return apiObj.GetDeviceModeCount(id);
            }
        }

        /// <summary>
        /// index goes to the API with no bounds check against DeviceModeCount, and the same holds
        /// for GetDeviceModeIcon.
        /// </summary>
        public string GetDeviceModeName(int index)
        {
            return apiObj.GetDeviceModeName(id, index);
        }

        public string GetDeviceModeIcon(int index)
        {
            return apiObj.GetDeviceModeIcon(id, index);
        }

        public string OperatorInfo
        {
            get
            {
                return apiObj.GetOperatorInfo(id);
            }
        }

        #region "Capabilities reporting"
        /// <summary>
        /// Does not ask the API. All thirteen flags are set to 1, so clients see every feature as
        /// available whatever the device supports.
        /// </summary>
        public void GetSystemCapabilities(
            out short MediaIntelligenceEnabled,
            out short VolumeLevelerEnabled,
            out short DialogEnchancerEnabled,
            out short VirtualBassEnabled,
            out short BassEnchancerEnabled,
            out short SpeakerVirtualizerEnabled,
            out short HeadphoneVirtualizerEnabled,
            out short GEQEnabled,
            out short IEQEnabled,
            out short AudioOptimizerEnabled,
            out short AudioRegulatorEnabled,
            out short SurroundDecoderEnabled,
            out short VolumeMaximizerEnabled
            )
        {
            MediaIntelligenceEnabled = 1;
            VolumeLevelerEnabled = 1;
            DialogEnchancerEnabled = 1;
            VirtualBassEnabled = 1;
            BassEnchancerEnabled = 1;
            SpeakerVirtualizerEnabled = 1;
            HeadphoneVirtualizerEnabled = 1;
            GEQEnabled = 1;
            IEQEnabled = 1;
            AudioOptimizerEnabled = 1;
            AudioRegulatorEnabled = 1;
            SurroundDecoderEnabled = 1;
            VolumeMaximizerEnabled = 1;
        }

        public int GetGEQMaximumRange()
        {
            return apiObj.GetGEQMaximumRange(id);
        }
        #endregion

        /// <summary>
        /// Registers for base events under this session. The Manager2, Manager3 and Game variants
        /// use the same API call, each with its own interface type.
        /// </summary>
        public void RegisterCallback(IDAXEvent callback)
        {
            apiObj.RegisterCallback(id, callback);
        }

        public void UnregisterCallback()
        {
            // The type argument has to be written out because there is no callback parameter to
            // infer it from.
            apiObj.UnregisterCallback<IDAXEvent>(id);
        }

        public int GetAPIProcessID()
        {
            return apiObj.GetAPIProcessID(id);
        }

        public int GetAPIStatus()
        {
            return apiObj.GetAPIStatus(id);
        }

        public void SetClientActive(int clientProcessID)
        {
            apiObj.SetClientActive(id, clientProcessID);
        }

        #region "Endpoint"
        public int EndpointCount
        {
            get
            {
                return apiObj.GetEndpointCount(id);
            }
        }

        /// <summary>
        /// Every out value is filled by the API's GetEndpointInfo; nothing is converted here.
        /// </summary>
        public void GetEndpointData(int index, out string friendlyName, out uint formFactor, out bool offloaded, out bool defaultDevice)
        {
            apiObj.GetEndpointInfo(id, index, out friendlyName, out formFactor, out offloaded, out defaultDevice);
        }

        public int PeripheralCount
        {
            get
            {
                return apiObj.GetPeripheralCount(id);
            }
        }

        /// <summary>
        /// brand, model and the raw deviceBitmap bytes all come from the API unchanged.
        /// </summary>
        public void GetPeripheralData(int index, out string brand, out string model, out byte[] deviceBitmap)
        {
            apiObj.GetPeripheralData(id, index, out brand, out model, out deviceBitmap);
        }

        /// <summary>
        /// The selection is made per endpoint. GetSelectedPeripheral reads it back by the same
        /// endpointIndex.
        /// </summary>
        public void SelectPeripheral(int endpointIndex, int periferalIndex)
        {
            apiObj.SelectPeripheral(id, endpointIndex, periferalIndex);
        }

        public int GetSelectedPeripheral(int endpointIndex)
        {
            return apiObj.GetSelectedPeripheral(id, endpointIndex);
        }
        #endregion

        #endregion

        #region "IManager2"
        /// <summary>
        /// SKU, DefaultUITheme and SubProfileDirty are plain properties of the API object and are
        /// read without a session id.
        /// </summary>
        public string SKU
        {
            get
            {
                return apiObj.SKU;
            }
        }

        public string DefaultUITheme
        {
            get
            {
                return apiObj.DefaultUITheme;
            }
        }

        public bool SubProfileDirty
        {
            get
            {
                return apiObj.SubProfileDirty;
            }
        }

        /// <summary>
        /// The read takes no session id and the write passes id. Most members below follow the same
        /// pattern, in this region and the next.
        /// </summary>
        public int ActiveSubProfile
        {
            get
            {
                return apiObj.GetActiveSubProfile();
            }
            set
            {
                apiObj.SetActiveSubProfile(id, value);
            }
        }

        public int IEQ
        {
            get
            {
                return apiObj.GetIEQ();
            }
            set
            {
                apiObj.SetIEQ(id, value);
            }
        }

        /// <summary>
        /// Float values pass straight through in both directions and are not clamped here.
        /// </summary>
        public float SurroundVirtualizerValue
        {
            get
            {
                return apiObj.GetSurroundVirtualizerValue();
            }
            set
            {
                apiObj.SetSurroundVirtualizerValue(id, value);
            }
        }

        public float DialogEnhancerValue
        {
            get
            {
                return apiObj.GetDialogEnhancerValue();
            }
            set
            {
                apiObj.SetDialogEnhancerValue(id, value);
            }
        }

        public float VolumeLevelerValue
        {
            get
            {
                return apiObj.GetVolumeLevelerValue();
            }
            set
            {
                apiObj.SetVolumeLevelerValue(id, value);
            }
        }

        /// <summary>
        /// ResetSubProfile and ResetIEQ both pass the session id.
        /// </summary>
        public void ResetSubProfile()
        {
            apiObj.ResetSubProfile(id);
        }

        public void ResetIEQ()
        {
            apiObj.ResetIEQ(id);
        }

        /// <summary>
        /// Uses the same generic API registration as RegisterCallback, with the Manager2 event
        /// interface as its type.
        /// </summary>
        public void RegisterCallback_Manager2(IDAXEvent_Manager2 callback)
        {
            apiObj.RegisterCallback(id, callback);
        }

        public void UnregisterCallback_Manager2()
        {
            apiObj.UnregisterCallback<IDAXEvent_Manager2>(id);
        }

        /// <summary>
        /// TuningVersion, TuningDate and OperatorName are read-only and are fetched without a
        /// session id.
        /// </summary>
        public string TuningVersion
        {
            get
            {
                return apiObj.GetTuningVersion();
            }
        }

        public string TuningDate
        {
            get
            {
                return apiObj.GetTuningDate();
            }
        }

        public string OperatorName
        {
            get
            {
                return apiObj.GetOperatorName();
            }
        }

        public bool AutoSwitchEnabled
        {
            get
            {
                return apiObj.GetAutoSwitchEnabled();
            }
            set
            {
                apiObj.SetAutoSwitchEnabled(id, value);
            }
        }
        #endregion

        #region "IManager3"

        /// <summary>
        /// Registration for Manager3 events, removed again by its own type in
        /// UnregisterCallback_Manager3.
        /// </summary>
        public void RegisterCallback_Manager3(IDAXEvent_Manager3 callback)
        {
            apiObj.RegisterCallback(id, callback);
        }

        public void UnregisterCallback_Manager3()
        {
            apiObj.UnregisterCallback<IDAXEvent_Manager3>(id);
        }

        /// <summary>
        /// Each radar setting is read without a session and written with id; nothing is cached in
        /// this class.
        /// </summary>
        public bool RadarEnable
        {
            get
            {
                return apiObj.GetRadarEnable();
            }
            set
            {
                apiObj.SetRadarEnable(id, value);
            }
        }

        public float RadarSize
        {
            get
            {
                return apiObj.GetRadarSize();
            }
            set
            {
                apiObj.SetRadarSize(id, value);
            }
        }

        public float RadarTransparency
        {
            get
            {
                return apiObj.GetRadarTransparency();
            }
            set
            {
                apiObj.SetRadarTransparency(id, value);
            }
        }

        public uint RadarSkin
        {
            get
            {
                return apiObj.GetRadarSkin();
            }
            set
            {
                apiObj.SetRadarSkin(id, value);
            }
        }

        public uint RadarMaxDirection
        {
            get
            {
                return apiObj.GetRadarMaxDirection();
            }
            set
            {
                apiObj.SetRadarMaxDirection(id, value);
            }
        }

        /// <summary>
        /// GetHotkey takes only the index. SetHotkey passes id and returns the API's int result
        /// unchanged.
        /// </summary>
        public string GetHotkey(int index)
        {
            return apiObj.GetHotkey(index);
        }

        public int SetHotkey(int index, string hotkey)
        {
            return apiObj.SetHotkey(id, index, hotkey);
        }

        /// <summary>
        /// Both coordinates come from a single API call. SetRadarPosition writes a pair back under
        /// id.
        /// </summary>
        public void GetRadarPosition(out float x, out float y)
        {
            apiObj.GetRadarPosition(out x, out y);
        }

        public void SetRadarPosition(float x, float y)
        {
            apiObj.SetRadarPosition(id, x, y);
        }

        public uint RadarRefreshRate
        {
            get
            {
                return apiObj.GetRadarRefreshRate();
            }
            set
            {
                apiObj.SetRadarRefreshRate(id, value);
            }
        }

        /// <summary>
        /// Both arrays come from the API as out values. GetSoundMap2 also returns a channel count
        /// with them.
        /// </summary>
        public void GetSoundMap(out int[] sectEdges, out int[] strengths)
        {
            apiObj.GetSoundMap(out sectEdges, out strengths);
        }

        public void GetSoundMap2(out int channelNum, out int[] sectEdges, out int[] strengths)
        {
            apiObj.GetSoundMap2(out channelNum, out sectEdges, out strengths);
        }

        public bool VisualizerEnable
        {
            get
            {
                return apiObj.GetVisualizerEnable();
            }
            set
            {
                apiObj.SetVisualizerEnable(id, value);
            }
        }

        public uint VisualizerRefreshRate
        {
            get
            {
                return apiObj.GetVisualizerRefreshRate();
            }
            set
            {
                apiObj.SetVisualizerRefreshRate(id, value);
            }
        }

        /// <summary>
        /// Each read calls the API again, so two reads may return different arrays.
        /// </summary>
        public int[] VisualizerData
        {
            get
            {
                return apiObj.GetVisualizerData();
            }
        }
        #endregion

        #region "IGame"
        /// <summary>
        /// Game events are registered and unregistered through the same generic API calls, keyed by
        /// IDAXEvent_Game.
        /// </summary>
        public void RegisterCallback_Game(IDAXEvent_Game callback)
        {
            apiObj.RegisterCallback(id, callback);
        }

        public void UnregisterCallback_Game()
        {
            apiObj.UnregisterCallback<IDAXEvent_Game>(id);
        }
        #endregion

        #region "Variables"
        /// <summary>
        /// Fetches the singleton on every access instead of keeping a reference, so all instances
        /// of this class talk to the same API object.
        /// </summary>
        private DAXAPIImplement apiObj
        {
            get
            {
                return DAXAPIImplement.GetInstance();
            }
        }
        /// <summary>
        /// Set in Initialize and cleared in Uninitialize, as is _isDTTUser below.
        /// </summary>
        private bool _isFentetiaApp;
        private bool _isDTTUser;
        /// <summary>
        /// Session handle returned by Login, where 0 means no session. Initialize and Uninitialize
        /// both test for 0 before calling Logout.
        /// </summary>
        private uint id;
        #endregion
    }
}
