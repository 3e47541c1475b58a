/*
 * Loads audio tuning values through a native tuning-file parser and serves them as parameter sets
 * for the current output device, with per-user runtime overrides applied first. The constructor
 * opens the speaker tuning file and reads its format version, settings, date and version. It then
 * builds a RuntimeManager from the settings' SKU and operator. Callers then list headphone files
 * with MappingHeadphoneTuningFiles, report the device with UpdateEndpointStatus and the mode with
 * UpdateOperatingMode, and read values through GetDAPTuningData, GetDAPTuningData_VLLDP or the
 * single-value getters. Parsed tuning text is cached in nested dictionaries the first time each
 * device and profile is read. Value reads and peripheral calls take m_locker;
 * UpdateEndpointStatus, UpdateOperatingMode and MappingHeadphoneTuningFiles do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace DAX
{
    #region Internal Class
    /// <summary>
    /// Owns the native handle of the speaker tuning file from construction until Dispose or
    /// finalization. Each headphone file is opened and closed within a single parse.
    /// </summary>
    internal class TuningFileManager : IDisposable
    {
        #region Function Import
        /// <summary>
        /// Opens a tuning file in the native parser and returns a handle. The parse calls below
        /// take that handle, and CloseTuningFile releases it.
        /// </summary>
        [DllImport("TuningFileParser.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr OpenTuningFile(string filename);

        [DllImport("TuningFileParser.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void CloseTuningFile(IntPtr p);

        /// <summary>
        /// Releases a text buffer returned by the native parser. The settings, date, version and
        /// tuning pointers read here are released with it after being copied into managed strings.
        /// </summary>
        [DllImport("TuningFileParser.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void FreeBuffer(IntPtr pBuf);

        [DllImport("TuningFileParser.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr ParseSettings(IntPtr pDoc);

        /// <summary>
        /// Returns CRLF-separated text for one endpoint, operating mode, brand, model and profile,
        /// or a null pointer when no block matches. Speaker calls pass an empty brand and model,
        /// and headphone calls pass an empty operating mode.
        /// </summary>
        [DllImport("TuningFileParser.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr ParseTuningData(IntPtr p, String endpoint, string operatingMode, String brand, String model, String profile);

        /// <summary>
        /// Fills the two caller-sized buffers with the brand and model read from a headphone file.
        /// The length arguments must match the StringBuilder capacities.
        /// </summary>
        [DllImport("TuningFileParser.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void GetBrandAndModel(string filename, StringBuilder brand, int brandLen, StringBuilder model, int modeLen);

        /// <summary>
        /// Returns the XML text of a named constant. IEQConstants uses it to map file strings back
        /// to IEQType values.
        /// </summary>
        [DllImport("TuningFileParser.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GetXmlConstantValue(string constantName);

        [DllImport("TuningFileParser.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetFormatVersion(string filename, StringBuilder version, int verLen);

        [DllImport("TuningFileParser.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr ParseTuningVersion(IntPtr pDoc);

        [DllImport("TuningFileParser.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr ParseTuningDate(IntPtr pDoc);
        #endregion

        #region Member Variables
        private bool m_disposed = false;
        /// <summary>
        /// Holds the user's runtime state, which this class reads and writes: the selected and
        /// active profiles, the FentetiaEnable flag, per-endpoint peripheral choices and per-name
        /// value overrides.
        /// </summary>
        private RuntimeManager m_runtimeManager;

        public RuntimeManager RuntimeMgr => m_runtimeManager;

        /// <summary>
        /// Filled lazily by IEQConstants. Null means it has not been built yet or the last build
        /// threw.
        /// </summary>
        public Dictionary<string, DAXAPIImplement.IEQType> _ieqConstants;
        #endregion

        /// <summary>
        /// Form factor, brand, model and operating mode. Together they select which cached tuning
        /// block every value read uses.
        /// </summary>
        public DeviceStateForTuning CurDevState = new DeviceStateForTuning();

        /// <summary>
        /// Guards the caches and the CurDevState reads. Monitor locks are reentrant, so the locked
        /// methods here can call each other, for example GetDAPTuningData calling
        /// GetDAPTuningValue.
        /// </summary>
        private object m_locker = new object();

        #region Speaker Tuning Members
        /// <summary>
        /// Speaker caches are keyed by operating mode, then profile, then tuning name. The LLCP map
        /// also holds the band frequency list under the key "frequency".
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, string>>> m_speakerLLCPTuning = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        private Dictionary<string, Dictionary<string, Dictionary<string, string>>> m_speakerVLLDPTuning = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        #endregion

        #region Headphone Tuning Members
        /// <summary>
        /// Headphone caches are keyed by brand, then model, then profile, then tuning name.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, string>>>> m_headphoneLLCPTuning = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, string>>>>();
        private Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, string>>>> m_headphoneVLLDPTuning = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, string>>>>();
        #endregion

        /// <summary>
        /// Key/value pairs from the file's settings block, filled in the constructor. Several
        /// getters index it directly and throw KeyNotFoundException when their key is absent.
        /// </summary>
        private Dictionary<string, string> m_settings = new Dictionary<string, string>();
        /// <summary>
        /// Native handle from OpenTuningFile. Every speaker parse reads through it, and Dispose
        /// closes it once.
        /// </summary>
        private IntPtr m_speakerTuningFile = IntPtr.Zero;
        private DAXAPIImplement.TuningStatus m_curTuningStatus = DAXAPIImplement.TuningStatus.MissedTuning;

        #region Multichannel Support Related
        /// <summary>
        /// One entry per headphone file found by MappingHeadphoneTuningFiles. The peripheral
        /// indexes used by the public methods are positions in this list.
        /// </summary>
        private List<HeadphoneTuningFileInfo> m_headphoneFiles = new List<HeadphoneTuningFileInfo>();
        /// <summary>
        /// Section headers in the parsed text. ParseTuningFromText reads each section from its
        /// header up to the next blank line.
        /// </summary>
        private static readonly string DAPStartString = "[tuning-cp] :\r\n";
        private static readonly string VLLDPStartString = "[tuning-vlldp] :\r\n";
        #endregion

        #region Channel NAME Mapping 
        /// <summary>
        /// Parallel arrays: position i names channel i in the gain maps. Older files use the gain_
        /// names, and version 3.3.0 files use the ch_NN names. Only ten channels are named.
        /// </summary>
        private string[] _oldChannelNames = new string[] { "gain_l", "gain_r", "gain_c", "gain_lfe", "gain_ls", "gain_rs", "gain_lrs", "gain_rrs", "gain_ltm", "gain_rtm" };
        private string[] _newChannelNames = new string[] { "ch_00", "ch_01", "ch_02", "ch_03", "ch_04", "ch_05", "ch_06", "ch_07", "ch_08", "ch_09" };
        #endregion

        /// <summary>
        /// Order matters here. The version flags are set first, then m_settings is filled, and only
        /// then is the runtime manager built, because SKU, Operator and DefaultProfile read both
        /// the flags and m_settings. A settings block without operator, or without sku for a
        /// non-HDAC file, makes the constructor throw.
        /// </summary>
        public TuningFileManager(string systemID)
        {
            // The default system ID marks the tuning as missing. Any other ID is reported as a
            // valid tuning.
            if (systemID == ConstStrs.DefaultSystemID)
            {
                m_curTuningStatus = DAXAPIImplement.TuningStatus.MissedTuning;
            }
            else
            {
                m_curTuningStatus = DAXAPIImplement.TuningStatus.ValidTuning;
            }

            string tuningFile = Util.GetSpeakerTuningXmlFile(systemID);
            StringBuilder version = new StringBuilder(100);
            GetFormatVersion(tuningFile, version, 100);

            TuningXmlVersion = version.ToString(); // HDAC Version Control
            // Dots are removed and the digits are compared as one number. "3.1.0" gives 310 and
            // counts as HDAC, while "3.3.0" gives 330 and does not. A version with any other
            // non-digit character makes int.Parse throw.
            IsXmlVer_HDAC = (int.Parse(TuningXmlVersion.Replace(".", "")) <= 310) ;
            IsXmlVer_VLLDP12 = TuningXmlVersion == "3.3.0";

            m_speakerTuningFile = OpenTuningFile(tuningFile);

            // The settings text is CRLF-separated "key=value" lines. The native buffer must go
            // back through FreeBuffer, not the managed allocator, also when parsing fails.
            IntPtr settingsBuffer = ParseSettings(m_speakerTuningFile);
            try
            {
                var stringSeparators = new string[] { "\r\n" };
                string settings = Marshal.PtrToStringAnsi(settingsBuffer);
                if (!String.IsNullOrEmpty(settings))
                {
                    foreach (string setting in settings.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // The split is limited to 2 parts, so a value may itself contain '='. A
                        // line with no '=' yields one part, and the next line throws out of the
                        // constructor.
                        var keyValue = setting.Split(new char[] { '=' }, 2);
                        m_settings[keyValue[0]] = keyValue[1];
                    }
                }
            }
            finally
            {
                FreeBuffer(settingsBuffer);
            }

            // Each native string is copied into a managed string before its buffer is freed.
            IntPtr ip = ParseTuningDate(m_speakerTuningFile);
            TuningDate = Marshal.PtrToStringAnsi(ip);
            FreeBuffer(ip);

            ip = ParseTuningVersion(m_speakerTuningFile);
            TuningVersion = Marshal.PtrToStringAnsi(ip);
            FreeBuffer(ip);

            // SKU and Operator are read here, so this must follow the settings parse and the HDAC
            // flag. Moved earlier, it throws KeyNotFoundException or picks the wrong SKU.
            m_runtimeManager = new RuntimeManager(SKU);

            // Only the "quavilor" operator loads runtime config per form factor. Every other
            // operator always loads the speaker configuration.
            var formFactor = (Operator.ToLower() == "quavilor" ? CurDevState.curFormFactor : EndpointFormFactor.Speakers);

            m_runtimeManager.LoadRuntimeConfig(formFactor, Operator.ToLower());
            m_runtimeManager.SystemID = systemID;
            // A runtime state with no saved profile falls back to the file's default_profile
            // setting.
            if (m_runtimeManager.SelectedProfile == null)
                m_runtimeManager.SelectedProfile = DefaultProfile;
        }

        ~TuningFileManager()
        {
            // The finalizer path also closes the native handle, since the GC does not release
            // unmanaged handles.
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // After the first call m_disposed is set, so a second Dispose does not close the
            // handle again.
            if (!m_disposed)
            {
                CloseTuningFile(m_speakerTuningFile);

                m_disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Once Dispose has closed the handle, the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        #region Informational Interface
        /// <summary>
        /// Records the new device, reloads the runtime config and resolves which headphone file
        /// supplies the brand and model. The search order is the peripheral saved for this
        /// endpoint, then the first file whose brand or model is "Default", then the first file.
        /// For headphones and headsets, MappingHeadphoneTuningFiles must already have found at
        /// least one file, or the list index throws ArgumentOutOfRangeException.
        /// </summary>
        public void UpdateEndpointStatus(EndpointFormFactor formFactor, string endpointUniqueID)
        {
            CurDevState.curFormFactor = formFactor;

            // This mirrors the constructor. The form factor reaches the runtime manager only for
            // the "quavilor" operator.
            var runtimeFormFactor = (Operator.ToLower() == "quavilor" ? CurDevState.curFormFactor : EndpointFormFactor.Speakers);
            m_runtimeManager.LoadRuntimeConfig(runtimeFormFactor, Operator.ToLower());
            if (m_runtimeManager.SelectedProfile == null)
                m_runtimeManager.SelectedProfile = DefaultProfile;

            if (CurDevState.curFormFactor == EndpointFormFactor.Headphones || CurDevState.curFormFactor == EndpointFormFactor.Headset)
            {
                var index = GetPeripheralIndex(endpointUniqueID);
                // GetPeripheralIndex returns -1 when the saved file name matches no entry or
                // nothing is saved.
                if (index < 0)
                {
                    index = m_headphoneFiles.FindIndex((t => t.brand == "Default" || t.model == "Default"));
                    if (index < 0)
                    {
                        index = 0;
                    }
                }
                HeadphoneTuningFileInfo headphoneFile = m_headphoneFiles[index];
                CurDevState.brand = headphoneFile.brand;
                CurDevState.model = headphoneFile.model;
            }
            else
            {
                // Speaker reads are keyed by operating mode and profile, so brand and model only
                // get fixed labels here.
                CurDevState.brand = "Generic";
                CurDevState.model = "Default";
            }
        }

        /// <summary>
        /// Only changes the key used by later speaker reads. Modes that are already cached are not
        /// parsed again.
        /// </summary>
        public void UpdateOperatingMode(string operatingMode)
        {
            CurDevState.operatingMode = operatingMode;
        }

        public string TuningXmlVersion { get; private set; }
        public string TuningVersion { get; private set; }
        public string TuningDate { get; private set; }
        

        /// <summary>
        /// Passed to the native parser as the endpoint name, so headsets read the same block as
        /// headphones.
        /// </summary>
        public string EndpointNameforXml => (CurDevState.curFormFactor == EndpointFormFactor.Headphones || CurDevState.curFormFactor == EndpointFormFactor.Headset) ? "headphone" : "internal_speaker";
        #region Setters
        public string OperatingMode { set => CurDevState.operatingMode = value; }
        #endregion

        /// <summary>
        /// When the FentetiaEnable flag is off, the profile is forced to "off". Otherwise HDAC files
        /// use the active main profile, and newer files use the user-selected profile.
        /// </summary>
        private string CurProfileForTuningXml
        {
            get
            {
                // Takes the lock itself, so it gives a consistent answer whether read inside or
                // outside the value getters.
                lock (m_locker)
                {
                    if (IsXmlVer_HDAC) {
                        return m_runtimeManager.FentetiaEnable ? m_runtimeManager.ActiveMainProfile : MainProfileType.off.ToString();
                    }
                    else {
                        return m_runtimeManager.FentetiaEnable ? m_runtimeManager.SelectedProfile : MainProfileType.off.ToString();
                    }                        
                }
            }
        }
        #region HDAC XML Version Control
        private bool IsXmlVer_HDAC { get; set; }

        public bool IsXmlVer_VLLDP12 { get; set; }

        private string[] ChannelNames
        {
            get
            {
                return (IsXmlVer_VLLDP12) ? _newChannelNames : _oldChannelNames;

            }
        }
        #endregion

        #region Getters
        #region About Runtime manager
        public string SKU
        {
            get
            {
                // HDAC files get the Mainstream SKU whatever their settings say. Newer files must
                // carry an sku key.
                return (IsXmlVer_HDAC) ? SKU_20.Mainstream.ToString() : m_settings["sku"];

            }

        }
        /// <summary>
        /// Lowered for the runtime form-factor choice, and used as-is in the headphone file name
        /// filter.
        /// </summary>
        public string Operator => m_settings["operator"];
        private string DefaultProfile => m_settings["default_profile"];
        #endregion

        public string DefaultUITheme
        {
            get
            {
                // HDAC files carry no UI theme, so the blue theme is fixed for them.
                return (IsXmlVer_HDAC) ? "blue" : m_settings["default_uitheme"];
            }
        }
        /// <summary>
        /// Throws if geq_maximum_range is absent or is not an integer.
        /// </summary>
        public int GEQRange => Convert.ToInt32(m_settings["geq_maximum_range"]);
        public string InstallOptions => m_settings["install_option"];
        public string UnlockString
        {
            get
            {
                if (m_settings.ContainsKey("security-key"))
                    return m_settings["security-key"];
                else
                    return null;
            }
        }

        /// <summary>
        /// Falls back to 5 APO instances when the file sets no count.
        /// </summary>
        public UInt32 MaxAPOInstance
        {
            get
            {
                if (m_settings.ContainsKey("max_apo_instance_count"))
                    return Convert.ToUInt32(m_settings["max_apo_instance_count"]);
                else
                    return 5; // default value;
            }
        }

        public string ActionOnRecording
        {
            get
            {
                if (m_settings.ContainsKey("capture_stream_detected"))
                    return m_settings["capture_stream_detected"];
                else
                    return null;
            }
        }

        /// <summary>
        /// Built on first read. Each IEQType except IEQ_UNKNOWN is looked up by name among the
        /// native constants, and the returned text becomes the key that maps back to the type.
        /// Types whose lookup yields a null pointer are left out. If any step throws, this read
        /// returns null and the next read tries again.
        /// </summary>
        public Dictionary<string, DAXAPIImplement.IEQType> IEQConstants
        {
            get
            {
                if (_ieqConstants == null)
                {
                    try
                    {
                        _ieqConstants = new Dictionary<string, DAXAPIImplement.IEQType>();
                        foreach (DAXAPIImplement.IEQType ieqType in Enum.GetValues(typeof(DAXAPIImplement.IEQType)))
                        {
                            if (ieqType == DAXAPIImplement.IEQType.IEQ_UNKNOWN)
                                continue;

                            string enumString = Marshal.PtrToStringAnsi(GetXmlConstantValue(ieqType.ToString()));
                            if (enumString != null)
                                _ieqConstants[enumString] = ieqType;
                        }
                    }
                    catch (Exception)
                    {
                        _ieqConstants = null;
                    }
                }

                return _ieqConstants;
            }
        }

        public DAXAPIImplement.TuningStatus CurTuningStatus => m_curTuningStatus;
        #endregion
        #endregion

        #region Multichannel Support
        /// <summary>
        /// Rebuilds the headphone list from files in the headphone folder named Headphone_Default_*
        /// or Headphone_&lt;Operator&gt;_*. For example, with operator "quavilor",
        /// Headphone_quavilor_A.xml and Headphone_Default_B.xml are kept and Headphone_other_C.xml
        /// is dropped. Values already cached for a brand and model are kept; only the file list
        /// changes.
        /// </summary>
        public void MappingHeadphoneTuningFiles()
        {
            int bufferSize = 255;
            m_headphoneFiles.Clear();

            var headphoneTuningFolder = Util.GetHeadphoneTuningFolder();
            var files = Directory.GetFiles(headphoneTuningFolder, "Headphone_*.xml").Where(p => p.StartsWith($"{headphoneTuningFolder}Headphone_Default_") || p.StartsWith($"{headphoneTuningFolder}Headphone_{Operator}_")).ToList();

            foreach (var file in files)
            {
                HeadphoneTuningFileInfo info = new HeadphoneTuningFileInfo();

                StringBuilder brand = new StringBuilder(bufferSize);
                StringBuilder model = new StringBuilder(bufferSize);
                // Brand and model are read from the file's content by the native parser, not from
                // its name. The 255-character buffers cap their length.
                GetBrandAndModel(file, brand, bufferSize, model, bufferSize);

                info.fileName = file;
                info.brand = brand.ToString();
                info.model = model.ToString();
                m_headphoneFiles.Add(info);
            }
        }
        #endregion

        /// <summary>
        /// Lookup order: a user runtime override first, unless onlyGetDefault is set or the
        /// FentetiaEnable flag is off. An empty override falls through to the parsed tuning file for
        /// the current device and profile.
        /// </summary>
        public string GetDAPTuningValue(string tuningName, bool onlyGetDefault = false)
        {
            lock (m_locker)
            {
                try
                {
                    string value = null;

                    if (!onlyGetDefault && m_runtimeManager.FentetiaEnable)
                    {
                        value = m_runtimeManager.GetSelectedProfileInfo(tuningName);
                    }

                    if (String.IsNullOrEmpty(value))
                    {
                        // Headsets and headphones read the brand/model cache. Every other form
                        // factor reads the operating-mode cache.
                        if (CurDevState.curFormFactor == EndpointFormFactor.Headphones || CurDevState.curFormFactor == EndpointFormFactor.Headset)
                        {
                            value = GetHeadphoneDAPTuningValue(CurDevState.brand, CurDevState.model, CurProfileForTuningXml, tuningName);
                        }
                        else
                        {
                            value = GetSpeakerDAPTuningValue(CurDevState.operatingMode, CurProfileForTuningXml, tuningName);
                        }
                    }

                    return value;
                }
                catch (Exception ex)
                {
                    // Any failure, such as a tuning name missing from the cache, is logged with
                    // its HResult and passed on to the caller.
                    ETWLogger.LOG_ERROR($"Failed to get tuning value for {tuningName} : [{ex.HResult}]{ex.Message}");
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Follows the same lookup order as GetDAPTuningValue but falls back to the [tuning-vlldp]
        /// section. Runtime overrides are read through the same GetSelectedProfileInfo call for
        /// both sections.
        /// </summary>
        public string GetVLLDPTuningValue(string tuningName, bool onlyGetDefault = false)
        {
            lock (m_locker)
            {
                try
                {
                    string value = null;

                    if (!onlyGetDefault && m_runtimeManager.FentetiaEnable)
                    {
                        value = m_runtimeManager.GetSelectedProfileInfo(tuningName);
                    }

                    if (String.IsNullOrEmpty(value))
                    {
                        if (CurDevState.curFormFactor == EndpointFormFactor.Headphones || CurDevState.curFormFactor == EndpointFormFactor.Headset)
                        {
                            value = GetHeadphoneVLLDPTuningValue(CurDevState.brand, CurDevState.model, CurProfileForTuningXml, tuningName);
                        }
                        else
                        {
                            value = GetSpeakerVLLDPTuningValue(CurDevState.operatingMode, CurProfileForTuningXml, tuningName);
                        }
                    }

                    return value;
                }
                catch (Exception ex)
                {
                    ETWLogger.LOG_ERROR($"Failed to get tuning value for {tuningName} : [{ex.HResult}]{ex.Message}");
                    throw ex;
                }
            }
        }
                
        /// <summary>
        /// The value is stored in the runtime manager's selected profile. Later reads return it
        /// unless onlyGetDefault is set or FentetiaEnable is off.
        /// </summary>
        public void SetRuntimeTuningValue(string tuneName, string value)
        {
            lock (m_locker)
            {
                m_runtimeManager.SetSelectedProfileInfo(tuneName, value);
            }
        }

        /// <summary>
        /// Parses on first use, then reads from the key the parse returns. That key can differ from
        /// the requested mode when the file has no block for that mode.
        /// </summary>
        private string GetSpeakerDAPTuningValue(string operatingMode, string profile, string tuningName)
        {
            string orientation = ParseSpeakerTuningFromFile(operatingMode, profile);
            return m_speakerLLCPTuning[orientation][profile][tuningName];
        }

        private string GetSpeakerVLLDPTuningValue(string operatingMode, string profile, string tuningName)
        {
            string orientation = ParseSpeakerTuningFromFile(operatingMode, profile);
            return m_speakerVLLDPTuning[orientation][profile][tuningName];
        }

        /// <summary>
        /// Fills the speaker caches for one mode and profile on first request and returns the cache
        /// key to read. If the file has no block for the requested mode, the other modes in
        /// ConstStrs.OperatingModes are tried in order. Example: with modes [A, B, C] and a request
        /// for B, the try order is B, A, C. If B yields a null pointer and A yields text, the text
        /// is stored under B, A is pointed at the same dictionary, and "A" is returned. A second
        /// request for B finds the profile cached and returns "B".
        /// </summary>
        private string ParseSpeakerTuningFromFile(string operatingMode, string profile)
        {
            string orientation;

                if (!m_speakerLLCPTuning.ContainsKey(operatingMode))
                {
                    m_speakerLLCPTuning.Add(operatingMode, new Dictionary<string, Dictionary<string, string>>());
                    m_speakerVLLDPTuning.Add(operatingMode, new Dictionary<string, Dictionary<string, string>>());
                }
               
                orientation = operatingMode;

                // The empty maps are added before parsing, so a mode and profile that give no data
                // are not parsed again on later calls.
                if (!m_speakerLLCPTuning[operatingMode].ContainsKey(profile))
                {                       
                    m_speakerLLCPTuning[operatingMode].Add(profile, new Dictionary<string, string>());
                    m_speakerVLLDPTuning[operatingMode].Add(profile, new Dictionary<string, string>());

                    // Moves the requested mode to the front and keeps the other modes in their
                    // configured order.
                    var preferenceList = ConstStrs.OperatingModes.ToList();
                    preferenceList.Remove(operatingMode);
                    preferenceList.Insert(0, operatingMode);

                    IntPtr ip = IntPtr.Zero;
                    do
                    {
                        orientation = preferenceList.First();

                        ETWLogger.LOG_INFO($"Try to find tuning data for: {EndpointNameforXml}, {orientation}, {profile}");
                        ip = ParseTuningData(m_speakerTuningFile, EndpointNameforXml, orientation, "", "", profile);
                        preferenceList.Remove(orientation);

                    } while (ip == IntPtr.Zero && preferenceList.Count > 0);

                    var stringSeparators = new string[] { "\r\n" };
                    string text = Marshal.PtrToStringAnsi(ip);

                    // When no mode has a block, null is returned and the empty maps stay in place.
                    if (string.IsNullOrEmpty(text))
                    {
                        return null;
                    }

                    // The band list is the text after "frequency=" up to its CRLF. For example,
                    // "frequency=47,141,234\r\n" stores "47,141,234".
                    var frequencyPrefixLength = ("frequency=").Length;
                    // The band frequency list is taken from the first "frequency=" line up to its
                    // CRLF. It is kept with the profile's values, so each device and profile keeps
                    // its own.
                    var frequencyIndex = text.IndexOf("frequency=") + frequencyPrefixLength;
                    var frequencyEndIndex = text.IndexOf("\r\n", frequencyIndex);
                    m_speakerLLCPTuning[operatingMode][profile]["frequency"] = text.Substring(frequencyIndex, frequencyEndIndex - frequencyIndex);

                    // One parsed text feeds both caches: [tuning-cp] values go to the LLCP map and
                    // [tuning-vlldp] values go to the VLLDP map.
                    ParseTuningFromText(stringSeparators, text, DAPStartString, m_speakerLLCPTuning[operatingMode][profile]);
                    ParseTuningFromText(stringSeparators, text, VLLDPStartString, m_speakerVLLDPTuning[operatingMode][profile]);

                    // Afterwards both keys refer to one dictionary object, so a profile added
                    // later under either key is seen under both.
                    if (operatingMode != orientation)
                    {
                        m_speakerLLCPTuning[orientation] = m_speakerLLCPTuning[operatingMode];
                        m_speakerVLLDPTuning[orientation] = m_speakerVLLDPTuning[operatingMode];
                    }

                    FreeBuffer(ip);
                }
            return orientation;
        }

        /// <summary>
        /// Copies one section of CRLF text into tuningMap. The section starts after startText and
        /// ends at the first blank line, or at the end of the text when no blank line follows.
        /// Example: "[tuning-cp] :\r\nregulator-enable=1\r\nsurround-boost=96\r\n\r\n[tuning-vlldp]
        /// :..." yields regulator-enable=1 and surround-boost=96. Existing keys are overwritten.
        /// </summary>
        private static void ParseTuningFromText(string[] stringSeparators, string tuningText, string startText, Dictionary<string, string> tuningMap)
        {
            var startIndex = tuningText.IndexOf(startText) + startText.Length;
            var endIndex = tuningText.IndexOf("\r\n\r\n", startIndex);
            string configString = null;
            if (endIndex == -1)
            {
                configString = tuningText.Substring(startIndex);
            }
            else
            {
                configString = tuningText.Substring(startIndex, endIndex - startIndex);
            }

            foreach (string tuningSetting in configString.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries))
            {
                // Unlike the settings parser, this split has no limit, so a value keeps only the
                // text between the first and second '='. A line with no '=' throws
                // IndexOutOfRangeException.
                var keyValue = tuningSetting.Split(new char[] { '=' });
                tuningMap[keyValue[0]] = keyValue[1];
            }
        }

        /// <summary>
        /// Parses on first use for the brand, model and profile, then indexes the cache. An unknown
        /// tuning name throws KeyNotFoundException.
        /// </summary>
        private string GetHeadphoneDAPTuningValue(string brand, string model, string profile, string tuningName)
        {
            ParseHeadphoneTuningFromFile(brand, model, profile);
            return m_headphoneLLCPTuning[brand][model][profile][tuningName];
        }

        private string GetHeadphoneVLLDPTuningValue(string brand, string model, string profile, string tuningName)
        {
            ParseHeadphoneTuningFromFile(brand, model, profile);
            return m_headphoneVLLDPTuning[brand][model][profile][tuningName];
        }

        /// <summary>
        /// Fills the headphone caches for one brand, model and profile on first request. The
        /// matching headphone file is opened only for this parse and closed on both exit paths. The
        /// brand and model pair must exist in m_headphoneFiles, or the file lookup throws
        /// NullReferenceException. The operating mode is passed empty, so brand and model alone
        /// select the block.
        /// </summary>
        private void ParseHeadphoneTuningFromFile(string brand, string model, string profile)
        {
            if (!m_headphoneLLCPTuning.ContainsKey(brand))
            {
                m_headphoneLLCPTuning.Add(brand, new Dictionary<string, Dictionary<string, Dictionary<string, string>>>());
                m_headphoneVLLDPTuning.Add(brand, new Dictionary<string, Dictionary<string, Dictionary<string, string>>>());
            }

            if (!m_headphoneLLCPTuning[brand].ContainsKey(model))
            {
                m_headphoneLLCPTuning[brand].Add(model, new Dictionary<string, Dictionary<string, string>>());
                m_headphoneVLLDPTuning[brand].Add(model, new Dictionary<string, Dictionary<string, string>>());
            }

            // As for speakers, the empty maps are added before parsing, so a profile that yields
            // no text is not parsed again.
            if (!m_headphoneLLCPTuning[brand][model].ContainsKey(profile))
            {
                m_headphoneLLCPTuning[brand][model].Add(profile, new Dictionary<string, string>());
                m_headphoneVLLDPTuning[brand][model].Add(profile, new Dictionary<string, string>());

                var hfile = OpenTuningFile(m_headphoneFiles.Find(p => p.brand == brand && p.model == model).fileName);
                    
                var ip = ParseTuningData(hfile, EndpointNameforXml, "", brand, model, profile);

                var stringSeparators = new string[] { "\r\n" };
                string text = Marshal.PtrToStringAnsi(ip);

                if (String.IsNullOrEmpty(text))
                {
                    CloseTuningFile(hfile);
                    return;
                }

                // Same band-list extraction as the speaker path. The list is stored only in the
                // LLCP map.
                var frequencyPrefixLength = ("frequency=").Length;
                var frequencyIndex = text.IndexOf("frequency=") + frequencyPrefixLength;
                var frequencyEndIndex = text.IndexOf("\r\n", frequencyIndex);
                m_headphoneLLCPTuning[brand][model][profile]["frequency"] = text.Substring(frequencyIndex, frequencyEndIndex - frequencyIndex);

                ParseTuningFromText(stringSeparators, text, DAPStartString, m_headphoneLLCPTuning[brand][model][profile]);
                ParseTuningFromText(stringSeparators, text, VLLDPStartString, m_headphoneVLLDPTuning[brand][model][profile]);

                FreeBuffer(ip);
                    
                CloseTuningFile(hfile);
            }
        }

        /// <summary>
        /// Fills the processing parameters for the current device and profile. The band
        /// frequencies come from the file's block for them, never from a user value.
        /// </summary>
        public void GetDAPTuningData(ref DAPParameters dParam)
        {
            // Holding the lock across every read keeps CurDevState and the profile fixed for the
            // whole parameter set. Each GetDAPTuningValue call re-enters the lock.
            lock (m_locker)
            {
                ETWLogger.LOG_INFO($"Get tuning data : Endpoint - {(EndpointNameforXml)}, Profile - {CurProfileForTuningXml}, Brand - {CurDevState.brand}, Model - {CurDevState.model}, Operating Mode - {CurDevState.operatingMode}");

                dParam.AudioOptimizerEnable = Convert.ToInt32(GetDAPTuningValue("audio-optimizer-enable"));
                // This one band list sets the frequencies, and through their length the band
                // counts, for the audio optimizer, graphic EQ, IEQ, process optimizer and
                // regulator.
                var AoBandsFreq = Util.ConvertStringToUIntArray(GetDAPTuningValue("frequency", true));

                #region AudioOptimizer
                dParam.AudioOptimizerBandsFreq = AoBandsFreq;
                // SplitGains results are indexed by channel name and give the channel count.
                // ChannelNames maps each index to the name used by this file version, so at most
                // ten channels can be read.
                var AudioOptimizerGains = Util.SplitGains(GetDAPTuningValue("audio-optimizer-bands"));

                // The jagged array is created only when the caller passes none; an existing array
                // is refilled in place.
                if (dParam.AudioOptimizerBandsGains == null)
                    dParam.AudioOptimizerBandsGains = new int[AudioOptimizerGains.Count][];

                for (var channelIndex = 0; channelIndex < AudioOptimizerGains.Count; channelIndex++)
                {
                    dParam.AudioOptimizerBandsGains[channelIndex] = Util.ConvertStringToIntArray(AudioOptimizerGains[ChannelNames[channelIndex]]);
                }
                dParam.AudioOptimizerBandsCount = Convert.ToUInt32(dParam.AudioOptimizerBandsFreq.Length);
                #endregion

                #region BassEnhancer
                dParam.BassEnhancerEnable = Convert.ToInt32(GetDAPTuningValue("bass-enhancer-enable"));
                dParam.BassEnhancerBoost = Convert.ToInt32(GetDAPTuningValue("bass-enhancer-boost"));
                dParam.BassEnhancerCutoffFrequency = Convert.ToUInt32(GetDAPTuningValue("bass-enhancer-cutoff-frequency"));
                dParam.BassEnhancerWidth = Convert.ToInt32(GetDAPTuningValue("bass-enhancer-width"));
                #endregion

                #region BassExtraction
                dParam.BassExtractionEnable = Convert.ToInt32(GetDAPTuningValue("bass-extraction-enable"));
                dParam.BassExtractionCutoffFrequency = Convert.ToUInt32(GetDAPTuningValue("bass-extraction-cutoff-frequency"));
                #endregion

                dParam.CalibrationBoost = Convert.ToInt32(GetDAPTuningValue("calibration-boost"));
                
                #region DialogEnhancer
                dParam.DeEnable = Convert.ToInt32(GetDAPTuningValue("dialog-enhancer-enable"));
                dParam.DeAmount = Convert.ToInt32(GetDAPTuningValue("dialog-enhancer-amount"));
                dParam.DeDucking = Convert.ToInt32(GetDAPTuningValue("dialog-enhancer-ducking"));
                #endregion

                #region GraphicEqualizer
                dParam.GraphicEqualizerEnable = Convert.ToInt32(GetDAPTuningValue("graphic-equalizer-enable"));
                dParam.GraphicEqualizerBandsFreq = AoBandsFreq;
                dParam.GraphicEqualizerBandsGains = Util.ConvertStringToIntArray(GetDAPTuningValue("graphic-equalizer-bands"));
                dParam.GraphicEqualizerBandsCount = Convert.ToUInt32(dParam.GraphicEqualizerBandsFreq.Length);
                #endregion

                dParam.HeightFilterMode = Convert.ToInt32(GetDAPTuningValue("height-filter-mode"));
                #region IeqBandsSet
                dParam.IeqEnable = Convert.ToInt32(GetDAPTuningValue("ieq-enable"));
                dParam.IeqAmount = Convert.ToInt32(GetDAPTuningValue("ieq-amount"));
                dParam.IeqBandsCenters = AoBandsFreq;
                dParam.IeqBandsTargets = Util.ConvertStringToIntArray(GetDAPTuningValue("ieq-bands-set"));
                dParam.IeqBandsCount = Convert.ToUInt32(dParam.IeqBandsCenters.Length);
                #endregion

                #region Mi2 Steering
                dParam.Mi2dialogEnhancerSteeringEnable = Convert.ToInt32(GetDAPTuningValue("mi-dialog-enhancer-steering-enable"));
                dParam.Mi2dvLevelerSteeringEnable = Convert.ToInt32(GetDAPTuningValue("mi-dv-leveler-steering-enable"));
                dParam.Mi2ieqSteeringEnable = Convert.ToInt32(GetDAPTuningValue("mi-ieq-steering-enable"));
                dParam.Mi2surroundCompressorSteeringEnable = Convert.ToInt32(GetDAPTuningValue("mi-surround-compressor-steering-enable"));
                dParam.Mi2virtSteeringEnable = Convert.ToInt32(GetDAPTuningValue("mi-virt-steering-enable"));
                #endregion

                #region ProcessOptimizer
                dParam.ProcessOptimizerEnable = Convert.ToInt32(GetDAPTuningValue("process-optimizer-enable"));
                dParam.ProcessOptimizerBandsFreq = AoBandsFreq;
                var processOptimizerGains = Util.SplitGains(GetDAPTuningValue("process-optimizer-bands"));

                string gainslist = "";
                // All channels are flattened into one comma list. Example: ch_00 "1,2" and ch_01
                // "3,4" build "1,2,3,4,", and removing the trailing comma gives [1, 2, 3, 4]. With
                // no channels the string is empty and Remove throws.
                for (var channelIndex = 0; channelIndex < processOptimizerGains.Count; channelIndex++)
                {
                    gainslist += processOptimizerGains[ChannelNames[channelIndex]] + ",";
                }
                gainslist = gainslist.Remove(gainslist.Length - 1);

                dParam.ProcessOptimizerBandsGains = Util.ConvertStringToIntArray(gainslist);
                dParam.ProcessOptimizerBandsCount = Convert.ToUInt32(dParam.ProcessOptimizerBandsFreq.Length);
                #endregion

                #region Regulator
                dParam.RegulatorEnable = Convert.ToInt32(GetDAPTuningValue("regulator-enable"));
                dParam.RegulatorSpeakerDistortionEnable = Convert.ToInt32(GetDAPTuningValue("regulator-speaker-dist-enable"));
                dParam.RegulatorOverdrive = Convert.ToInt32(GetDAPTuningValue("regulator-overdrive"));
                dParam.RegulatorRelaxationAmount = Convert.ToInt32(GetDAPTuningValue("regulator-relaxation-amount"));
                dParam.RegulatorTimbrePreservation = Convert.ToInt32(GetDAPTuningValue("regulator-timbre-preservation"));

                // regulator-tuning holds three named lists, threshold_low, threshold_high and
                // isolated_band, read by those keys below.
                var regulatorTuning = Util.SplitGains(GetDAPTuningValue("regulator-tuning"));
                dParam.RegulatorTuningBandCenters = AoBandsFreq;
                dParam.RegulatorTuningLowThresholds = Util.ConvertStringToIntArray(regulatorTuning["threshold_low"]);
                dParam.RegulatorTuningHighThresholds = Util.ConvertStringToIntArray(regulatorTuning["threshold_high"]);
                dParam.RegulatorTuningIsolatedBands = Util.ConvertStringToIntArray(regulatorTuning["isolated_band"]);

                dParam.RegulatorTuningBandsCount = Convert.ToUInt32(dParam.RegulatorTuningBandCenters.Length);
                #endregion

                #region SurroundBoost, SurroundDecoder, Virtualizer
                dParam.SurroundBoost = Convert.ToInt32(GetDAPTuningValue("surround-boost"));
                dParam.SurroundDecoderEnable = Convert.ToInt32(GetDAPTuningValue("surround-decoder-enable"));
                dParam.SurroundVirtualizerEnable = Convert.ToInt32(GetDAPTuningValue("output-mode-partial-surround-virtualizer-enable"));
                dParam.HeightVirtualizerEnable = Convert.ToInt32(GetDAPTuningValue("output-mode-partial-height-virtualizer-enable"));
                dParam.VirtualizerFrontSpeakerAngle = Convert.ToUInt32(GetDAPTuningValue("virtualizer-front-speaker-angle"));
                dParam.VirtualizerHeightSpeakerAngle = Convert.ToUInt32(GetDAPTuningValue("virtualizer-height-speaker-angle"));
                dParam.VirtualizerSurroundSpeakerAngle = Convert.ToUInt32(GetDAPTuningValue("virtualizer-surround-speaker-angle"));
                #endregion

                #region VolmaxBoost, VolumeLeveler, VolumeModeler
                dParam.VolmaxBoost = Convert.ToInt32(GetDAPTuningValue("volmax-boost"));
                dParam.VolumeLevelerEnable = Convert.ToInt32(GetDAPTuningValue("volume-leveler-enable"));
                dParam.VolumeLevelerAmount = Convert.ToInt32(GetDAPTuningValue("volume-leveler-amount"));
                dParam.VolumeLevelerInTarget = Convert.ToInt32(GetDAPTuningValue("volume-leveler-in-target"));
                dParam.VolumeLevelerOutTarget = Convert.ToInt32(GetDAPTuningValue("volume-leveler-out-target"));
                dParam.VolumeModelerEnable = Convert.ToInt32(GetDAPTuningValue("volume-modeler-enable"));
                dParam.VolumeModelerCalibration = Convert.ToInt32(GetDAPTuningValue("volume-modeler-calibration"));
                #endregion
                
                // The partial output-mode channel count and mix matrix are read only for 3.3.0
                // files.
                if (IsXmlVer_VLLDP12)
                {
                    var outputMode = Util.SplitGains(GetDAPTuningValue("output-mode"));
                    dParam.TuningPartialOutputModeChannels = Convert.ToUInt32(outputMode["nb_output_channels"]);
                    dParam.TuningPartialOutputModeMatrix = Util.ConvertStringToIntArray(outputMode["mix_matrix"]);
                }
            }
        }
        /// <summary>
        /// Builds the separate VLLDP parameter set. The caller's object is replaced by a new one,
        /// so nothing passed in is kept. The graphic EQ gains come from the DAP section and every
        /// other value from the VLLDP section, each with the same override-then-file lookup.
        /// </summary>
        public void GetDAPTuningData_VLLDP(ref DAX.DAPParameters_VLLDP dParam)
        {
            lock (m_locker)
            {
                dParam = new DAX.DAPParameters_VLLDP();

                dParam.graphic_equalizer_gains = Util.ConvertStringToIntArray(GetDAPTuningValue("graphic-equalizer-bands"));

                dParam.system_gain = Convert.ToInt32(GetVLLDPTuningValue("system-gain"));
                dParam.postgain = Convert.ToInt32(GetVLLDPTuningValue("postgain"));

                var AudioOptimizerGains = Util.SplitGains(GetVLLDPTuningValue("audio-optimizer-bands"));

                dParam.audio_optimizer_enable = Convert.ToUInt32(GetVLLDPTuningValue("audio-optimizer-enable"));
                dParam.audio_optimizer_gains_fusion = null;

                for (var channelIndex = 0; channelIndex < AudioOptimizerGains.Count; channelIndex++)
                {
                    dParam.audio_optimizer_gains.Add(Util.ConvertStringToIntArray(AudioOptimizerGains[ChannelNames[channelIndex]]));
                }

                var regulatorTuning = Util.SplitGains(GetVLLDPTuningValue("regulator-tuning"));

                dParam.regulator_timbre_preservation = Convert.ToUInt32(GetVLLDPTuningValue("regulator-timbre-preservation"));
                dParam.regulator_overdrive = Convert.ToUInt32(GetVLLDPTuningValue("regulator-overdrive"));
                dParam.regulator_relaxation_amount = Convert.ToUInt32(GetVLLDPTuningValue("regulator-relaxation-amount"));
                dParam.regulator_speaker_distortion_enable = Convert.ToUInt32(GetVLLDPTuningValue("regulator-speaker-dist-enable"));

                dParam.regulator_thresholds_high = Util.ConvertStringToIntArray(regulatorTuning["threshold_high"]);
                dParam.regulator_thresholds_low = Util.ConvertStringToIntArray(regulatorTuning["threshold_low"]);
                dParam.regulator_isolated_bands = Util.ConvertStringToIntArray(regulatorTuning["isolated_band"]);


                // The coefficient lists keyed coefficient_44 to coefficient_192 and
                // max_num_channels are read only for 3.3.0 files.
                if (IsXmlVer_VLLDP12)
                {
                    var filterCoefficients = Util.SplitGains(GetVLLDPTuningValue("filter_coefficients"));
                    dParam.coefficient_44 = Util.ConvertStringToIntArray(filterCoefficients["coefficient_44"]);
                    dParam.coefficient_48 = Util.ConvertStringToIntArray(filterCoefficients["coefficient_48"]);
                    dParam.coefficient_96 = Util.ConvertStringToIntArray(filterCoefficients["coefficient_96"]);
                    dParam.coefficient_192 = Util.ConvertStringToIntArray(filterCoefficients["coefficient_192"]);
                    dParam.max_num_channels = Convert.ToInt32(filterCoefficients["max_num_channels"]);
                }
            }
        }

        public int GetPeripheralCount()
        {
            lock (m_locker)
            {
                return m_headphoneFiles.Count;
            }
        }

        /// <summary>
        /// index is a position in the headphone list, and an out-of-range index throws. Only brand
        /// and model vary; the other fields are fixed values.
        /// </summary>
        public PeripheralData GetPeripheralData(int index)
        {
            lock (m_locker)
            {
                HeadphoneTuningFileInfo data = m_headphoneFiles[index];

                return new PeripheralData { brand = data.brand, model = data.model, modeSensitive = false, name = "Generic Headphone", postProcessing = false, deviceBitmap = null };
            }
        }

        /// <summary>
        /// Sets the current brand and model at once and saves the file name for this endpoint.
        /// GetPeripheralIndex, and through it UpdateEndpointStatus, later use that name to restore
        /// the choice.
        /// </summary>
        public void SelectPeripheral(string endpointGuid, int index)
        {
            lock (m_locker)
            {
                HeadphoneTuningFileInfo data = m_headphoneFiles[index];

                CurDevState.brand = data.brand;
                CurDevState.model = data.model;

                m_runtimeManager.SetSelectedPeripheral(endpointGuid, data.fileName);
            }
        }

        /// <summary>
        /// Maps the saved file name back to a list position. Returns -1 when nothing is saved or
        /// that file is no longer in the list.
        /// </summary>
        public int GetPeripheralIndex(string endpointUniqueID)
        {
            lock (m_locker)
            {
                var tuningFileName = m_runtimeManager.GetSelectedPeripheral(endpointUniqueID);
                return m_headphoneFiles.FindIndex((p => p.fileName == tuningFileName));
            }
        }

        #region Nested Class
        /// <summary>
        /// fileName is the full path returned by Directory.GetFiles; brand and model come from the
        /// file's content.
        /// </summary>
        private class HeadphoneTuningFileInfo
        {
            public string fileName;
            public string brand;
            public string model;
        }
        #endregion
    }
    #endregion
}
