/*
 * Copies the tuning XML files into the shared data folder and registers a two-channel speaker
 * endpoint with a DSP object. Only after that does it create the client API, because the service
 * builds its endpoint list once, when it is constructed. The client then logs in, prints system,
 * endpoint and peripheral information, and changes the profile and several tuning values. Finally
 * it prints what those calls left in the endpoint's property store and in the DSP.
 */
using DAX;
using MMDeviceAPILib;
using System;
using System.IO;
using ValleRio;

namespace DaxExample
{
    /// <summary>
    /// Plays the host's part (the driver package's tuning files and one speaker endpoint with a DSP,
    /// both stand-ins on this machine), then uses the API as a client program does.
    /// </summary>
    class Program
    {
        static void Main()
        {
            // The host's part: install the tuning files where the service reads them, and the endpoint.
            var dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Fentetia", "DAX");
            var source = Path.Combine(AppContext.BaseDirectory, "Tuning");
            // Subfolders under the source are kept in the target path, and existing files are
            // overwritten, so a second run refreshes them.
            foreach (var file in Directory.GetFiles(source, "*.xml", SearchOption.AllDirectories))
            {
                var target = Path.Combine(dataFolder, "Tuning", Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
            var dsp = new FentetiaDspVlldp(new DspModule { DeviceId = Guid.NewGuid(), FormFactor = (uint)EndpointFormFactor.Speakers, Name = "Speakers", Version = "1.2" });
            var speaker = new MMDevice("{0.0.0.00000000}.{speakers}", "Speakers (stand-in)", EndpointFormFactor.Speakers, 2, 48000, dsp);
            // The device has to be registered before the client below is created, because the
            // service reads the active render endpoints only in its constructor; a device added
            // later is not listed.
            MMDeviceEnumerator.AddDevice(speaker);

            // The client.
            var dax = new FentetiaDAX();
            // Wrapping the GUID in braces gives the 38-character "B" form that the service's Login
            // accepts; any other shape yields session id 0.
            Console.WriteLine($"Initialize: {dax.Initialize("{" + Guid.NewGuid() + "}")}");
            Console.WriteLine($"SKU {dax.SKU}, operator {dax.OperatorName}, tuning {dax.TuningVersion} of {dax.TuningDate}, API status {dax.GetAPIStatus()}");
            for (int i = 0; i < dax.EndpointCount; i++)
            {
                dax.GetEndpointData(i, out string name, out uint formFactor, out bool offloaded, out bool isDefault);
                Console.WriteLine($"Endpoint {i}: {name}, form factor {formFactor}, offloaded {offloaded}, default {isDefault}");
            }
            for (int i = 0; i < dax.PeripheralCount; i++)
            {
                dax.GetPeripheralData(i, out string brand, out string model, out byte[] bitmap);
                Console.WriteLine($"Peripheral {i}: {brand} {model}");
            }

            // The enum casts pass the underlying numbers, here game = 1 and shooter = 0.
            dax.ActiveProfile = (int)MainProfileType.game;
            dax.ActiveSubProfile = (int)SubProfileType.shooter;
            // Ten band levels, which the service stores as the text "48,32,16,0,0,0,0,16,32,48".
            dax.GEQLevels = new[] { 48, 32, 16, 0, 0, 0, 0, 16, 32, 48 };
            dax.IEQ = 2; // rich
            dax.DialogEnhancerValue = 8;
            Console.WriteLine($"Profile {dax.ActiveProfile}, sub-profile {dax.ActiveSubProfile}, IEQ {dax.IEQ}, dialog enhancer {dax.DialogEnhancerValue}, sub-profile changed {dax.SubProfileDirty}");

            // What reached the endpoint.
            Console.WriteLine($"Store: dialog enhancer amount {speaker.Properties[PropertyKeys.PKEY_FentetiaAPO_DeAmount]}, "
                + $"IEQ enable {speaker.Properties[PropertyKeys.PKEY_FentetiaAPO_IeqEnable]}, "
                + $"GEQ blob {((byte[])speaker.Properties[PropertyKeys.PKEY_FentetiaAPO_GraphicEqualizerBands]).Length} bytes, "
                + $"system gain {string.Join(",", (int[])speaker.Properties[PropertyKeys.PKEY_FentetiaAPO_VLLDP_SystemGain])}");
            // Reads the DSP's selected module and the values it holds under each key, to show that
            // tuning reached the DSP as well as the property store.
            Console.WriteLine($"DSP: module {dsp.SelectedModule}, system gain {dsp.Values["SetSystemGain"]}, "
                + $"channels {dsp.Values["SetChannelNumbers"]}, coefficients {string.Join(",", (int[])dsp.Values["SetFilterCoefficientValues"])}, "
                + $"optimizer gains {string.Join(",", (int[])dsp.Values["SetAudioOptimizerGains_8CH"])}");
        }
    }
}
