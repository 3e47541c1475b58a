// Stand-in for the Windows Core Audio endpoint API (MMDeviceAPI), which this machine does not have:
// the interfaces and enums that the DAX code calls, with only the members it calls.
using DAX;
using System;

namespace MMDeviceAPILib
{
    public enum EDataFlow
    {
        eRender,
        eCapture,
        eAll
    }

    public enum ERole
    {
        eConsole,
        eMultimedia,
        eCommunications
    }

    public interface IMMDeviceEnumerator
    {
        void EnumAudioEndpoints(EDataFlow dataFlow, uint dwStateMask, out IMMDeviceCollection ppDevices);
        void GetDefaultAudioEndpoint(EDataFlow dataFlow, ERole role, out IMMDevice ppEndpoint);
        void RegisterEndpointNotificationCallback(IMMNotificationClient pClient);
    }

    public interface IMMNotificationClient
    {
        void OnDefaultDeviceChanged(EDataFlow flow, ERole role, string pwstrDefaultDeviceId);
    }

    public interface IMMDeviceCollection
    {
        void GetCount(out uint pcDevices);
        void Item(uint nDevice, out IMMDevice ppDevice);
    }

    public interface IMMDevice
    {
        void Activate(ref Guid iid, uint dwClsCtx, IntPtr pActivationParams, out object ppInterface);
        void OpenPropertyStore(uint stgmAccess, out IPropertyStore ppProperties);
        void GetId(out string ppstrId);
    }
}
