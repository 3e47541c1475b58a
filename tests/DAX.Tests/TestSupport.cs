using MMDeviceAPILib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The service keeps its state in statics (the data folder, the device list, one DAXAPIImplement).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DAX.Tests
{
    /// <summary>
    /// A new data folder holding the example's sample tuning files; it is the service's data folder
    /// until disposed.
    /// </summary>
    internal sealed class TempDataFolder : IDisposable
    {
        private readonly string _previous = Util.DataFolder;

        public TempDataFolder()
        {
            Folder = Directory.CreateTempSubdirectory("dax-").FullName;
            var source = Path.Combine(AppContext.BaseDirectory, "Tuning");
            foreach (var file in Directory.GetFiles(source, "*.xml", SearchOption.AllDirectories))
            {
                var target = TuningFile(Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Util.DataFolder = Folder;
        }

        public string Folder { get; }

        public string TuningFile(string name) => Path.Combine(Folder, "Tuning", name);

        public void Dispose()
        {
            Util.DataFolder = _previous;
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Records the keys written to a property store.
    /// </summary>
    internal class CountingStore : IPropertyStore
    {
        public readonly PropertyStore Inner = new PropertyStore();
        public readonly List<PropertyKey> Writes = new List<PropertyKey>();

        public int GetValue(ref PropertyKey key, out PropVariant pv) => Inner.GetValue(ref key, out pv);

        public int SetValue(ref PropertyKey key, ref PropVariant pv)
        {
            Writes.Add(key);
            return Inner.SetValue(ref key, ref pv);
        }
    }

    internal static class Samples
    {
        public static readonly uint[] Frequencies = { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
        public static readonly int[] IeqRich = { 67, 95, 172, 163, 168, 201, 189, 242, 196, 221 };
        public static readonly int[] IeqFocused = { 0, 0, 0, 0, 16, 48, 64, 48, 0, 0 };
        public static readonly int[] ShooterGeq = { -32, -32, 0, 0, 32, 64, 96, 64, 0, -32 };
        public static readonly int[] OptimizerGains = { 8, 8, 4, 0, 0, 0, 0, 4, 8, 8 };

        public static string NewAuthCode() => "{" + Guid.NewGuid() + "}";

        /// <summary>
        /// The parameters the service pushes for the tuning's current profile.
        /// </summary>
        public static (DAPParameters, DAPParameters_VLLDP) Parameters(TuningFileManager tuning)
        {
            var llcp = new DAPParameters();
            DAPParameters_VLLDP vlldp = null;
            tuning.GetDAPTuningData(ref llcp);
            tuning.GetDAPTuningData_VLLDP(ref vlldp);
            return (llcp, vlldp);
        }

        /// <summary>
        /// A blob as the 32-bit values it holds.
        /// </summary>
        public static int[] Ints(object blob)
        {
            var bytes = (byte[])blob;
            return Enumerable.Range(0, bytes.Length / 4).Select(i => BitConverter.ToInt32(bytes, 4 * i)).ToArray();
        }
    }
}
