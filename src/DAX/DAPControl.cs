/*
 * Keeps two targets of one audio endpoint in step with tuning parameters: a property store set
 * through ApoPropStore and a processor object set through dsp. Assigning the store reads back the
 * values it already holds into the caches op_llcp and op_vlldp_apo. Assigning the processor
 * selects the module matching the endpoint's form factor and clears op_vlldp_dsp. Update then
 * compares each new value with the matching cache, writes only what differs, and records it; a
 * null cache makes every value be written. Store values travel as VT_I4, VT_UI4, int vectors, or
 * blobs of four-byte fields with length-prefixed arrays, and queries parse the same layouts back.
 */
using MMDeviceAPILib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ValleRio;

namespace DAX
{
    /// <summary>
    /// Bound to a single endpoint for its whole life. The endpoint's stream format and form factor
    /// decide the channel count, sample rate and processor module used below.
    /// </summary>
    public class DAPControl
    {
        /// <summary>
        /// Source of the channel count, sample rate and form factor. The three getters read it
        /// afresh on each access, so a format change on the endpoint shows up on the next Update.
        /// </summary>
        private FentetiaEndpointInfo _parentEndpointInfo;

        /// <summary>
        /// The values last read from or written to the store under the non-VLLDP keys. While it is
        /// null, the next UpdateLLCP writes every value and builds a new cache.
        /// </summary>
        private DAPParameters op_llcp = null;
        /// <summary>
        /// Cache for the VLLDP keys of the store, filled by QueryVLLDP_APO or built by UpdateVLLDP.
        /// Null means the next update writes all of them.
        /// </summary>
        private DAPParameters_VLLDP op_vlldp_apo = null;
        /// <summary>
        /// Every store read and write checks this first and does nothing when it is null.
        /// </summary>
        private IPropertyStore _apo = null;

        /// <summary>
        /// Cache of what was last sent to the processor. The dsp setter clears it, because the
        /// processor cannot be read back.
        /// </summary>
        private DAPParameters_VLLDP op_vlldp_dsp = null;
        /// <summary>
        /// Processor target. Update skips it while null.
        /// </summary>
        private IFentetiaDspVlldp _dsp = null;

        public DAPControl(FentetiaEndpointInfo parentEndpoint)
        {
            _parentEndpointInfo = parentEndpoint;
        }

        /// <summary>
        /// Sent to the processor as its channel count on each VLLDP12 update.
        /// </summary>
        public uint ChannelNumber
        {
            get => _parentEndpointInfo.sys_streamFormat.nChannels;
        }
        public EndpointFormFactor FormFactor
        {
            get => _parentEndpointInfo.RealFormFactor;
        }
        /// <summary>
        /// Chooses which coefficient set goes to the processor. Only 44100, 96000 and 192000 select
        /// their own set; any other rate uses the 48 kHz set.
        /// </summary>
        public uint SamplesPerSec
        {
            get => _parentEndpointInfo.sys_streamFormat.nSamplesPerSec;
        }
        /// <summary>
        /// Selects the 8CH gains key over the plain one, and decides whether the channel count and
        /// coefficient keys are read and written. Set it before assigning ApoPropStore, since the
        /// setter's read-back already depends on it.
        /// </summary>
        public bool IsXmlVer_VLLDP12 { get; set; }
        /// <summary>
        /// The dsp setter sets this from the selected module's version. It keeps its previous value
        /// when no module matches the form factor.
        /// </summary>
        public bool IsDSPVer12 { get; set; }

        public IPropertyStore ApoPropStore
        {
            get => _apo;
            // Replacing the store runs both read-backs against it, LLCP first. A read-back that
            // finds every value replaces its cache. An incomplete one, including the one run for a
            // null store, leaves the earlier cache as it was.
            set
            {
                _apo = value;
                QueryLLCP();
                QueryVLLDP_APO();
            }
        }

        public IFentetiaDspVlldp dsp
        {
            get => _dsp;
            // Assigning runs module selection and clears the processor cache, so the next Update
            // sends every VLLDP value to the new object.
            set
            {
                _dsp = value;
                QueryVLLDP_DSP();
            }
        }

