/*
 * Small data types used by the runtime code: peripheral details, fixed constants, per-endpoint
 * visualization arrays, and the device state used for tuning. The device state defaults to normal
 * mode, Generic brand, Default model and speakers.
 */
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace DAX
{
    [ComVisible(false)]
    public class PeripheralData
    {
        public int id = 0;
        public string name = "";
        public string brand = "";
        public string model = "";
        public bool modeSensitive = false;
        public bool postProcessing = false;
        public byte[] deviceBitmap = null;
    }

    [ComVisible(false)]
    public class Constants
    {
        public const int S_OK = 0;
        public const int ENDPOINT_ALL = -1;
        /// <summary>
        /// All 32 bits set.
        /// </summary>
        public const uint USER_ID_ALL = 0xFFFFFFFF;
        public const int MAX_SSID_LENGTH = 201;
    }

    [ComVisible(false)]
    public class VisualizationInfo
    {
        public int endpoint;
        public float[] gain;
        public float[] excitation;
    }

    class DeviceStateForTuning
    {
        public string operatingMode = "normal";
        public string brand = "Generic";
        public string model = "Default";
        public EndpointFormFactor curFormFactor = EndpointFormFactor.Speakers;
    }
}
