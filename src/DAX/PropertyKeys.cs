using System;

namespace DAX
{
    /// <summary>
    /// Each key is identified by the pair of its fmtid GUID and its pid, so several fields share
    /// one fmtid and differ only by pid. Within a shared fmtid, every pid must stay unique, or two
    /// names would read and write the same setting. For example, the f112024a set uses pids 0
    /// through 59 with no gaps, the 6945b39c set uses 101 through 134, and the c5e4949 set uses
    /// 3000, 3001, 3010, 3011, 3012, 3200, 3201 and 3203. Hex case and leading zeros do not change a
    /// GUID's value, so 0x4B9E and 0x4b9e are the same component, and so are 0x82c and 0x082c or
    /// 0x3 and 0x03. That means all the c5e4949 keys belong to one set even though they are written
    /// differently. A new key in an existing set needs the same fmtid and an unused pid. The ranges
    /// and units in the summaries, such as -18:18 dB or 20:500 Hz, are not checked anywhere in this
    /// class, so callers must keep values in range themselves.
    /// </summary>
    public static class PropertyKeys
    {
        /// <summary>
        /// Alias for PKEY_Device_FriendlyName
        /// </summary>
		public static PropertyKey PKEY_Device_FriendlyName = new PropertyKey { fmtid = new Guid(0xa45c254e, 0xdf1c, 0x4efd, 0x80, 0x20, 0x67, 0xd1, 0x46, 0xa8, 0x50, 0xe0), pid = 14 };

		/// <summary>
		/// Alias for PKEY_AudioEndpoint_FormFactor
		/// </summary>
		public static PropertyKey PKEY_AudioEndpoint_FormFactor = new PropertyKey { fmtid = new Guid(0x1da5d803, 0xd492, 0x4edd, 0x8c, 0x23, 0xe0, 0xc0, 0xff, 0xee, 0x7f, 0x0e), pid = 0 };

		/// <summary>
		/// Alias for PKEY_AudioEndpoint_GUID
		/// </summary>
		public static PropertyKey PKEY_AudioEndpoint_GUID = new PropertyKey { fmtid = new Guid(0x1da5d803, 0xd492, 0x4edd, 0x8c, 0x23, 0xe0, 0xc0, 0xff, 0xee, 0x7f, 0x0e), pid = 4 };

		/// <summary>
		/// Alias for PKEY_AudioEngine_DeviceFormat
		/// </summary>
		public static PropertyKey PKEY_AudioEngine_DeviceFormat = new PropertyKey { fmtid = new Guid(0xf19f064d, 0x82c, 0x4e27, 0xbc, 0x73, 0x68, 0x82, 0xa1, 0xbb, 0x8e, 0x4c), pid = 0 };

		/// <summary>
		/// Alias for PKEY_AudioEndpoint_JackSubType
		/// </summary>
		public static PropertyKey PKEY_AudioEndpoint_JackSubType = new PropertyKey { fmtid = new Guid(0x1da5d803, 0xd492, 0x4edd, 0x8c, 0x23, 0xe0, 0xc0, 0xff, 0xee, 0x7f, 0x0e), pid = 8 };

		/// <summary>
		/// Alias for PKEY_SpatialAudioEndpoint_VirtualSurroundEffectMode
		/// </summary>
		public static PropertyKey PKEY_SpatialAudioEndpoint_VirtualSurroundEffectMode = new PropertyKey { fmtid = new Guid(0xbb21176e, 0x2847, 0x4f1f, 0xb9, 0xeb, 0x28, 0xfd, 0xce, 0xd6, 0x22, 0x10), pid = 1 };

		/// <summary>
		/// Alias for PKEY_DAX2_EP_DAPV2_Version_String
		/// </summary>
		public static PropertyKey PKEY_DAX2_EP_DAPV2_Version_String = new PropertyKey { fmtid = new Guid(0x6CA6A085, 0x3041, 0x482B, 0x91, 0x13, 0xC6, 0x1E, 0x7F, 0x25, 0x03, 0x56), pid = 0 };

		/// <summary>
		/// DAX2 shared mode formfactor override property
		/// </summary>
		public static PropertyKey PKEY_DAX2_FormFactorOverride = new PropertyKey { fmtid = new Guid(0xdd0df94b, 0x53a2, 0x4a92, 0x85, 0x4e, 0x91, 0xf4, 0x2e, 0x28, 0xfd, 0x7b), pid = 0 };

