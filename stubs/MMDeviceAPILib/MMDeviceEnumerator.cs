// Stand-in for the Windows Core Audio device enumerator. Windows lists the machine's audio
// endpoints; here the host's part (the example, a test) adds them with AddDevice before the first
// FentetiaDAX is made. The first device added is the default render endpoint until SetDefaultDevice
// makes another one the default and tells the registered clients, as Windows does when headphones
// are plugged in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MMDeviceAPILib
{
    public class MMDeviceEnumerator : IMMDeviceEnumerator
    {
        private static readonly List<MMDevice> _devices = new List<MMDevice>();
        private static readonly List<IMMNotificationClient> _clients = new List<IMMNotificationClient>();
        private static MMDevice _default;

        public static void AddDevice(MMDevice device)
        {
            lock (_devices)
            {
                _devices.Add(device);
                if (_default == null)
                {
                    _default = device;
                }
            }
        }

        public static void SetDefaultDevice(string id)
        {
            List<IMMNotificationClient> clients;
            lock (_devices)
            {
                _default = _devices.First(t => t.Id == id);
                clients = _clients.ToList();
            }
            foreach (var client in clients)
            {
                foreach (ERole role in Enum.GetValues(typeof(ERole)))
                {
                    client.OnDefaultDeviceChanged(EDataFlow.eRender, role, id);
                }
            }
        }

        public void EnumAudioEndpoints(EDataFlow dataFlow, uint dwStateMask, out IMMDeviceCollection ppDevices)
        {
            lock (_devices)
            {
                ppDevices = new MMDeviceCollection(_devices.ToList());
            }
        }

        public void GetDefaultAudioEndpoint(EDataFlow dataFlow, ERole role, out IMMDevice ppEndpoint)
        {
            lock (_devices)
            {
                ppEndpoint = _default;
            }
        }

        public void RegisterEndpointNotificationCallback(IMMNotificationClient pClient)
        {
            lock (_devices)
            {
                _clients.Add(pClient);
            }
        }

        private class MMDeviceCollection : IMMDeviceCollection
        {
            private readonly List<MMDevice> _items;

            public MMDeviceCollection(List<MMDevice> items)
            {
                _items = items;
            }

            public void GetCount(out uint pcDevices)
            {
                pcDevices = (uint)_items.Count;
            }

            public void Item(uint nDevice, out IMMDevice ppDevice)
            {
                ppDevice = _items[(int)nDevice];
            }
        }
    }
}
