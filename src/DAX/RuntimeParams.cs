/*
 * Plain parameter holders for the audio processing chain, each field initialized to a default so
 * that a new object can be filled in and passed on. DAPParameters keeps band counts beside fixed
 * arrays of matching length. DAPParameters_VLLDP holds flat per-band arrays of larger size.
 * intermediate_resolver is a set of integer flags that all start at zero. ComVisible(false) keeps
 * the three classes out of COM type export.
 */
using System.Runtime.InteropServices;

namespace DAX
{
    [ComVisible(false)]
    public class DAPParameters
    {
        // ParamBuilder : Processing
        // Class : ESS
        public int SystemGain = 0;
        public int CalibrationBoost = 0;
        public int Pregain = 0;
        public int Postgain = 0;

        // ParamBuilder : VolumeModeler
        // Class : Processing
        public int VolumeModelerCalibration = 0;
        public int VolumeModelerEnable = 0;

        // ParamBuilder : Ieq
        // Class : Modeler
        public int IeqEnable = 0;
        public int VolumeLevelerEnable = 0;
        public int VolumeLevelerOutTarget = -320;
        public int VolumeLevelerInTarget = -320;
        public int VolumeLevelerAmount = 7;
        public int IeqAmount = 10;
        /// <summary>
        /// IeqBandsCount matches the 10 entries in both IeqBandsCenters and IeqBandsTargets; the
        /// three are kept the same length.
        /// </summary>
        public uint IeqBandsCount = 10;
        public uint[] IeqBandsCenters = { 32, 64, 125, 250, 500, 1000, 2000, 4000, 8000, 16000 };
        /// <summary>
        /// Targets start as all zeros, one per band center.
        /// </summary>
        public int[] IeqBandsTargets = new int[10];

        // ParamBuilder : BassEnhancer
        // Class : Modeler
        public int BassEnhancerEnable = 0;
        public int BassEnhancerBoost = 192;
        public uint BassEnhancerCutoffFrequency = 200;
        public int BassEnhancerWidth = 16;

        // ParamBuilder : AudioOptimizer
        // Class : Modeler
        public int AudioOptimizerEnable = 0;
        public uint AudioOptimizerBandsCount = 10;
        public uint[] AudioOptimizerBandsFreq = { 32, 64, 125, 250, 500, 1000, 2000, 4000, 8000, 16000 };
        /// <summary>
        /// Jagged array of 10 rows, each 10 gains long; every row has one gain per
        /// AudioOptimizerBandsFreq entry.
        /// </summary>
        public int[][] AudioOptimizerBandsGains = { new int[10], new int[10], new int[10], new int[10], new int[10], new int[10], new int[10], new int[10], new int[10], new int[10] }; // 10 channels * 10 bands

        // Class : Modeler
        public int GraphicEqualizerEnable = 0;
        public uint GraphicEqualizerBandsCount = 10;
        public uint[] GraphicEqualizerBandsFreq = { 32, 64, 125, 250, 500, 1000, 2000, 4000, 8000, 16000 };
        /// <summary>
        /// One gain per frequency in GraphicEqualizerBandsFreq, all zero at the start.
        /// </summary>
        public int[] GraphicEqualizerBandsGains = new int[10];

        // Class : Processing
        public int RegulatorEnable = 0;
        public int RegulatorSpeakerDistortionEnable = 0;
        public int RegulatorOverdrive = 0;
        /// <summary>
        /// Two tuning bands, so each of the four Regulator arrays that follow holds two entries.
        /// </summary>
        public uint RegulatorTuningBandsCount = 2;
        public uint[] RegulatorTuningBandCenters = { 20, 20000 };
        public int[] RegulatorTuningLowThresholds = { -192, -192 };
        public int[] RegulatorTuningHighThresholds = { 0, 0 };
        public int[] RegulatorTuningIsolatedBands = { 0, 0 };
        public int RegulatorRelaxationAmount = 96;
        public int RegulatorTimbrePreservation = 16;

        public int VirtualizerHeadphoneReverbGain = 0;

        // Class : Mi2
        public int Mi2ieqSteeringEnable = 0;
        public int Mi2dvLevelerSteeringEnable = 0;
        public int Mi2dialogEnhancerSteeringEnable = 0;
        public int Mi2surroundCompressorSteeringEnable = 0;

        // Class : Processing
        public int SurroundDecoderEnable = 0;

        // Class : Modeler
        public int DeDucking = 0;
        public int DeAmount = 0;
        public int DeEnable = 0;