        /// <summary>
        /// Succeeds only when there is a store, GetValue returns S_OK and the variant is VT_I4. The
        /// &amp;&amp; chain stops before the type is read when GetValue fails. On failure value is
        /// left untouched.
        /// </summary>
        public bool GetPropertyStoreInt(ref PropertyKey key, ref int value)
        {
            PropVariant v;
            if (_apo != null && _apo.GetValue(ref key, out v) == Constants.S_OK
                && v.vt == VarEnum.VT_I4)
            {
                value = v.lValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a single int that UpdateVLLDP stored as a one-element VT_I4 vector; the params
        /// argument of SetPropertyStoreIntArray wraps it. An empty vector, a vector of two or more,
        /// or any other type gives false.
        /// </summary>
        private bool GetPropertyStoreInt_VLLDP(ref PropertyKey key, ref int value)
        {
            int[] values = null;
            if ((values = GetPropertyStoreIntArray(ref key)) != null && values.Length == 1)
            {
                value = values[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// The uint travels as VT_I4 bits, mirroring UpdateLLCP, which casts uints to int before
        /// writing. For example, 4294967295 is stored as -1 and comes back here as 4294967295.
        /// </summary>
        private bool GetPropertyStoreUInt(ref PropertyKey key, ref uint value)
        {
            int v = 0;
            bool ret = false;
            if (GetPropertyStoreInt(ref key, ref v))
            {
                value = (uint)v;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Accepts only VT_UI4, which is what SetPropertyStoreUInt writes for the VLLDP enable and
        /// regulator values. A VT_I4 under the same key is rejected.
        /// </summary>
        private bool GetPropertyStoreUInt_VLLDP(ref PropertyKey key, ref uint value)
        {
            PropVariant v;
            if (_apo != null && _apo.GetValue(ref key, out v) == Constants.S_OK
                && v.vt == VarEnum.VT_UI4)
            {
                value = v.ulValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a managed copy of a non-empty VT_I4 vector and releases the native buffer. With
        /// no store, another type or zero elements the result is null, so callers that chain on !=
        /// null count an empty vector as missing.
        /// </summary>
        public int[] GetPropertyStoreIntArray(ref PropertyKey key)
        {
            if (_apo != null)
            {
                PropVariant v;
                _apo.GetValue(ref key, out v);
                if (v.vt == (VarEnum.VT_VECTOR | VarEnum.VT_I4) && v.cal.cElems > 0)
                {
                    // The elements are copied out before FreeHGlobal releases pElems; the pointer
                    // is not touched after that.
                    int size = (int)v.cal.cElems;
                    int[] array = new int[size];
                    Marshal.Copy(v.cal.pElems, array, 0, size);
                    Marshal.FreeHGlobal(v.cal.pElems);
                    return array;
                }
                // Frees the buffer of an empty vector, which returns null. Other types hold no
                // vector buffer.
                if (v.vt == (VarEnum.VT_VECTOR | VarEnum.VT_I4))
                    Marshal.FreeHGlobal(v.cal.pElems);
            }
            return null;
        }

        /// <summary>
        /// Packs the ints into a native buffer of four bytes per element, for example {3, -2} into
        /// 8 bytes with cElems 2. The buffer is freed as soon as SetValue returns, so it exists
        /// only for this call. A single int passed through params becomes a one-element vector.
        /// </summary>
        public void SetPropertyStoreIntArray(ref PropertyKey key, params int[] values)
        {
            if (_apo != null)
            {
                IntPtr arrayPtr = Marshal.AllocHGlobal(4 * values.Length);
                Marshal.Copy(values, 0, arrayPtr, values.Length);
                PropVariant v = new PropVariant();
                v.vt = VarEnum.VT_VECTOR | VarEnum.VT_I4;
                v.cal.cElems = (uint)values.Length;
                v.cal.pElems = arrayPtr;
                _apo.SetValue(ref key, ref v);
                Marshal.FreeHGlobal(arrayPtr);
            }
        }

        /// <summary>
        /// Writes a VT_UI4 that GetPropertyStoreUInt_VLLDP reads back.
        /// </summary>
        public void SetPropertyStoreUInt(ref PropertyKey key, uint value)
        {
            if (_apo != null)
            {
                PropVariant v = new PropVariant();
                v.vt = VarEnum.VT_UI4;
                v.ulValue = value;
                _apo.SetValue(ref key, ref v);
            }
        }

        /// <summary>
        /// Writes a VT_I4. Both plain ints and uints cast to int go through here, and both getters
        /// read it back.
        /// </summary>
        public void SetPropertyStoreInt(ref PropertyKey key, int value)
        {
            if (_apo != null)
            {
                PropVariant v = new PropVariant();
                v.vt = VarEnum.VT_I4;
                v.lValue = value;
                _apo.SetValue(ref key, ref v);
            }
        }

        /// <summary>
        /// cbSize counts bytes, not elements: three ints make a 12-byte blob. As with the int
        /// vector, the native copy is freed once SetValue returns.
        /// </summary>
        public void SetPropertyStoreBlob(ref PropertyKey key, int[] values)
        {
            if (_apo != null)
            {
                int size = 4 * values.Length;
                IntPtr arrayPtr = Marshal.AllocHGlobal(size);
                Marshal.Copy(values, 0, arrayPtr, values.Length);
                PropVariant v = new PropVariant();
                v.vt = VarEnum.VT_BLOB;
                v.blob.cbSize = (uint)size;
                v.blob.pBlobData = arrayPtr;
                _apo.SetValue(ref key, ref v);
                Marshal.FreeHGlobal(arrayPtr);
            }
        }

        /// <summary>
        /// The caller keeps ownership of data and frees it afterwards; size is in bytes. UpdateLLCP
        /// builds data with the Copy helpers and frees it after each write.
        /// </summary>
        public void SetPropertyStoreBlob(ref PropertyKey key, IntPtr data, int size)
        {
            if (_apo != null)
            {
                PropVariant v = new PropVariant();
                v.vt = VarEnum.VT_BLOB;
                v.blob.cbSize = (uint)size;
                v.blob.pBlobData = data;
                _apo.SetValue(ref key, ref v);
            }
        }

        /// <summary>
        /// Writes the element count, then the elements as int bits, and returns the address just
        /// past them so calls can be chained. For example, {100, 200} writes 2, 100, 200 and
        /// returns dst + 12. Null writes a 0 prefix and returns dst + 4. The caller's size formula
        /// must count the 4-byte prefix.
        /// </summary>
        private IntPtr CopyUintArray(uint[] src, IntPtr dst)
        {
            Marshal.WriteInt32(dst, src == null ? 0 : src.Length);
            if (src != null)
            {
                int[] array = src.Select(t => (int)t).ToArray();
                Marshal.Copy(array, 0, dst + 4, array.Length);
            }
            return dst + 4 + ((src != null) ? src.Length * 4 : 0);
        }

        /// <summary>
        /// Same layout as CopyUintArray. ParseBlobIntArray reads it back, and a 0 prefix becomes
        /// null there, so null survives a round trip.
        /// </summary>
        private IntPtr CopyIntArray(int[] src, IntPtr dst)
        {
            Marshal.WriteInt32(dst, src == null ? 0 : src.Length);
            if (src != null)
            {
                Marshal.Copy(src, 0, dst + 4, src.Length);
            }
            return dst + 4 + ((src != null) ? src.Length * 4 : 0);
        }

        /// <summary>
        /// A bare four-byte field with no length prefix, used for counts and single values.
        /// </summary>
        private IntPtr CopyUint(uint value, IntPtr dst)
        {
            Marshal.WriteInt32(dst, (int)value);
            return dst + 4;
        }

        /// <summary>
        /// Reads only when four bytes remain, and advances offset only on success. With cbSize 8,
        /// reads at offsets 0 and 4 succeed and a read at 8 returns false, leaving value and offset
        /// unchanged.
        /// </summary>
        private bool ParseBlobInt(Blob blob, ref int value, ref int offset)
        {
            bool ret = false;
            if (blob.cbSize >= offset + 4)
            {
                value = Marshal.ReadInt32(blob.pBlobData + offset);
                offset += 4;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Same bounds rule; the int's bits are reinterpreted as a uint.
        /// </summary>
        private bool ParseBlobUInt(Blob blob, ref uint value, ref int offset)
        {
            int v = 0;
            bool ret = false;
            if (ParseBlobInt(blob, ref v, ref offset))
            {
                value = (uint)v;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Reads the count prefix, then checks that count elements fit before copying them. For
        /// example, cbSize 16 with prefix 3 at offset 0 moves to offset 4, needs 16 ≤ 16, copies
        /// three ints and ends at 16. A count of zero, or a negative one (the size test then
        /// passes), sets value to null and still succeeds.
        /// </summary>
        private bool ParseBlobIntArray(Blob blob, ref int[] value, ref int offset)
        {
            bool ret = false;
            int count = 0;
            if (ParseBlobInt(blob, ref count, ref offset) && blob.cbSize >= (offset + count * 4))
            {
                if (count > 0)
                {
                    value = new int[count];
                    Marshal.Copy(blob.pBlobData + offset, value, 0, count);
                    offset += count * 4;
                }
                else
                {
                    value = null;
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Needs a non-null result from the int parse, so a zero-length array fails here, and so
        /// does any query that depends on it. BlockCopy moves raw bits, so -1 becomes 4294967295.
        /// </summary>
        private bool ParseBlobUIntArray(Blob blob, ref uint[] value, ref int offset)
        {
            bool ret = false;
            int[] v = null;
            if (ParseBlobIntArray(blob, ref v, ref offset) && v != null)
            {
                value = new uint[v.Length];
                Buffer.BlockCopy(v, 0, value, 0, v.Length * 4);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Equal when both are the same reference, including both null. Exactly one null counts as
        /// different; otherwise the arrays are compared element by element.
        /// </summary>
        private static bool CompareArray<T>(T[] array1, T[] array2)
        {
            if (array1 == array2) return true;
            if (array1 == null || array2 == null) return false;
            return array1.SequenceEqual(array2);
        }

        /// <summary>
        /// One-level copy. Used when caching band arrays so that later edits to the caller's arrays
        /// cannot alter the cache.
        /// </summary>
        private static T[] CloneArray<T>(T[] src)
        {
            if (src == null)
                return null;
            return (T[])src.Clone();
        }

        /// <summary>
        /// Copies the outer array and each inner array, so the cached gain tables share no array
        /// with the parameters they came from.
        /// </summary>
        private static T[][] CloneArray<T>(T[][] src)
        {
            if (src == null)
                return null;
            T[][] dst = (T[][])src.Clone();
            for (int i = 0; i < src.Length; i++)
            {
                dst[i] = CloneArray(src[i]);
            }
            return dst;
        }

        /// <summary>
        /// Reads a VT_BLOB value, hands it to parse and frees it. False when the store has no blob
        /// under key or parse fails.
        /// </summary>
        private bool GetPropertyStoreBlob(ref PropertyKey key, Func<Blob, bool> parse)
        {
            PropVariant v;
            bool ret = false;
            if (_apo != null && _apo.GetValue(ref key, out v) == Constants.S_OK
                && v.vt == VarEnum.VT_BLOB)
            {
                ret = parse(v.blob);
                // The blob is freed right after parse returns, so parse must copy out everything
                // it keeps. The Parse helpers do this through ReadInt32 and Marshal.Copy.
                Marshal.FreeHGlobal(v.blob.pBlobData);
            }
            return ret;
        }

        /// <summary>
        /// Reads back, in the layouts UpdateLLCP writes, every value the store already holds. Only
        /// when all of them are there does the result become the cache, so a store that lacks any
        /// value still gets a full push on the next update.
        /// </summary>
        private void QueryLLCP()
        {
            var p = new DAPParameters();
            // The chain stops at the first missing or mistyped value, and p is then discarded.
            // Both optimizer blobs are parsed into the same fields, so both must be present and
            // the 10ch contents are the ones kept. Uint fields are read as VT_I4 bits, matching
            // UpdateLLCP's casts.
            bool ok = GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_SystemGain, ref p.SystemGain)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_CalibrationBoost, ref p.CalibrationBoost)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolmaxBoost, ref p.VolmaxBoost)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Pregain, ref p.Pregain)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Postgain, ref p.Postgain)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeModelerCalibration, ref p.VolumeModelerCalibration)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeLevelerOutTarget, ref p.VolumeLevelerOutTarget)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeLevelerInTarget, ref p.VolumeLevelerInTarget)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeModelerEnable, ref p.VolumeModelerEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_IeqEnable, ref p.IeqEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeLevelerEnable, ref p.VolumeLevelerEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeLevelerAmount, ref p.VolumeLevelerAmount)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_IeqAmount, ref p.IeqAmount)
                && GetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_IeqBands,
                    blob => ParseBands(blob, ref p.IeqBandsCount, ref p.IeqBandsCenters, ref p.IeqBandsTargets))
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_BassEnhancerEnable, ref p.BassEnhancerEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_BassEnhancerBoost, ref p.BassEnhancerBoost)
                && GetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_BassEnhancerCutoffFrequency, ref p.BassEnhancerCutoffFrequency)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_BassEnhancerWidth, ref p.BassEnhancerWidth)
                && GetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_AudioOptimizerBands_8ch, blob => ParseAudioOptimizerBands(blob, p))
                && GetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_AudioOptimizerBands_10ch, blob => ParseAudioOptimizerBands(blob, p))
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_AudioOptimizerEnable, ref p.AudioOptimizerEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_GraphicEqualizerEnable, ref p.GraphicEqualizerEnable)
                && GetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_GraphicEqualizerBands,
                    blob => ParseBands(blob, ref p.GraphicEqualizerBandsCount, ref p.GraphicEqualizerBandsFreq, ref p.GraphicEqualizerBandsGains))
                && GetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorTuning, blob =>
                {
                    // Each blob lambda keeps its own offset starting at 0. Layout: band count,
                    // centers as uints, then the low, high and isolated-band int arrays, each with
                    // its own length prefix.
                    int offset = 0;
                    return ParseBlobUInt(blob, ref p.RegulatorTuningBandsCount, ref offset)
                        && ParseBlobUIntArray(blob, ref p.RegulatorTuningBandCenters, ref offset)
                        && ParseBlobIntArray(blob, ref p.RegulatorTuningLowThresholds, ref offset)
                        && ParseBlobIntArray(blob, ref p.RegulatorTuningHighThresholds, ref offset)
                        && ParseBlobIntArray(blob, ref p.RegulatorTuningIsolatedBands, ref offset);
                })
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorEnable, ref p.RegulatorEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorSpeakerDistortionEnable, ref p.RegulatorSpeakerDistortionEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorRelaxationAmount, ref p.RegulatorRelaxationAmount)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorTimbrePreservation, ref p.RegulatorTimbrePreservation)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorOverdrive, ref p.RegulatorOverdrive)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerHeadphoneReverbGain, ref p.VirtualizerHeadphoneReverbGain)
                && GetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerSpeakerAngle, ref p.VirtualizerSpeakerAngle)
                && GetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerSpeakerStartFreq, ref p.VirtualizerSpeakerStartFreq)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Mi2ieqSteeringEnable, ref p.Mi2ieqSteeringEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Mi2dvLevelerSteeringEnable, ref p.Mi2dvLevelerSteeringEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Mi2dialogEnhancerSteeringEnable, ref p.Mi2dialogEnhancerSteeringEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Mi2surroundCompressorSteeringEnable, ref p.Mi2surroundCompressorSteeringEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_SurroundDecoderEnable, ref p.SurroundDecoderEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_SurroundBoost, ref p.SurroundBoost)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_DeDucking, ref p.DeDucking)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_DeAmount, ref p.DeAmount)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_DeEnable, ref p.DeEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_SurroundVirtualizerEnable, ref p.SurroundVirtualizerEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_HeightVirtualizerEnable, ref p.HeightVirtualizerEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassMode, ref p.VirtualBassMode)
                && GetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassSrcFreqs, blob =>
                {
                    // Two bare ints with no prefix, matching the 8-byte blob UpdateLLCP writes.
                    int offset = 0;
                    return ParseBlobInt(blob, ref p.VirtualBassSrcFreqsLow, ref offset)
                        && ParseBlobInt(blob, ref p.VirtualBassSrcFreqsHigh, ref offset);
                })
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassOverallGain, ref p.VirtualBassOverallGain)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassSlopeGain, ref p.VirtualBassSlopeGain)
                && GetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassSubgains, blob =>
                {
                    // The stored count is a separate field ahead of the array's own length prefix;
                    // the two are not checked against each other.
                    int offset = 0;
                    return ParseBlobInt(blob, ref p.VirtualBassSubgainsCount, ref offset)
                        && ParseBlobIntArray(blob, ref p.VirtualBassSubgains, ref offset);
                })
                && GetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassMixFreqs, blob =>
                {
                    // Same two-int layout as the source frequencies.
                    int offset = 0;
                    return ParseBlobInt(blob, ref p.VirtualBassMixFreqsLow, ref offset)
                        && ParseBlobInt(blob, ref p.VirtualBassMixFreqsHigh, ref offset);
                })
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Mi2virtSteeringEnable, ref p.Mi2virtSteeringEnable)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_BassExtractionEnable, ref p.BassExtractionEnable)
                && GetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_BassExtractionCutoffFrequency, ref p.BassExtractionCutoffFrequency)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_HeightFilterMode, ref p.HeightFilterMode)
                && GetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_ProcessOptimizerEnable, ref p.ProcessOptimizerEnable)
                && GetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_ProcessOptimizerBands,
                    blob => ParseBands(blob, ref p.ProcessOptimizerBandsCount, ref p.ProcessOptimizerBandsFreq, ref p.ProcessOptimizerBandsGains))
                && GetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_TuningPartialOutputMode, blob =>
                {
                    // Channel count, then a prefixed matrix. A null matrix written as a 0 prefix
                    // parses back as null and still succeeds.
                    int offset = 0;
                    return ParseBlobUInt(blob, ref p.TuningPartialOutputModeChannels, ref offset)
                        && ParseBlobIntArray(blob, ref p.TuningPartialOutputModeMatrix, ref offset);
                })
                && GetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerFrontSpeakerAngle, ref p.VirtualizerFrontSpeakerAngle)
                && GetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerHeightSpeakerAngle, ref p.VirtualizerHeightSpeakerAngle)
                && GetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerSurroundSpeakerAngle, ref p.VirtualizerSurroundSpeakerAngle);
            // The cache is replaced only by a complete read; otherwise the previous op_llcp, null
            // or not, stays.
            if (ok)
            {
                op_llcp = p;
            }
        }

        /// <summary>
        /// The band layout: count, then length-prefixed frequencies and gains.
        /// </summary>
        private bool ParseBands(Blob blob, ref uint count, ref uint[] frequencies, ref int[] gains)
        {
            // A frequency array of zero length makes the whole parse fail, while a zero-length
            // gain array becomes null and passes. The count comes first and is not checked against
            // either array's length.
            int offset = 0;
            return ParseBlobUInt(blob, ref count, ref offset)
                && ParseBlobUIntArray(blob, ref frequencies, ref offset)
                && ParseBlobIntArray(blob, ref gains, ref offset);
        }

        /// <summary>
        /// The audio optimizer blob: band count, frequencies, then the ten gain arrays.
        /// </summary>
        private bool ParseAudioOptimizerBands(Blob blob, DAPParameters p)
        {
            int offset = 0;
            bool ret = ParseBlobUInt(blob, ref p.AudioOptimizerBandsCount, ref offset)
                && ParseBlobUIntArray(blob, ref p.AudioOptimizerBandsFreq, ref offset);
            // Reads as many gain arrays as the outer array has entries when DAPParameters is
            // constructed, and replaces each entry in turn. UpdateLLCP writes ten of them.
            for (int i = 0; ret && i < p.AudioOptimizerBandsGains.Length; i++)
            {
                ret = ParseBlobIntArray(blob, ref p.AudioOptimizerBandsGains[i], ref offset);
            }
            return ret;
        }

        /// <summary>
        /// Reads back what UpdateVLLDP writes to the store; the channel-count and coefficient keys
        /// only for the VLLDP12 layout. As in QueryLLCP, a partial result is dropped.
        /// </summary>
        private void QueryVLLDP_APO()
        {
            var p = new DAPParameters_VLLDP();
            // Must pick the same key as UpdateVLLDP, otherwise the read-back misses the gains
            // written under the other key.
            var aoGainsKey = IsXmlVer_VLLDP12
                ? PropertyKeys.PKEY_FentetiaAPO_VLLDP_AudioOptimizerGains_8CH
                : PropertyKeys.PKEY_FentetiaAPO_VLLDP_AudioOptimizerGains;
            // System gain and postgain must be one-element int vectors, the enable and regulator
            // scalars VT_UI4, and each array a non-empty vector. When IsXmlVer_VLLDP12 is false,
            // the last group is true without reading anything.
            bool ok = GetPropertyStoreInt_VLLDP(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_SystemGain, ref p.system_gain)
                && GetPropertyStoreInt_VLLDP(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_SystemPostgain, ref p.postgain)
                && GetPropertyStoreUInt_VLLDP(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_AudioOptimizerEnable, ref p.audio_optimizer_enable)
                && (p.audio_optimizer_gains_fusion = GetPropertyStoreIntArray(ref aoGainsKey)) != null
                && GetPropertyStoreUInt_VLLDP(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorTimbrePreservation, ref p.regulator_timbre_preservation)
                && GetPropertyStoreUInt_VLLDP(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorOverdrive, ref p.regulator_overdrive)
                && GetPropertyStoreUInt_VLLDP(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorRelaxationAmount, ref p.regulator_relaxation_amount)
                && GetPropertyStoreUInt_VLLDP(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorSpeakerDistortionEnable, ref p.regulator_speaker_distortion_enable)
                && (p.regulator_isolated_bands = GetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorIsolatedBands)) != null
                && (p.regulator_thresholds_low = GetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorThresholds_low)) != null
                && (p.regulator_thresholds_high = GetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorThresholds_high)) != null
                && (!IsXmlVer_VLLDP12
                    || (GetPropertyStoreInt_VLLDP(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_Max_Channels_Number, ref p.max_num_channels)
                        && (p.coefficient_44 = GetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_44)) != null
                        && (p.coefficient_48 = GetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_48)) != null
                        && (p.coefficient_96 = GetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_96)) != null
                        && (p.coefficient_192 = GetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_192)) != null));
            // Only a complete read replaces op_vlldp_apo.
            if (ok)
            {
                op_vlldp_apo = p;
            }
        }

        /// <summary>
        /// The processor has no getters: its state is its module list. The module for this
        /// endpoint's form factor is selected, and the cache is dropped so that the next update
        /// pushes everything to it.
        /// </summary>
        private void QueryVLLDP_DSP()
        {
            // Cleared before the null check, so even unassigning the processor leaves no cache.
            op_vlldp_dsp = null;
            if (_dsp == null)
            {
                return;
            }
            // Scans the modules in index order and selects the first whose form factor equals the
            // endpoint's. When none matches, no module is selected and IsDSPVer12 is unchanged.
            int count = _dsp.GetModuleCount();
            for (int i = 0; i < count; i++)
            {
                Guid deviceId;
                uint formFactor, moduleType;
                string name, version;
                _dsp.GetModuleInfo((uint)i, out deviceId, out formFactor, out name, out moduleType, out version);
                if (formFactor == (uint)FormFactor)
                {
                    _dsp.SelectModule(i);
                    Version ver;
                    // Version.TryParse needs at least major.minor. "1.2" and "1.10" count as 1.2
                    // or later; "1.1", "1" and unparseable text give false.
                    IsDSPVer12 = Version.TryParse(version, out ver) && ver >= new Version(1, 2);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs action and records newValue when forced or when the value differs from the cache;
        /// returns whether it wrote. The cache is set only after action returns, so a throwing
        /// write keeps the old value and is retried next time. For value types the null test never
        /// matches.
        /// </summary>
        private bool UpdateProperty<T>(
            bool forceUpdate, ref T oldValue, T newValue, Action<T> action)
        {
            if (newValue == null)
                return false;
            if (typeof(T).IsArray)
            {
                // Within the array branch only int[] is compared, by contents through
                // CompareArray; any other array type returns false without calling action.
                if (typeof(T) == typeof(int[])
                    && (forceUpdate || !CompareArray(oldValue as int[], newValue as int[])))
                {
                    action(newValue);
                    // The cache keeps the same array object that was passed in, not a copy.
                    oldValue = newValue;
                    return true;
                }
            }
            else if (forceUpdate || !oldValue.Equals(newValue))
            {
                action(newValue);
                oldValue = newValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The count and both arrays form one blob, so any difference rewrites all three. The cache
        /// stores copies through CloneArray.
        /// </summary>
        private void UpdateIeqBands(
            bool forceUpdate, ref DAPParameters op, DAPParameters param, Action<DAPParameters> action)
        {
            if (forceUpdate
                || op.IeqBandsCount != param.IeqBandsCount
                || !CompareArray(op.IeqBandsCenters, param.IeqBandsCenters)
                || !CompareArray(op.IeqBandsTargets, param.IeqBandsTargets))
            {
                action(param);
                op.IeqBandsCount = param.IeqBandsCount;
                op.IeqBandsCenters = CloneArray(param.IeqBandsCenters);
                op.IeqBandsTargets = CloneArray(param.IeqBandsTargets);
            }
        }
        private void UpdateAudioOptimizerBands(
            bool forceUpdate, ref DAPParameters op, DAPParameters param, Action<DAPParameters> action)
        {
            // With forceUpdate the || stops before the cache's inner arrays are indexed, so a
            // freshly built cache is never read. Otherwise indexes 0 to 9 must exist in both
            // objects.
            if (forceUpdate
                || op.AudioOptimizerBandsCount != param.AudioOptimizerBandsCount
                || !CompareArray(op.AudioOptimizerBandsFreq, param.AudioOptimizerBandsFreq)
                || !CompareArray(op.AudioOptimizerBandsGains[0], param.AudioOptimizerBandsGains[0])
                || !CompareArray(op.AudioOptimizerBandsGains[1], param.AudioOptimizerBandsGains[1])
                || !CompareArray(op.AudioOptimizerBandsGains[2], param.AudioOptimizerBandsGains[2])
                || !CompareArray(op.AudioOptimizerBandsGains[3], param.AudioOptimizerBandsGains[3])
                || !CompareArray(op.AudioOptimizerBandsGains[4], param.AudioOptimizerBandsGains[4])
                || !CompareArray(op.AudioOptimizerBandsGains[5], param.AudioOptimizerBandsGains[5])
                || !CompareArray(op.AudioOptimizerBandsGains[6], param.AudioOptimizerBandsGains[6])
                || !CompareArray(op.AudioOptimizerBandsGains[7], param.AudioOptimizerBandsGains[7])
                || !CompareArray(op.AudioOptimizerBandsGains[8], param.AudioOptimizerBandsGains[8])
                || !CompareArray(op.AudioOptimizerBandsGains[9], param.AudioOptimizerBandsGains[9]))
            {
                action(param);
                op.AudioOptimizerBandsCount = param.AudioOptimizerBandsCount;
                op.AudioOptimizerBandsFreq = CloneArray(param.AudioOptimizerBandsFreq);
                op.AudioOptimizerBandsGains = CloneArray(param.AudioOptimizerBandsGains);
            }
        }
        private void UpdateGraphicEqualizerBands(
            bool forceUpdate, ref DAPParameters op, DAPParameters param, Action<DAPParameters> action)
        {
            // One blob holds count, frequencies and gains; any change resends all of them.
            if (forceUpdate
                || op.GraphicEqualizerBandsCount != param.GraphicEqualizerBandsCount
                || !CompareArray(op.GraphicEqualizerBandsFreq, param.GraphicEqualizerBandsFreq)
                || !CompareArray(op.GraphicEqualizerBandsGains, param.GraphicEqualizerBandsGains))
            {
                action(param);
                op.GraphicEqualizerBandsCount = param.GraphicEqualizerBandsCount;
                op.GraphicEqualizerBandsFreq = CloneArray(param.GraphicEqualizerBandsFreq);
                op.GraphicEqualizerBandsGains = CloneArray(param.GraphicEqualizerBandsGains);
            }
        }
        private void UpdateRegulatorTuning(
            bool forceUpdate, ref DAPParameters op, DAPParameters param, Action<DAPParameters> action)
        {
            // The count and four arrays share one blob, so a change to any threshold resends the
            // band centers too.
            if (forceUpdate
                || op.RegulatorTuningBandsCount != param.RegulatorTuningBandsCount
                || !CompareArray(op.RegulatorTuningBandCenters, param.RegulatorTuningBandCenters)
                || !CompareArray(op.RegulatorTuningLowThresholds, param.RegulatorTuningLowThresholds)
                || !CompareArray(op.RegulatorTuningHighThresholds, param.RegulatorTuningHighThresholds)
                || !CompareArray(op.RegulatorTuningIsolatedBands, param.RegulatorTuningIsolatedBands))
            {
                action(param);
                op.RegulatorTuningBandsCount = param.RegulatorTuningBandsCount;
                op.RegulatorTuningBandCenters = CloneArray(param.RegulatorTuningBandCenters);
                op.RegulatorTuningLowThresholds = CloneArray(param.RegulatorTuningLowThresholds);
                op.RegulatorTuningHighThresholds = CloneArray(param.RegulatorTuningHighThresholds);
                op.RegulatorTuningIsolatedBands = CloneArray(param.RegulatorTuningIsolatedBands);
            }
        }
        private void UpdateVirtualBassSrcFreqs(
            bool forceUpdate, ref DAPParameters op, DAPParameters param, Action<DAPParameters> action)
        {
            // Two scalars in one blob; either differing resends both.
            if (forceUpdate
                || op.VirtualBassSrcFreqsLow != param.VirtualBassSrcFreqsLow
                || op.VirtualBassSrcFreqsHigh != param.VirtualBassSrcFreqsHigh)
            {
                action(param);
                op.VirtualBassSrcFreqsLow = param.VirtualBassSrcFreqsLow;
                op.VirtualBassSrcFreqsHigh = param.VirtualBassSrcFreqsHigh;
            }
        }
        private void UpdateVirtualBassSubgains(
            bool forceUpdate, ref DAPParameters op, DAPParameters param, Action<DAPParameters> action)
        {
            // The count and the array are compared separately, because the blob stores both.
            if (forceUpdate
                || op.VirtualBassSubgainsCount != param.VirtualBassSubgainsCount
                || !CompareArray(op.VirtualBassSubgains, param.VirtualBassSubgains))
            {
                action(param);
                op.VirtualBassSubgainsCount = param.VirtualBassSubgainsCount;
                op.VirtualBassSubgains = CloneArray(param.VirtualBassSubgains);
            }
        }

        private void UpdateVirtualBassMixFreqs(
            bool forceUpdate, ref DAPParameters op, DAPParameters param, Action<DAPParameters> action)
        {
            // Same two-value rule as the source frequencies.
            if (forceUpdate
                || op.VirtualBassMixFreqsLow != param.VirtualBassMixFreqsLow
                || op.VirtualBassMixFreqsHigh != param.VirtualBassMixFreqsHigh)
            {
                action(param);
                op.VirtualBassMixFreqsLow = param.VirtualBassMixFreqsLow;
                op.VirtualBassMixFreqsHigh = param.VirtualBassMixFreqsHigh;
            }
        }
        private void UpdateProcessOptimizerBands(
            bool forceUpdate, ref DAPParameters op, DAPParameters param, Action<DAPParameters> action)
        {
            // Same grouping as the graphic equalizer bands, under its own key.
            if (forceUpdate
                || op.ProcessOptimizerBandsCount != param.ProcessOptimizerBandsCount
                || !CompareArray(op.ProcessOptimizerBandsFreq, param.ProcessOptimizerBandsFreq)
                || !CompareArray(op.ProcessOptimizerBandsGains, param.ProcessOptimizerBandsGains))
            {
                action(param);
                op.ProcessOptimizerBandsCount = param.ProcessOptimizerBandsCount;
                op.ProcessOptimizerBandsFreq = CloneArray(param.ProcessOptimizerBandsFreq);
                op.ProcessOptimizerBandsGains = CloneArray(param.ProcessOptimizerBandsGains);
            }
        }
        private void UpdateTuningPartialOutputMode(
            bool forceUpdate, ref DAPParameters op, DAPParameters param, Action<DAPParameters> action)
        {
            // The channel count and the matrix travel together. CompareArray treats two null
            // matrices as equal.
            if (forceUpdate
                || op.TuningPartialOutputModeChannels != param.TuningPartialOutputModeChannels
                || !CompareArray(op.TuningPartialOutputModeMatrix, param.TuningPartialOutputModeMatrix))
            {
                action(param);
                op.TuningPartialOutputModeChannels = param.TuningPartialOutputModeChannels;
                op.TuningPartialOutputModeMatrix = CloneArray(param.TuningPartialOutputModeMatrix);
            }
        }

        public void Update(DAPParameters llcp_param, DAPParameters_VLLDP vlldp_param)
        {
            // LLCP runs first and does nothing without a store. The VLLDP caches are passed by ref
            // so UpdateVLLDP can create them in the fields themselves.
            UpdateLLCP(llcp_param);
            UpdateVLLDP(ref op_vlldp_apo, ref op_vlldp_dsp, vlldp_param);
        }

        private void UpdateLLCP(DAPParameters param)
        {
            // Returns before touching op_llcp, so a null cache stays null and a later store still
            // gets a full push.
            if (_apo == null)
            {
                return;
            }

            bool forceUpdate = false;
            // A null cache means nothing is known about the store, so every value is written and
            // the new object records them.
            if (op_llcp == null)
            {
                forceUpdate = true;
                op_llcp = new DAPParameters();
            }

            // Each scalar goes through UpdateProperty. The order follows the read order in
            // QueryLLCP, though no write depends on an earlier one.
            UpdateProperty(forceUpdate, ref op_llcp.SystemGain, param.SystemGain,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_SystemGain, n));

            UpdateProperty(forceUpdate, ref op_llcp.CalibrationBoost, param.CalibrationBoost,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_CalibrationBoost, n));

            UpdateProperty(forceUpdate, ref op_llcp.VolmaxBoost, param.VolmaxBoost,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolmaxBoost, n));

            UpdateProperty(forceUpdate, ref op_llcp.Pregain, param.Pregain,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Pregain, n));

            UpdateProperty(forceUpdate, ref op_llcp.Postgain, param.Postgain,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Postgain, n));

            UpdateProperty(forceUpdate, ref op_llcp.VolumeModelerCalibration, param.VolumeModelerCalibration,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeModelerCalibration, n));

            UpdateProperty(forceUpdate, ref op_llcp.VolumeLevelerOutTarget, param.VolumeLevelerOutTarget,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeLevelerOutTarget, n));

            UpdateProperty(forceUpdate, ref op_llcp.VolumeLevelerInTarget, param.VolumeLevelerInTarget,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeLevelerInTarget, n));

            UpdateProperty(forceUpdate, ref op_llcp.VolumeModelerEnable, param.VolumeModelerEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeModelerEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.IeqEnable, param.IeqEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_IeqEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.VolumeLevelerEnable, param.VolumeLevelerEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeLevelerEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.VolumeLevelerAmount, param.VolumeLevelerAmount,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VolumeLevelerAmount, n));

            UpdateProperty(forceUpdate, ref op_llcp.IeqAmount, param.IeqAmount,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_IeqAmount, n));

            UpdateIeqBands(forceUpdate, ref op_llcp, param, np =>
            {
                // 12 bytes cover the count and two length prefixes. For example, 10 centers and 10
                // targets give 12 + 40 + 40 = 92 bytes.
                int size = 12 + 4 * np.IeqBandsCenters.Length + 4 * np.IeqBandsTargets.Length;
                IntPtr data = Marshal.AllocHGlobal(size);
                IntPtr dataProgress = CopyUint(np.IeqBandsCount, data);
                dataProgress = CopyUintArray(np.IeqBandsCenters, dataProgress);
                dataProgress = CopyIntArray(np.IeqBandsTargets, dataProgress);
                SetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_IeqBands, data, size);
                Marshal.FreeHGlobal(data);
            });

            UpdateProperty(forceUpdate, ref op_llcp.BassEnhancerEnable, param.BassEnhancerEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_BassEnhancerEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.BassEnhancerBoost, param.BassEnhancerBoost,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_BassEnhancerBoost, n));

            // The uint goes out as VT_I4 through a cast; GetPropertyStoreUInt reads the same bits
            // back. Other uint fields below do the same.
            UpdateProperty(forceUpdate, ref op_llcp.BassEnhancerCutoffFrequency, param.BassEnhancerCutoffFrequency,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_BassEnhancerCutoffFrequency, (int)n));

            UpdateProperty(forceUpdate, ref op_llcp.BassEnhancerWidth, param.BassEnhancerWidth,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_BassEnhancerWidth, n));

            UpdateAudioOptimizerBands(forceUpdate, ref op_llcp, param, np =>
            {
                // 12 * 4 covers the count plus eleven length prefixes, one for the frequencies and
                // one for each of the ten gain arrays. For example, 20 frequencies and ten arrays
                // of 20 gains need 48 + 80 + 800 = 928 bytes.
                int size = 12 * 4
                    + 4 * np.AudioOptimizerBandsFreq.Length
                    + 4 * np.AudioOptimizerBandsGains[0].Length
                    + 4 * np.AudioOptimizerBandsGains[1].Length
                    + 4 * np.AudioOptimizerBandsGains[2].Length
                    + 4 * np.AudioOptimizerBandsGains[3].Length
                    + 4 * np.AudioOptimizerBandsGains[4].Length
                    + 4 * np.AudioOptimizerBandsGains[5].Length
                    + 4 * np.AudioOptimizerBandsGains[6].Length
                    + 4 * np.AudioOptimizerBandsGains[7].Length
                    + 4 * np.AudioOptimizerBandsGains[8].Length
                    + 4 * np.AudioOptimizerBandsGains[9].Length;
                IntPtr data = Marshal.AllocHGlobal(size);
                IntPtr dataProgress = CopyUint(np.AudioOptimizerBandsCount, data);
                dataProgress = CopyUintArray(np.AudioOptimizerBandsFreq, dataProgress);
                dataProgress = CopyIntArray(np.AudioOptimizerBandsGains[0], dataProgress);
                dataProgress = CopyIntArray(np.AudioOptimizerBandsGains[1], dataProgress);
                dataProgress = CopyIntArray(np.AudioOptimizerBandsGains[2], dataProgress);
                dataProgress = CopyIntArray(np.AudioOptimizerBandsGains[3], dataProgress);
                dataProgress = CopyIntArray(np.AudioOptimizerBandsGains[4], dataProgress);
                dataProgress = CopyIntArray(np.AudioOptimizerBandsGains[5], dataProgress);
                dataProgress = CopyIntArray(np.AudioOptimizerBandsGains[6], dataProgress);
                dataProgress = CopyIntArray(np.AudioOptimizerBandsGains[7], dataProgress);
                dataProgress = CopyIntArray(np.AudioOptimizerBandsGains[8], dataProgress);
                dataProgress = CopyIntArray(np.AudioOptimizerBandsGains[9], dataProgress);
                // The same blob goes to both the 8ch and 10ch keys, and QueryLLCP needs both
                // present before it accepts a read-back.
                SetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_AudioOptimizerBands_8ch, data, size);
                SetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_AudioOptimizerBands_10ch, data, size);
                Marshal.FreeHGlobal(data);
            });

            UpdateProperty(forceUpdate, ref op_llcp.AudioOptimizerEnable, param.AudioOptimizerEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_AudioOptimizerEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.GraphicEqualizerEnable, param.GraphicEqualizerEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_GraphicEqualizerEnable, n));

            UpdateGraphicEqualizerBands(forceUpdate, ref op_llcp, param, np =>
            {
                // Count plus two prefixes, as for the Ieq bands.
                int size = 12 + 4 * np.GraphicEqualizerBandsFreq.Length + 4 * np.GraphicEqualizerBandsGains.Length;
                IntPtr data = Marshal.AllocHGlobal(size);
                IntPtr dataProgress = CopyUint(np.GraphicEqualizerBandsCount, data);
                dataProgress = CopyUintArray(np.GraphicEqualizerBandsFreq, dataProgress);
                dataProgress = CopyIntArray(np.GraphicEqualizerBandsGains, dataProgress);
                SetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_GraphicEqualizerBands, data, size);
                Marshal.FreeHGlobal(data);
            });

            UpdateRegulatorTuning(forceUpdate, ref op_llcp, param, np =>
            {
                // 20 bytes cover the count and four prefixes. For example, four bands with four
                // values in each array need 20 + 64 = 84 bytes.
                int size = 20 + 4 * np.RegulatorTuningBandCenters.Length
                    + 4 * np.RegulatorTuningLowThresholds.Length
                    + 4 * np.RegulatorTuningHighThresholds.Length
                    + 4 * np.RegulatorTuningIsolatedBands.Length;
                IntPtr data = Marshal.AllocHGlobal(size);
                IntPtr dataProgress = CopyUint(np.RegulatorTuningBandsCount, data);
                dataProgress = CopyUintArray(np.RegulatorTuningBandCenters, dataProgress);
                dataProgress = CopyIntArray(np.RegulatorTuningLowThresholds, dataProgress);
                dataProgress = CopyIntArray(np.RegulatorTuningHighThresholds, dataProgress);
                dataProgress = CopyIntArray(np.RegulatorTuningIsolatedBands, dataProgress);
                SetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorTuning, data, size);
                Marshal.FreeHGlobal(data);
            });

            UpdateProperty(forceUpdate, ref op_llcp.RegulatorEnable, param.RegulatorEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.RegulatorSpeakerDistortionEnable, param.RegulatorSpeakerDistortionEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorSpeakerDistortionEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.RegulatorRelaxationAmount, param.RegulatorRelaxationAmount,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorRelaxationAmount, n));

            UpdateProperty(forceUpdate, ref op_llcp.RegulatorTimbrePreservation, param.RegulatorTimbrePreservation,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorTimbrePreservation, n));

            UpdateProperty(forceUpdate, ref op_llcp.RegulatorOverdrive, param.RegulatorOverdrive,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_RegulatorOverdrive, n));

            UpdateProperty(forceUpdate, ref op_llcp.VirtualizerHeadphoneReverbGain, param.VirtualizerHeadphoneReverbGain,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerHeadphoneReverbGain, n));

            UpdateProperty(forceUpdate, ref op_llcp.VirtualizerSpeakerAngle, param.VirtualizerSpeakerAngle,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerSpeakerAngle, (int)n));

            UpdateProperty(forceUpdate, ref op_llcp.VirtualizerSpeakerStartFreq, param.VirtualizerSpeakerStartFreq,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerSpeakerStartFreq, (int)n));

            UpdateProperty(forceUpdate, ref op_llcp.Mi2ieqSteeringEnable, param.Mi2ieqSteeringEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Mi2ieqSteeringEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.Mi2dvLevelerSteeringEnable, param.Mi2dvLevelerSteeringEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Mi2dvLevelerSteeringEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.Mi2dialogEnhancerSteeringEnable, param.Mi2dialogEnhancerSteeringEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Mi2dialogEnhancerSteeringEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.Mi2surroundCompressorSteeringEnable, param.Mi2surroundCompressorSteeringEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Mi2surroundCompressorSteeringEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.SurroundDecoderEnable, param.SurroundDecoderEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_SurroundDecoderEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.SurroundBoost, param.SurroundBoost,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_SurroundBoost, n));

            UpdateProperty(forceUpdate, ref op_llcp.DeDucking, param.DeDucking,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_DeDucking, n));

            UpdateProperty(forceUpdate, ref op_llcp.DeAmount, param.DeAmount,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_DeAmount, n));

            UpdateProperty(forceUpdate, ref op_llcp.DeEnable, param.DeEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_DeEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.SurroundVirtualizerEnable, param.SurroundVirtualizerEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_SurroundVirtualizerEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.HeightVirtualizerEnable, param.HeightVirtualizerEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_HeightVirtualizerEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.VirtualBassMode, param.VirtualBassMode,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassMode, n));

            UpdateVirtualBassSrcFreqs(forceUpdate, ref op_llcp, param, np =>
            {
                int size = 4 * 2; // two int
                IntPtr data = Marshal.AllocHGlobal(size);
                // Casting int to uint and back keeps the bits, so a negative frequency is written
                // unchanged. There are no prefixes, matching the two ParseBlobInt calls.
                IntPtr dataProgress = CopyUint((uint)np.VirtualBassSrcFreqsLow, data);
                dataProgress = CopyUint((uint)np.VirtualBassSrcFreqsHigh, dataProgress);
                SetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassSrcFreqs, data, size);
                Marshal.FreeHGlobal(data);
            });

            UpdateProperty(forceUpdate, ref op_llcp.VirtualBassOverallGain, param.VirtualBassOverallGain,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassOverallGain, n));

            UpdateProperty(forceUpdate, ref op_llcp.VirtualBassSlopeGain, param.VirtualBassSlopeGain,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassSlopeGain, n));

            UpdateVirtualBassSubgains(forceUpdate, ref op_llcp, param, np =>
            {
                // 8 bytes cover the count and the array's prefix. For example, three subgains make
                // a 20-byte blob.
                int size = 4 * 2 + 4 * np.VirtualBassSubgains.Length;
                IntPtr data = Marshal.AllocHGlobal(size);
                IntPtr dataProgress = CopyUint((uint)np.VirtualBassSubgainsCount, data);
                dataProgress = CopyIntArray(np.VirtualBassSubgains, dataProgress);
                SetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassSubgains, data, size);
                Marshal.FreeHGlobal(data);
            });

            UpdateVirtualBassMixFreqs(forceUpdate, ref op_llcp, param, np =>
            {
                // Two bare ints, as for the source frequencies.
                int size = 8;
                IntPtr data = Marshal.AllocHGlobal(size);
                IntPtr dataProgress = CopyUint((uint)np.VirtualBassMixFreqsLow, data);
                dataProgress = CopyUint((uint)np.VirtualBassMixFreqsHigh, dataProgress);
                SetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_VirtualBassMixFreqs, data, size);
                Marshal.FreeHGlobal(data);
            });

            UpdateProperty(forceUpdate, ref op_llcp.Mi2virtSteeringEnable, param.Mi2virtSteeringEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_Mi2virtSteeringEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.BassExtractionEnable, param.BassExtractionEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_BassExtractionEnable, n));

            UpdateProperty(forceUpdate, ref op_llcp.BassExtractionCutoffFrequency, param.BassExtractionCutoffFrequency,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_BassExtractionCutoffFrequency, (int)n));

            UpdateProperty(forceUpdate, ref op_llcp.HeightFilterMode, param.HeightFilterMode,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_HeightFilterMode, n));

            UpdateProperty(forceUpdate, ref op_llcp.ProcessOptimizerEnable, param.ProcessOptimizerEnable,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_ProcessOptimizerEnable, n));

            UpdateProcessOptimizerBands(forceUpdate, ref op_llcp, param, np =>
            {
                // Count plus two prefixes, the same layout as the graphic equalizer bands.
                int size = 12 + 4 * np.ProcessOptimizerBandsFreq.Length
                    + 4 * np.ProcessOptimizerBandsGains.Length;
                IntPtr data = Marshal.AllocHGlobal(size);
                IntPtr dataProgress = CopyUint(np.ProcessOptimizerBandsCount, data);
                dataProgress = CopyUintArray(np.ProcessOptimizerBandsFreq, dataProgress);
                dataProgress = CopyIntArray(np.ProcessOptimizerBandsGains, dataProgress);
                SetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_ProcessOptimizerBands, data, size);
                Marshal.FreeHGlobal(data);
            });

            UpdateTuningPartialOutputMode(forceUpdate, ref op_llcp, param, np =>
            {
                // 8 bytes cover the channel count and the matrix prefix. A null matrix adds
                // nothing, so the blob is 8 bytes with a 0 prefix.
                int size = 8 + ((np.TuningPartialOutputModeMatrix != null) ? 4 * np.TuningPartialOutputModeMatrix.Length : 0);
                IntPtr data = Marshal.AllocHGlobal(size);
                IntPtr dataProgress = CopyUint(np.TuningPartialOutputModeChannels, data);
                dataProgress = CopyIntArray(np.TuningPartialOutputModeMatrix, dataProgress);
                SetPropertyStoreBlob(ref PropertyKeys.PKEY_FentetiaAPO_TuningPartialOutputMode, data, size);
                Marshal.FreeHGlobal(data);
            });

            // The three speaker angles are uints sent as VT_I4 bits, like the other uint fields.
            UpdateProperty(forceUpdate, ref op_llcp.VirtualizerFrontSpeakerAngle, param.VirtualizerFrontSpeakerAngle,
               n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerFrontSpeakerAngle, (int)n));

            UpdateProperty(forceUpdate, ref op_llcp.VirtualizerHeightSpeakerAngle, param.VirtualizerHeightSpeakerAngle,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerHeightSpeakerAngle, (int)n));

            UpdateProperty(forceUpdate, ref op_llcp.VirtualizerSurroundSpeakerAngle, param.VirtualizerSurroundSpeakerAngle,
                n => SetPropertyStoreInt(ref PropertyKeys.PKEY_FentetiaAPO_VirtualizerSurroundSpeakerAngle, (int)n));
        }

        private void UpdateVLLDP(
            ref DAPParameters_VLLDP oldAPOParam, ref DAPParameters_VLLDP oldDSPParam, DAPParameters_VLLDP newParam)
        {
            bool apoForceUpdate = false, dspForceUpdate = false;

            // A null cache is replaced by an empty one and marked for a full push. The same
            // happens for the processor cache below.
            if (oldAPOParam == null)
            {
                apoForceUpdate = true;
                oldAPOParam = new DAPParameters_VLLDP();
            }
            if (oldDSPParam == null)
            {
                dspForceUpdate = true;
                oldDSPParam = new DAPParameters_VLLDP();
            }

            // Builds the combined gain array that both targets receive. Each optimizer gain array
            // has the graphic equalizer gains added to a copy, element by element, and the results
            // are joined in array order. The arrays held by newParam keep the tuning's values, so
            // the same parameters can be pushed again. For example, two arrays {1,2,3} and {4,5,6}
            // with equalizer gains {10,10,10} become {11,12,13,14,15,16}.
            IEnumerable<int> list = new int[] { };
            foreach (var array in newParam.audio_optimizer_gains.Select(t => CloneArray(t)))
            {
                // The equalizer gains are added only when their count equals the length of the
                // first optimizer array. Otherwise every array is joined unchanged.
                if (newParam.graphic_equalizer_gains.Length == newParam.audio_optimizer_gains[0].Length)
                {
                    for (int i = 0; i < newParam.graphic_equalizer_gains.Length; i++)
                    {
                        array[i] += newParam.graphic_equalizer_gains[i];
                    }
                }
                list = list.Concat(array);
            }
            // The combined array is rebuilt and stored on newParam on each call, whether or not a
            // target is set.
            newParam.audio_optimizer_gains_fusion = list.ToArray();

            if (_apo != null)
            {
                // system_gain is a single int that params wraps into a one-element vector, which
                // GetPropertyStoreInt_VLLDP expects on read-back.
                UpdateProperty(apoForceUpdate, ref oldAPOParam.system_gain, newParam.system_gain,
                    n => SetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_SystemGain, n));

                UpdateProperty(apoForceUpdate, ref oldAPOParam.postgain, newParam.postgain,
                    n => SetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_SystemPostgain, n));

                // Enable and regulator scalars go as VT_UI4, matching GetPropertyStoreUInt_VLLDP.
                UpdateProperty(apoForceUpdate, ref oldAPOParam.audio_optimizer_enable, newParam.audio_optimizer_enable,
                    n => SetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_AudioOptimizerEnable, n));

                // Same key choice as QueryVLLDP_APO, so what is written here is what the next
                // read-back finds.
                var aoGainsKey = IsXmlVer_VLLDP12
                    ? PropertyKeys.PKEY_FentetiaAPO_VLLDP_AudioOptimizerGains_8CH
                    : PropertyKeys.PKEY_FentetiaAPO_VLLDP_AudioOptimizerGains;
                UpdateProperty(apoForceUpdate, ref oldAPOParam.audio_optimizer_gains_fusion,
                    newParam.audio_optimizer_gains_fusion, n => SetPropertyStoreIntArray(ref aoGainsKey, n));

                UpdateProperty(apoForceUpdate, ref oldAPOParam.regulator_timbre_preservation, newParam.regulator_timbre_preservation,
                    n => SetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorTimbrePreservation, n));

                UpdateProperty(apoForceUpdate, ref oldAPOParam.regulator_overdrive, newParam.regulator_overdrive,
                    n => SetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorOverdrive, n));

                UpdateProperty(apoForceUpdate, ref oldAPOParam.regulator_relaxation_amount, newParam.regulator_relaxation_amount,
                    n => SetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorRelaxationAmount, n));

                UpdateProperty(apoForceUpdate, ref oldAPOParam.regulator_speaker_distortion_enable, newParam.regulator_speaker_distortion_enable,
                    n => SetPropertyStoreUInt(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorSpeakerDistortionEnable, n));

                // The regulator arrays go as int vectors. An empty array is written, but it reads
                // back as null, so a later read-back treats it as missing.
                UpdateProperty(apoForceUpdate, ref oldAPOParam.regulator_isolated_bands, newParam.regulator_isolated_bands,
                    n => SetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorIsolatedBands, n));

                UpdateProperty(apoForceUpdate, ref oldAPOParam.regulator_thresholds_low, newParam.regulator_thresholds_low,
                    n => SetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorThresholds_low, n));

                UpdateProperty(apoForceUpdate, ref oldAPOParam.regulator_thresholds_high, newParam.regulator_thresholds_high,
                    n => SetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_RegulatorThresholds_high, n));

                // The channel count and the four coefficient sets are written only under the
                // VLLDP12 layout; all four sets are stored whatever the current sample rate.
                if (IsXmlVer_VLLDP12)
                {
                    UpdateProperty(apoForceUpdate, ref oldAPOParam.max_num_channels, newParam.max_num_channels,
                       n => SetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_Max_Channels_Number, n));

                    UpdateProperty(apoForceUpdate, ref oldAPOParam.coefficient_44, newParam.coefficient_44,
                       n => SetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_44, n));

                    UpdateProperty(apoForceUpdate, ref oldAPOParam.coefficient_48, newParam.coefficient_48,
                       n => SetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_48, n));

                    UpdateProperty(apoForceUpdate, ref oldAPOParam.coefficient_96, newParam.coefficient_96,
                       n => SetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_96, n));

                    UpdateProperty(apoForceUpdate, ref oldAPOParam.coefficient_192, newParam.coefficient_192,
                       n => SetPropertyStoreIntArray(ref PropertyKeys.PKEY_FentetiaAPO_VLLDP_FilterCoeffValues_192, n));
                }
            }

            if (_dsp != null)
            {
                // The processor takes the same values through its own setters, guarded by its own
                // cache and force flag.
                UpdateProperty(dspForceUpdate, ref oldDSPParam.system_gain, newParam.system_gain, n => dsp.SetSystemGain(n));
                UpdateProperty(dspForceUpdate, ref oldDSPParam.postgain, newParam.postgain, n => dsp.SetPostgain(n));
                // Uint fields are cast to int for the processor setters, keeping their bits.
                UpdateProperty(dspForceUpdate, ref oldDSPParam.audio_optimizer_enable, newParam.audio_optimizer_enable, n => dsp.SetAudioOptimizerEnable((int)n));

                // The 8CH gains, channel count, maximum channels and coefficients are used only
                // when both the tuning and the module are 1.2 or later.
                if (IsXmlVer_VLLDP12 && IsDSPVer12)
                {
                    UpdateProperty(dspForceUpdate, ref oldDSPParam.audio_optimizer_gains_fusion, newParam.audio_optimizer_gains_fusion, n => dsp.SetAudioOptimizerGains_8CH(n));
                    // Sent on each update, not cached, so the processor gets the channel count
                    // from the endpoint's current stream format.
                    dsp.SetChannelNumbers((int)ChannelNumber);
                    UpdateProperty(dspForceUpdate, ref oldDSPParam.max_num_channels, newParam.max_num_channels, n => dsp.SetMaxChannelNumbers(n));
                    // Only one coefficient set reaches the processor, chosen by sample rate. For
                    // example, 44100 selects coefficient_44, while 48000, 88200 or any other rate
                    // not listed uses coefficient_48. It is sent on each update, changed or not.
                    int[] coefs = newParam.coefficient_48;
                    if (SamplesPerSec == 44100)
                    {
                        coefs = newParam.coefficient_44;
                    }
                    else if (SamplesPerSec == 96000)
                    {
                        coefs = newParam.coefficient_96;
                    }
                    else if (SamplesPerSec == 192000)
                    {
                        coefs = newParam.coefficient_192;
                    }
                    dsp.SetFilterCoefficientValues(coefs);
                }
                else
                {
                    // Older modules or tunings take the combined gains through the plain setter.
                    UpdateProperty(dspForceUpdate, ref oldDSPParam.audio_optimizer_gains_fusion, newParam.audio_optimizer_gains_fusion, n => dsp.SetAudioOptimizerGains(n));
                }

                UpdateProperty(dspForceUpdate, ref oldDSPParam.regulator_timbre_preservation, newParam.regulator_timbre_preservation, n => dsp.SetRegulatorTimbrePreservation((int)n));
                UpdateProperty(dspForceUpdate, ref oldDSPParam.regulator_overdrive, newParam.regulator_overdrive, n => dsp.SetRegulatorOverdrive((int)n));
                UpdateProperty(dspForceUpdate, ref oldDSPParam.regulator_relaxation_amount, newParam.regulator_relaxation_amount, n => dsp.SetRegulatorRelaxationAmount((int)n));
                UpdateProperty(dspForceUpdate, ref oldDSPParam.regulator_speaker_distortion_enable, newParam.regulator_speaker_distortion_enable, n => dsp.SetRegulatorSpeakerDistortionEnable((int)n));
                UpdateProperty(dspForceUpdate, ref oldDSPParam.regulator_isolated_bands, newParam.regulator_isolated_bands, n => dsp.SetRegulatorIsolatedBands(n));

                // The processor takes the thresholds as one array, high then low. For example,
                // high {1, 2} and low {3} make {1, 2, 3}. oldThresholds is a local copy, so
                // UpdateProperty's write to it is lost; the lines below update the cache instead.
                var oldThresholds = oldDSPParam.regulator_thresholds_high.Concat(oldDSPParam.regulator_thresholds_low).ToArray();
                var newThresholds = newParam.regulator_thresholds_high.Concat(newParam.regulator_thresholds_low).ToArray();
                UpdateProperty(dspForceUpdate, ref oldThresholds, newThresholds, n => dsp.SetRegulatorThresholds(n));
                // ToArray stores copies, so later edits to newParam's arrays do not change what
                // the cache compares against.
                oldDSPParam.regulator_thresholds_high = newParam.regulator_thresholds_high.ToArray();
                oldDSPParam.regulator_thresholds_low = newParam.regulator_thresholds_low.ToArray();
            }
        }
    }
}
