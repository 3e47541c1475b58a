/*
 * Declares the interfaces that clients use to control audio processing. IDAXManager covers
 * processing on or off, main profiles, feature switches, the graphic equalizer and device modes.
 * The other interfaces add system capabilities, endpoints and peripherals, sub-profiles and tuning
 * information, the radar, hotkeys, the visualizer and game notifications. Each manager interface
 * pairs with its own callback interface and a register and unregister call. The tests show that a
 * change made through one client reaches only the callbacks that other clients registered, and
 * each callback receives the name of the changed member.
 */
namespace DAX
{
    public interface IDAXManager
    {
        /// <summary>
        /// The tests accept a GUID written in braces. They reject a braced string that is not a
        /// GUID and an unbraced GUID, and both rejections return false rather than throwing.
        /// </summary>
        bool Initialize(string authCode);

        bool FentetiaEnable { get; set; }
        int ActiveProfile { get; set; }
        int SurroundVirtualizerEnable { get; set; }
        int DialogEnhancerEnable { get; set; }
        int VolumeLevelerEnable { get; set; }
        int BassEnhancerEnable { get; set; }
        /// <summary>
        /// The tests set ten levels and read them back, and ResetGEQ returns them to the active
        /// profile's tuned levels.
        /// </summary>
        int[] GEQLevels { get; set; }
        void ResetGEQ();
        int DeviceMode { get; }
        int DeviceModeCount { get; }
        string GetDeviceModeName(int index);
        string GetDeviceModeIcon(int index);
        string OperatorInfo { get; }
        /// <summary>
        /// Changes made through this same client do not call the callback back; only changes made
        /// through other clients do.
        /// </summary>
        void RegisterCallback(IDAXEvent callback);
        void UnregisterCallback();
        int GetAPIProcessID();
        int GetAPIStatus();
        /// <summary>
        /// Once the given process has exited, the client stops receiving notifications, and
        /// registering its callback again does not bring them back.
        /// </summary>
        void SetClientActive(int clientProcessID);
    }

    public interface IDAXAdvanced
    {
        /// <summary>
        /// With the sample tuning, every flag comes back as 1.
        /// </summary>
        void GetSystemCapabilities(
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
            );
        int GetGEQMaximumRange();
    }

    public interface IDAXEndpoint
    {
        int EndpointCount { get; }
        /// <summary>
        /// Indexes follow the order in which the endpoints are enumerated. formFactor carries the
        /// EndpointFormFactor value, and offloaded is true for the endpoint that carries a DSP.
        /// </summary>
        void GetEndpointData(int index, out string friendlyName, out uint formFactor, out bool offloaded, out bool defaultDevice);
        int PeripheralCount { get; }
        void GetPeripheralData(int index, out string brand, out string model, out byte[] deviceBitmap);
        /// <summary>
        /// The selection is kept per endpoint, so choosing a peripheral on one endpoint leaves the
        /// others unchanged. The chosen peripheral's tuning is applied to that endpoint.
        /// </summary>
        void SelectPeripheral(int endpointIndex, int periferalIndex);
        /// <summary>
        /// Gives -1 when nothing has been selected on that endpoint.
        /// </summary>
        int GetSelectedPeripheral(int endpointIndex);
    }

    public interface IDAXManager2
    {
        string SKU { get; }
        string DefaultUITheme { get; }
        /// <summary>
        /// Turns true once a feature value of the active sub-profile changes, and false again after
        /// ResetSubProfile. Switching sub-profiles alone leaves it false.
        /// </summary>
        bool SubProfileDirty { get; }
        int ActiveSubProfile { get; set; }
        int IEQ { get; set; }
        /// <summary>
        /// This value and the next two are kept as whole numbers: 80.4 reads back as 80, and 11.6
        /// as 12.
        /// </summary>
        float SurroundVirtualizerValue { get; set; }
        float DialogEnhancerValue { get; set; }
        float VolumeLevelerValue { get; set; }
        void ResetSubProfile();
        void ResetIEQ();
        void RegisterCallback_Manager2(IDAXEvent_Manager2 callback);
        void UnregisterCallback_Manager2();
        string TuningVersion { get; }
        string TuningDate { get; }
        string OperatorName { get; }
        bool AutoSwitchEnabled { get; set; }
    }

    public interface IDAXManager3
    {
        void RegisterCallback_Manager3(IDAXEvent_Manager3 callback);
        void UnregisterCallback_Manager3();
        bool RadarEnable { get; set; }
        float RadarSize { get; set; }
        float RadarTransparency { get; set; }
        uint RadarSkin { get; set; }
        uint RadarMaxDirection { get; set; }
        string GetHotkey(int index);
        /// <summary>
        /// Returns -1 when no hotkey held the key before. Otherwise it returns the index of the
        /// hotkey that held it, which can be the same index.
        /// </summary>
        int SetHotkey(int index, string hotkey);
        void GetRadarPosition(out float x, out float y);
        void SetRadarPosition(float x, float y);
        uint RadarRefreshRate { get; set; }
        void GetSoundMap(out int[] sectEdges, out int[] strengths);
        /// <summary>
        /// The endpoint keeps edges and strengths in one array, and this call splits it in halves.
        /// channelNum was 2 for the two-channel speaker in the tests.
        /// </summary>
        void GetSoundMap2(out int channelNum, out int[] sectEdges, out int[] strengths);
        bool VisualizerEnable { get; set; }
        uint VisualizerRefreshRate { get; set; }
        /// <summary>
        /// Empty, not null, when the endpoint holds no data.
        /// </summary>
        int[] VisualizerData { get; }
    }

    public interface IDAXGame
    {
        /// <summary>
        /// A change such as RadarSize reaches this callback and the Manager3 callback alike.
        /// </summary>
        void RegisterCallback_Game(IDAXEvent_Game callback);
        void UnregisterCallback_Game();
    }

    /// <summary>
    /// The callbacks below are implemented by clients. name is the FentetiaDAX member through which
    /// another client made the change.
    /// </summary>
    public interface IDAXEvent
    {
        void OnChanged(string name);
    }

    public interface IDAXEvent_Manager2
    {
        void OnChanged(string name);
    }

    public interface IDAXEvent_Manager3
    {
        void OnChanged(string name);
    }

    public interface IDAXEvent_Game
    {
        void OnChanged(string name);
    }
}
