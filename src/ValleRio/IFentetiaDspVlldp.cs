/*
 * Declares a COM interface, reached through IUnknown, that managed code uses to count modules,
 * read each one's details, select one by index and then send it integer settings and integer
 * arrays. Every member passes only integers, a GUID, BSTR strings or SAFEARRAYs of VT_INT, which
 * the interop marshaler converts on each call.
 */
namespace ValleRio {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// With ComImport and TypeIdentifier, the runtime treats this declaration as equivalent to any
    /// other interface carrying the same GUID. Calls bind to vtable slots in declaration order, so
    /// members must not be reordered, inserted or removed.
    /// </summary>
    [GuidAttribute("A7C157DC-D9B2-49FD-B239-B74CF59D17AC")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifierAttribute()]
    public interface IFentetiaDspVlldp {
        
        /// <summary>
        /// PreserveSig is not set, so a failing HRESULT from any member is thrown as an exception,
        /// and the declared return value is the native method's final out value.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int GetModuleCount();
        
        /// <summary>
        /// Both strings arrive as BSTRs that the marshaler copies into managed strings and then
        /// frees.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetModuleInfo(
                    [InAttribute()] uint nIndex, 
                    out System.Guid pDeviceId, 
                    out uint pDeviceFormFactor, 
                    [MarshalAsAttribute(UnmanagedType.BStr)] out string pDeviceFriendlyName, 
                    out uint pModuleType, 
                    [MarshalAsAttribute(UnmanagedType.BStr)] out string pModuleVersion);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SelectModule([InAttribute()] int nIndex);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetSystemGain([InAttribute()] int nValue);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetPostgain([InAttribute()] int nValue);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetAudioOptimizerEnable([InAttribute()] int nValue);
        
        /// <summary>
        /// Each int[] goes in only, as a SAFEARRAY that carries its own length, so no count
        /// parameter is needed.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetAudioOptimizerGains(
                    [MarshalAsAttribute(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_INT)] [InAttribute()] int[] p_gains);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetRegulatorSpeakerDistortionEnable([InAttribute()] int nValue);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetRegulatorOverdrive([InAttribute()] int nValue);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetRegulatorThresholds(
                    [MarshalAsAttribute(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_INT)] [InAttribute()] int[] p_thresholds_high_low);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetRegulatorRelaxationAmount([InAttribute()] int nValue);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetRegulatorTimbrePreservation([InAttribute()] int nValue);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetRegulatorIsolatedBands(
                    [MarshalAsAttribute(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_INT)] [InAttribute()] int[] p_isolated_bands);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetFilterCoefficientValues(
                    [MarshalAsAttribute(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_INT)] [InAttribute()] int[] p_coeff_values);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetChannelNumbers([InAttribute()] int nValue);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetMaxChannelNumbers([InAttribute()] int nValue);

        /// <summary>
        /// Being last, this member holds the final vtable slot; new members can only go after it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetAudioOptimizerGains_8CH(
                    [MarshalAsAttribute(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_INT)] [InAttribute()] int[] p_gains);
    }
}
