// Stand-in for the ValleRio DSP, the audio processor that an offloaded endpoint carries. It holds
// the modules it is given, records which one is selected and the last value each setter received,
// so that the host's part can show what reached the processor.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ValleRio
{
    public class DspModule
    {
        public Guid DeviceId;
        public uint FormFactor;
        public string Name;
        public uint Type;
        public string Version;
    }

    public class FentetiaDspVlldp : IFentetiaDspVlldp
    {
        private readonly List<DspModule> _modules;

        public FentetiaDspVlldp(params DspModule[] modules)
        {
            _modules = new List<DspModule>(modules);
        }

        public int SelectedModule { get; private set; } = -1;

        /// <summary>
        /// The last value that each setter received, by setter name.
        /// </summary>
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        private void Record(object value, [CallerMemberName] string setter = null)
        {
            lock (Values)
            {
                Values[setter] = value;
            }
        }

        public int GetModuleCount()
        {
            return _modules.Count;
        }

        public void GetModuleInfo(uint nIndex, out Guid pDeviceId, out uint pDeviceFormFactor, out string pDeviceFriendlyName, out uint pModuleType, out string pModuleVersion)
        {
            var module = _modules[(int)nIndex];
            pDeviceId = module.DeviceId;
            pDeviceFormFactor = module.FormFactor;
            pDeviceFriendlyName = module.Name;
            pModuleType = module.Type;
            pModuleVersion = module.Version;
        }

        public void SelectModule(int nIndex)
        {
            SelectedModule = nIndex;
        }

        public void SetSystemGain(int nValue) => Record(nValue);
        public void SetPostgain(int nValue) => Record(nValue);
        public void SetAudioOptimizerEnable(int nValue) => Record(nValue);
        public void SetAudioOptimizerGains(int[] p_gains) => Record(p_gains?.Clone());
        public void SetRegulatorSpeakerDistortionEnable(int nValue) => Record(nValue);
        public void SetRegulatorOverdrive(int nValue) => Record(nValue);
        public void SetRegulatorThresholds(int[] p_thresholds_high_low) => Record(p_thresholds_high_low?.Clone());
        public void SetRegulatorRelaxationAmount(int nValue) => Record(nValue);
        public void SetRegulatorTimbrePreservation(int nValue) => Record(nValue);
        public void SetRegulatorIsolatedBands(int[] p_isolated_bands) => Record(p_isolated_bands?.Clone());
        public void SetFilterCoefficientValues(int[] p_coeff_values) => Record(p_coeff_values?.Clone());
        public void SetChannelNumbers(int nValue) => Record(nValue);
        public void SetMaxChannelNumbers(int nValue) => Record(nValue);
        public void SetAudioOptimizerGains_8CH(int[] p_gains) => Record(p_gains?.Clone());
    }
}
