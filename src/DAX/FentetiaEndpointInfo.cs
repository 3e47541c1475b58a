/*
 * Reads an audio endpoint's id, friendly name, form factor and mix format from its property store.
 * Each property is used only when the read succeeds with the expected variant type; otherwise the
 * field keeps its default (null or 0). Memory held by string and blob values is freed after it has
 * been copied.
 */
using MMDeviceAPILib;
using System.Runtime.InteropServices;

namespace DAX
{
    /// <summary>
    /// The leading fields of the Windows WAVEFORMATEX, enough to read the channel count and rate.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WAVEFORMATEX
    {
        public ushort wFormatTag;
        public ushort nChannels;
        /// <summary>
        /// Only these first 8 bytes are read from the format blob; the remaining WAVEFORMATEX
        /// fields are not declared.
        /// </summary>
        public uint nSamplesPerSec;
    }

    public class FentetiaEndpointInfo
    {
        private const uint STGM_READ = 0;

        public string EndpointID;
        public string FriendlyName;
        public EndpointFormFactor RealFormFactor;
        public WAVEFORMATEX sys_streamFormat;

        public FentetiaEndpointInfo(IMMDevice device)
        {
            device.GetId(out EndpointID);

            IPropertyStore store;
            // Opened read-only, since this class only reads properties.
            device.OpenPropertyStore(STGM_READ, out store);
            PropVariant v;
            if (store.GetValue(ref PropertyKeys.PKEY_Device_FriendlyName, out v) == Constants.S_OK && v.vt == VarEnum.VT_LPWSTR)
            {
                FriendlyName = Marshal.PtrToStringUni(v.pwszVal);
                Marshal.FreeHGlobal(v.pwszVal);
            }
            if (store.GetValue(ref PropertyKeys.PKEY_AudioEndpoint_FormFactor, out v) == Constants.S_OK && v.vt == VarEnum.VT_UI4)
            {
                // A failed read leaves 0, which is not a defined EndpointFormFactor member.
                RealFormFactor = (EndpointFormFactor)v.ulValue;
            }
            if (store.GetValue(ref PropertyKeys.PKEY_AudioEngine_DeviceFormat, out v) == Constants.S_OK && v.vt == VarEnum.VT_BLOB)
            {
                // Copies the leading format fields out of the blob before its memory is released
                // on the next line.
                sys_streamFormat = Marshal.PtrToStructure<WAVEFORMATEX>(v.blob.pBlobData);
                Marshal.FreeHGlobal(v.blob.pBlobData);
            }
        }
    }
}