		/// <summary>
		/// Headphone type (Jack-sense override)
		/// </summary>
		public static PropertyKey PKEY_DRV_Headphone_Mode = new PropertyKey { fmtid = new Guid(0x3ba0cd54, 0x830f, 0x4551, 0xa6, 0xeb, 0xf3, 0xea, 0xb6, 0x8e, 0x37, 0x00), pid = 4 };

		/// <summary>
		/// Internal speaker type (Jack-sense override)
		/// </summary>
		public static PropertyKey PKEY_DRV_Internal_Speaker_Mode = new PropertyKey { fmtid = new Guid(0x3ba0cd54, 0x830f, 0x4551, 0xa6, 0xeb, 0xf3, 0xea, 0xb6, 0x8e, 0x37, 0x00), pid = 6 };

		/// <summary>
		/// Redirect headphone enable
		/// </summary>
		public static PropertyKey PKEY_DRV_RedirectHeadphone_Enable = new PropertyKey { fmtid = new Guid(0x3ba0cd54, 0x830f, 0x4551, 0xa6, 0xeb, 0xf3, 0xea, 0xb6, 0x8e, 0x37, 0x00), pid = 1 };

		//
		// FENTETIA ATMOS - ENDPOINT PROPERTIES
		//

		/// <summary>
		/// Volume Leveler Pre-Gain (dB)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_SystemGain = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 0 };

		/// <summary>
		/// Corrects for calibration errors in the microphone or speaker settings (dB) (-3, 0, 3)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_CalibrationBoost = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 1 };

		/// <summary>
		/// Adjust the volume boost/cut at max volume (dB) (-20, 8dB)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VolmaxBoost = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 2 };

		/// <summary>
		/// Adjusts for internal system gains (dB)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_Pregain = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 3 };

		/// <summary>
		/// Adjusts for internal system gains (dB)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_Postgain = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 4 };

		/// <summary>
		/// Sets the Volume Modeler calibration range (dB)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VolumeModelerCalibration = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 5 };

		/// <summary>
		/// Sets the Volume Leveler's target level when processing program (Limit1/Limit2) output (dB)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VolumeLevelerOutTarget = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 6 };

		/// <summary>
		/// Sets the Volume Leveler's target level when processing program (Adaptive Regulator Front In) input (dB)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VolumeLevelerInTarget = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 7 };

		/// <summary>
		/// Volume Modeler
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VolumeModelerEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 8 };

