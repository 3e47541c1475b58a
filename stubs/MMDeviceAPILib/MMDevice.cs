// Stand-in for a Windows audio endpoint device and its property store. The store holds what
// Windows keeps there for an endpoint (friendly name, form factor, the engine's device format) and
// everything the DAX code writes, each as its own copy, so that the host's part can read back what
// reached the endpoint. Activate hands out the endpoint's DSP when it has one.
using DAX;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ValleRio;

namespace MMDeviceAPILib
{
    public class MMDevice : IMMDevice
    {
        private readonly object _dsp;

        public MMDevice(string id, string friendlyName, EndpointFormFactor formFactor, ushort channels, uint samplesPerSec, object dsp = null)
        {
            Id = id;
            _dsp = dsp;
            Properties[PropertyKeys.PKEY_Device_FriendlyName] = friendlyName;
            Properties[PropertyKeys.PKEY_AudioEndpoint_FormFactor] = (uint)formFactor;

            // WAVEFORMATEX for 16-bit PCM
            var format = new MemoryStream();
            var writer = new BinaryWriter(format);
            writer.Write((ushort)1);
            writer.Write(channels);
            writer.Write(samplesPerSec);
            writer.Write(samplesPerSec * channels * 2u);
            writer.Write((ushort)(channels * 2));
            writer.Write((ushort)16);
            writer.Write((ushort)0);
            Properties[PropertyKeys.PKEY_AudioEngine_DeviceFormat] = format.ToArray();
        }

        public string Id { get; private set; }

        public PropertyStore Properties { get; } = new PropertyStore();

        public void Activate(ref Guid iid, uint dwClsCtx, IntPtr pActivationParams, out object ppInterface)
        {
            ppInterface = (iid == typeof(IFentetiaDspVlldp).GUID) ? _dsp : null;
        }

        public void OpenPropertyStore(uint stgmAccess, out IPropertyStore ppProperties)
        {
            ppProperties = Properties;
        }

        public void GetId(out string ppstrId)
        {
            ppstrId = Id;
        }
    }

    /// <summary>
    /// Values are kept as int (VT_I4), uint (VT_UI4), int[] (VT_VECTOR|VT_I4), byte[] (VT_BLOB) or
    /// string (VT_LPWSTR). GetValue allocates what it hands out with AllocHGlobal; a missing key
    /// answers S_OK with VT_EMPTY.
    /// </summary>
    public class PropertyStore : IPropertyStore
    {
        private const int E_INVALIDARG = unchecked((int)0x80070057);

        private readonly Dictionary<PropertyKey, object> _values = new Dictionary<PropertyKey, object>();

        public object this[PropertyKey key]
        {
            get
            {
                lock (_values)
                {
                    object value;
                    return _values.TryGetValue(key, out value) ? value : null;
                }
            }
            set
            {
                lock (_values)
                {
                    _values[key] = value;
                }
            }
        }

        public int GetValue(ref PropertyKey key, out PropVariant pv)
        {
            pv = new PropVariant();
            switch (this[key])
            {
                case int i:
                    pv.vt = VarEnum.VT_I4;
                    pv.lValue = i;
                    break;
                case uint u:
                    pv.vt = VarEnum.VT_UI4;
                    pv.ulValue = u;
                    break;
                case int[] array:
                    pv.vt = VarEnum.VT_VECTOR | VarEnum.VT_I4;
                    pv.cal.cElems = (uint)array.Length;
                    pv.cal.pElems = Marshal.AllocHGlobal(4 * array.Length);
                    Marshal.Copy(array, 0, pv.cal.pElems, array.Length);
                    break;
                case byte[] blob:
                    pv.vt = VarEnum.VT_BLOB;
                    pv.blob.cbSize = (uint)blob.Length;
                    pv.blob.pBlobData = Marshal.AllocHGlobal(blob.Length);
                    Marshal.Copy(blob, 0, pv.blob.pBlobData, blob.Length);
                    break;
                case string text:
                    pv.vt = VarEnum.VT_LPWSTR;
                    pv.pwszVal = Marshal.StringToHGlobalUni(text);
                    break;
            }
            return Constants.S_OK;
        }

        public int SetValue(ref PropertyKey key, ref PropVariant pv)
        {
            switch (pv.vt)
            {
                case VarEnum.VT_I4:
                    this[key] = pv.lValue;
                    break;
                case VarEnum.VT_UI4:
                    this[key] = pv.ulValue;
                    break;
                case VarEnum.VT_VECTOR | VarEnum.VT_I4:
                    var array = new int[pv.cal.cElems];
                    Marshal.Copy(pv.cal.pElems, array, 0, array.Length);
                    this[key] = array;
                    break;
                case VarEnum.VT_BLOB:
                    var blob = new byte[pv.blob.cbSize];
                    Marshal.Copy(pv.blob.pBlobData, blob, 0, blob.Length);
                    this[key] = blob;
                    break;
                case VarEnum.VT_LPWSTR:
                    this[key] = Marshal.PtrToStringUni(pv.pwszVal);
                    break;
                default:
                    return E_INVALIDARG;
            }
            return Constants.S_OK;
        }
    }
}