        public uint VirtualizerSpeakerAngle = 10;
        public uint VirtualizerSpeakerStartFreq = 20;
        public int SurroundBoost = 96;
        /// <summary>
        /// Defaults to minus one, as does HeightVirtualizerEnable, unlike the other enable flags
        /// here, which start at 0.
        /// </summary>
        public int SurroundVirtualizerEnable = -1;
        public int HeightVirtualizerEnable = -1;
        public int VirtualBassMode = 0;
        public int VirtualBassOverallGain = 0;
        public int VirtualBassSlopeGain = 0;
        public int Mi2virtSteeringEnable = 0;
        public int OutputMode = 1;
        public int BassExtractionEnable = 0;
        public int VirtualBassSrcFreqsLow = 35;
        public int VirtualBassSrcFreqsHigh = 160;
        /// <summary>
        /// Matches the three entries of VirtualBassSubgains.
        /// </summary>
        public int VirtualBassSubgainsCount = 3;
        public int[] VirtualBassSubgains = { -32, -144, -192 };
        public int VirtualBassMixFreqsLow = 94;
        public int VirtualBassMixFreqsHigh = 469;
        public uint BassExtractionCutoffFrequency = 200;
        public int HeightFilterMode = 0;
        public int ProcessOptimizerEnable = 0;
        /// <summary>
        /// Count matches the 10 frequencies and 10 zero gains that follow.
        /// </summary>
        public uint ProcessOptimizerBandsCount = 10;
        public uint[] ProcessOptimizerBandsFreq = { 32, 64, 125, 250, 500, 1000, 2000, 4000, 8000, 16000 };
        public int[] ProcessOptimizerBandsGains = new int[10];
        public int VolmaxBoost = 144;
        public uint TuningPartialOutputModeChannels = 2;
        /// <summary>
        /// Holds 16 fixed entries.
        /// </summary>
        public int[] TuningPartialOutputModeMatrix = { 16384, 0, 0, 16384, 11583, 11583, 8192, 8192, 16384, 0, 0, 16384, 16384, 0, 0, 16384 };
        public uint VirtualizerFrontSpeakerAngle = 5;
        public uint VirtualizerHeightSpeakerAngle = 5;
        public uint VirtualizerSurroundSpeakerAngle = 5;
    }

    /// <summary>
    /// Per-band arrays here are 20 long, and 40 for the fusion gains, twice the 10 bands used in
    /// DAPParameters. The coefficient arrays stay null until assigned, and audio_optimizer_gains
    /// starts as an empty list.
    /// </summary>
    [ComVisible(false)]
    public class DAPParameters_VLLDP
    {
        public uint audio_optimizer_enable;
        public int system_gain;
        public int postgain;
        public uint regulator_overdrive;
        public uint regulator_speaker_distortion_enable;
        public int[] coefficient_44;
        public int[] coefficient_48;
        public int[] coefficient_96;
        public int[] coefficient_192;
        public System.Collections.Generic.List<int[]> audio_optimizer_gains = new System.Collections.Generic.List<int[]>();
        public int[] graphic_equalizer_gains = new int[20];
        public int[] audio_optimizer_gains_fusion = new int[40];
        /// <summary>
        /// Same defaults as RegulatorTimbrePreservation and RegulatorRelaxationAmount in
        /// DAPParameters, here held as unsigned values.
        /// </summary>
        public uint regulator_timbre_preservation = 16;
        public uint regulator_relaxation_amount = 96;
        public int[] regulator_thresholds_high = new int[20];
        /// <summary>
        /// Every low threshold starts at minus 192, like RegulatorTuningLowThresholds in
        /// DAPParameters; the high thresholds and isolated-band flags start at zero.
        /// </summary>
        public int[] regulator_thresholds_low = new int[] { -192, -192, -192, -192, -192, -192, -192, -192, -192, -192, -192, -192, -192, -192, -192, -192, -192, -192, -192, -192 };
        public int[] regulator_isolated_bands = new int[20];
        /// <summary>
        /// Starts at 2, the same channel count as TuningPartialOutputModeChannels.
        /// </summary>
        public int max_num_channels = 2;
    }

    /// <summary>
    /// Every flag is left at the int default of 0 until assigned.
    /// </summary>
    [ComVisible(false)]
    public class intermediate_resolver
    {
        public int audio_optimizer_enable;
        public int bass_enhancer_enable;
        public int bass_extraction_enable;
        public int process_optimizer_enable;
        public int regulator_enable;
        public int regulator_speaker_dist_enable;
        public int surround_decoder_enable;
        public int volume_modeler_enable;
        public int partial_output_mode_channels;
        public int partial_output_mode_mixmatrix;
        public int partial_virtual_bass_enable;
        public int partial_virtual_bass_mode;
        public int partial_virtualizer_enable;
    }
}