		/// <summary>
		/// Intelligent Equalizer
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_IeqEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 9 };

		/// <summary>
		/// Volume Leveler
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VolumeLevelerEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 10 };

		/// <summary>
		/// Controls the maximum gain the Leveler can apply in each direction (0:1.0)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VolumeLevelerAmount = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 11 };

		/// <summary>
		/// Sets the target curve for playback
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_IeqAmount = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 12 };

		/// <summary>
		/// Intelligent Equalizer Bands
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_IeqBands = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 13 };

		/// <summary>
		/// Bass Enhancer
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_BassEnhancerEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 14 };

		/// <summary>
		/// Controls the amount of bass boost (-18:18 dB)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_BassEnhancerBoost = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 15 };

		/// <summary>
		/// Controls the frequency below which bass enhancement is applied (20:500 Hz, 75)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_BassEnhancerCutoffFrequency = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 16 };

		/// <summary>
		/// Controls the amount of harmonic distortion used to generate the psychoacoustic effect (0:1, 70%)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_BassEnhancerWidth = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 17 };

		//
		// FENTETIA ATMOS - STREAM PROPERTIES
		//

		/// <summary>
		/// Audio Optimizer Band 8
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_AudioOptimizerBands_8ch = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 18 };

		/// <summary>
		/// Audio Optimizer
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_AudioOptimizerEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 19 };

		/// <summary>
		/// Controls whether the Graphic Equalizer is applied
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_GraphicEqualizerEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 20 };

		/// <summary>
		/// Graphic Equalizer Bands
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_GraphicEqualizerBands = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 21 };

		/// <summary>
		/// Regulator Tuning
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_RegulatorTuning = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 22 };

		/// <summary>
		/// Intelligent Albilicator
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_RegulatorEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 23 };

		/// <summary>
		/// Speaker Protection
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_RegulatorSpeakerDistortionEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 24 };

		/// <summary>
		/// Speaker Protection
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_RegulatorRelaxationAmount = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 25 };

		/// <summary>
		/// Speaker Protection
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_RegulatorTimbrePreservation = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 26 };

		/// <summary>
		/// Speaker Protection
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_RegulatorOverdrive = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 27 };

		/// <summary>
		/// Headphone Reverb
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualizerHeadphoneReverbGain = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 28 };

		/// <summary>
		/// Virtual Speaker Angles
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualizerSpeakerAngle = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 29 };

		/// <summary>
		/// Virtual Speaker Start Frequency
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualizerSpeakerStartFreq = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 30 };

		/// <summary>
		/// Adjust Program for IEQ
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_Mi2ieqSteeringEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 31 };

		/// <summary>
		/// Adjust Program for Volume Leveler
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_Mi2dvLevelerSteeringEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 32 };

		/// <summary>
		/// Adjust Audio Stream for Dialog Enhancer
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_Mi2dialogEnhancerSteeringEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 33 };

		/// <summary>
		/// Adjust Audio Stream for Surround Compressor
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_Mi2surroundCompressorSteeringEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 34 };

		/// <summary>
		/// Fentetia Surround System
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_SurroundDecoderEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 35 };

		/// <summary>
		/// Surround Boost
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_SurroundBoost = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 36 };

		/// <summary>
		/// Dialog Enhancer Ducking
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_DeDucking = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 37 };

		/// <summary>
		/// Dialog Enhancer Amount
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_DeAmount = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 38 };

		/// <summary>
		/// Dialogue Enhancer (0 or 1)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_DeEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 39 };

		// FENTETIA ATMOS - ENDPOINT PROPERTIES ADDED FOR TUNING
		/// <summary>
		/// Output mode
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_OutputMode = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 40 };

		/// <summary>
		/// Virtual Bass Mode
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualBassMode = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 41 };

		// Version 2
		/// <summary>
		/// Virtual Bass Source Frequencies
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualBassSrcFreqs = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 42 };

		/// <summary>
		/// Virtual Bass Overall Gain
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualBassOverallGain = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 43 };

		/// <summary>
		/// Virtual Bass Slope Gain
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualBassSlopeGain = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 44 };

		/// <summary>
		/// Virtual Bass Subwoofer Gains
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualBassSubgains = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 45 };

		/// <summary>
		/// Virtual Bass Mix Frequency Mapping
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualBassMixFreqs = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 46 };

		// Version 1
		/// <summary>
		/// Surround Virtualizer
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_SurroundVirtualizerEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 47 };

		/// <summary>
		/// Graphic EQ Gains
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_AudioOptimizerBands_10ch = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 48 };

		/// <summary>
		/// Virtualizer Steering
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_Mi2virtSteeringEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 49 };

		// Version 3
		/// <summary>
		/// Bass Extraction Mode
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_BassExtractionEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 50 };

		/// <summary>
		/// Bass Extraction Cutoff Frequency
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_BassExtractionCutoffFrequency = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 51 };

		/// <summary>
		/// Height Filter Mode
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_HeightFilterMode = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 52 };

		///
		/// Added for Version 4
		///
		/// <summary>
		/// Process Optimizer
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_ProcessOptimizerEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 53 };

		/// <summary>
		/// Process Optimizer Bands
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_ProcessOptimizerBands = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 54 };

		///
		/// Added for Version 4
		///
		/// <summary>
		/// Partial Output Mode
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_TuningPartialOutputMode = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 55 };
		///
		/// Added for Version 4
		///

		/// <summary>
		/// Virtual Front Speaker
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualizerFrontSpeakerAngle = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 56 };

		/// <summary>
		/// Virtual Height Speaker
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualizerHeightSpeakerAngle = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 57 };

		/// <summary>
		/// Virtual Surround Speaker
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VirtualizerSurroundSpeakerAngle = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 58 };

		/// <summary>
		/// Height Virtualizer Enable
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_HeightVirtualizerEnable = new PropertyKey { fmtid = new Guid(0xf112024a, 0xfe30, 0x42a8, 0x80, 0xab, 0x8d, 0xd8, 0x25, 0xa0, 0x6f, 0x78), pid = 59 };

		/// <summary>
		/// Disable Whole DAP5 Effect
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_DAPV251_Disable = new PropertyKey { fmtid = new Guid(0xc5e4949, 0x7a67, 0x4B9E, 0x90, 0x69, 0x1d, 0x62, 0x59, 0x68, 0x24, 0x36), pid = 3200 };

		/// <summary>
		/// Force Bypass Whole DAP5 Effect (DAP5 will pass audio data through in bypass mode)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_DAPV251_ForceBypass = new PropertyKey { fmtid = new Guid(0xc5e4949, 0x7a67, 0x4B9E, 0x90, 0x69, 0x1d, 0x62, 0x59, 0x68, 0x24, 0x36), pid = 3201 };

		///
		/// Volume Leveler Disable (aka VLLDP Disable)
		///	Disables Vol Leveler at Endpoint/Driver level
		/// this disables the entire sysapo instance
		/// 
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_Disable = new PropertyKey { fmtid = new Guid(0xc5e4949, 0x7a67, 0x4B9E, 0x90, 0x69, 0x1d, 0x62, 0x59, 0x68, 0x24, 0x36), pid = 3000 };

		/// <summary>
		/// Volume Leveler Force Bypass (aka VLLDP Force Bypass)
		///  Bypass Vol Leveler at Endpoint/Driver level
		///  this bypasses only volleveler effect. 
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_ForceBypass = new PropertyKey { fmtid = new Guid(0xc5e4949, 0x7a67, 0x4b9e, 0x90, 0x69, 0x1d, 0x62, 0x59, 0x68, 0x24, 0x36), pid = 3001 };

		/// <summary>
		/// Volume Leveler VIS Enable (aka VLLDP VIS Enable)
		///	Enable/Disable VIS Meter at Endpoint/Driver level
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_VisEnable = new PropertyKey { fmtid = new Guid(0xc5e4949, 0x7a67, 0x4b9e, 0x90, 0x69, 0x1d, 0x62, 0x59, 0x68, 0x24, 0x36), pid = 3010 };

		/// <summary>
		/// Volume Leveler VIS refresh rate
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_VisRefreshRate = new PropertyKey { fmtid = new Guid(0xc5e4949, 0x7a67, 0x4b9e, 0x90, 0x69, 0x1d, 0x62, 0x59, 0x68, 0x24, 0x36), pid = 3011 };

		/// <summary>
		/// Volume Leveler VIS meter values (VT_VECTOR|VT_I4), written by the APO
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_VisData = new PropertyKey { fmtid = new Guid(0xc5e4949, 0x7a67, 0x4b9e, 0x90, 0x69, 0x1d, 0x62, 0x59, 0x68, 0x24, 0x36), pid = 3012 };

		/// <summary>
		/// Volume Leveler PostGain (aka VLLDP PostGain)
		///	Control Vol Leveler Postgain at Endpoint/Driver level
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_SystemGain = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 101 };

		/// <summary>
		/// Volume Leveler Postgain (aka VLLDP Postgain)
		///	Control Vol Leveler Postgain at Endpoint/Driver level
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_SystemPostgain = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 102 };

		/// <summary>
		/// Audio Optimizer Enable (aka VLLDP)
		///	Enable/Disable AO at Endpoint/Driver level
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_AudioOptimizerEnable = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 110 };

		/// <summary>
		/// Audio Optimizer Gain (aka VLLDP)
		///	Audio Optimizer Gain Settings at Endpoint/Driver level for 2 channels/stereo mode
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_AudioOptimizerGains = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 111 };

		/// <summary>
		/// Audio Optimizer Gain (aka VLLDP)
		///	Audio Optimizer Gain Settings at Endpoint/Driver level for 8 channel mode
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_AudioOptimizerGains_8CH = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 112 };

		/// <summary>
		/// Adaptive Resulator Threshold_Low Setting at Endpoint/Driver level
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_RegulatorThresholds_low = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 120 };

		/// <summary>
		/// Adaptive Resulator Istolated Band Setting at Endpoint/Driver level
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_RegulatorIsolatedBands = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 121 };

		/// <summary>
		/// Adaptive Resulator Overdrive Setting at Endpoint/Driver level
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_RegulatorOverdrive = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 122 };

		/// <summary>
		/// Adaptive Resulator Timber Perserve Setting at Endpoint/Driver level
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_RegulatorTimbrePreservation = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 123 };

		/// <summary>
		/// Adaptive Resulator Relaxation Amount Setting at Endpoint/Driver level
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_RegulatorRelaxationAmount = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 124 };

		/// <summary>
		/// Adaptive Resulator Speaker Distortion Model Enable Setting at Endpoint/Driver level
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_RegulatorSpeakerDistortionEnable = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 125 };

		/// <summary>
		/// Adaptive Albilator (aka VLLDP)
		///  Adaptive Albilator Threshold_high Setting at Endpoint/Driver level
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_RegulatorThresholds_high = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 126 };

		/// <summary>
		/// Coefficient filter value at 44Khz at Endpoint/Driver level (aka VLLDP)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_44 = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 130 };

		/// <summary>
		/// Coefficient filter value at 48Khz at Endpoint/Driver level (aka VLLDP)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_48 = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 131 };

		/// <summary>
		/// Coefficient filter value at 96Khz at Endpoint/Driver level (aka VLLDP)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_96 = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 132 };

		/// <summary>
		/// Coefficient filter value at 192Khz at Endpoint/Driver level (aka VLLDP)
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_192 = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 133 };

		/// <summary>
		/// Maximum supported number of audio channels. Aligned with SoundBar max output.
		/// </summary>
		public static PropertyKey PKEY_FentetiaAPO_VLLDP_Max_Channels_Number = new PropertyKey { fmtid = new Guid(0x6945b39c, 0xaab2, 0x4413, 0x8e, 0x3, 0xf5, 0xaf, 0x73, 0x60, 0xbd, 0xb1), pid = 134 };

		///
		///  DAX Sound Radar Enable
		///
		public static PropertyKey PKEY_DAX_SoundRadar_Enable = new PropertyKey { fmtid = new Guid(0xA33C02BA, 0xBB48, 0x4491, 0xa7, 0x5d, 0x4f, 0x6f, 0x91, 0xf5, 0x01, 0xd1), pid = 1 };

		///
		///  DAX Sound Radar Sound Map (VT_VECTOR|VT_I4): sector edges followed by the same number of strengths
		///
		public static PropertyKey PKEY_DAX_SoundRadar_SoundMap = new PropertyKey { fmtid = new Guid(0xA33C02BA, 0xBB48, 0x4491, 0xa7, 0x5d, 0x4f, 0x6f, 0x91, 0xf5, 0x01, 0xd1), pid = 2 };

		///
		///  DAX Sound Radar Noise Floor
		///
		public static PropertyKey PKEY_DAX_SoundRadar_Noise_Floor = new PropertyKey { fmtid = new Guid(0xA33C02BA, 0xBB48, 0x4491, 0xa7, 0x5d, 0x4f, 0x6f, 0x91, 0xf5, 0x01, 0xd1), pid = 10 };

		///
		///  DAX Sound Radar Sensitivity Boost
		///
		public static PropertyKey PKEY_DAX_SoundRadar_Sensitivity_Boost = new PropertyKey { fmtid = new Guid(0xA33C02BA, 0xBB48, 0x4491, 0xa7, 0x5d, 0x4f, 0x6f, 0x91, 0xf5, 0x01, 0xd1), pid = 11 };

		///
		///  DAX Sound Radar Smoothing Amount
		///
		public static PropertyKey PKEY_DAX_SoundRadar_Smoothing_Amount = new PropertyKey { fmtid = new Guid(0xA33C02BA, 0xBB48, 0x4491, 0xa7, 0x5d, 0x4f, 0x6f, 0x91, 0xf5, 0x01, 0xd1), pid = 12 };

		///
		///  DAX Sound Radar Refresh Rate
		///
		public static PropertyKey PKEY_DAX_SoundRadar_Refresh_Rate = new PropertyKey { fmtid = new Guid(0xA33C02BA, 0xBB48, 0x4491, 0xa7, 0x5d, 0x4f, 0x6f, 0x91, 0xf5, 0x01, 0xd1), pid = 20 };

		///
		///  DAX Max supported SFX instance Setting at Endpoint/Driver level
		///
		public static PropertyKey PKEY_DAX_APOCONTROL_SFX_MaxInstance = new PropertyKey { fmtid = new Guid(0xc5e4949, 0x7a67, 0x4B9E, 0x90, 0x69, 0x1d, 0x62, 0x59, 0x68, 0x24, 0x36), pid = 3203 };
	}
}
