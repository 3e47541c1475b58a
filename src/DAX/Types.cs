/*
 * Declares interop structs that follow a property-store value layout, and XML-serializable
 * configuration classes. In PropVariant, several value views overlap at offset 8, and vt selects
 * which one applies. RuntimeConfig is the root object: LoadObj and SaveObjToFile read and write it
 * with XmlSerializer under one static lock, so loads and saves within one process never overlap.
 * AttribValue lets config fields serialize as an XML attribute while converting implicitly to and
 * from string and bool.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace DAX
{
    #region Structs
    /// <summary>
    /// Sequential layout keeps the element count first and the element pointer second.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Cal
    {
        public uint cElems;

        public IntPtr pElems;

        private void test(uint x, IntPtr y)
        {
            cElems = x;
            pElems = y;
        }
    }

    /// <summary>
    /// cbSize is a byte count for the buffer at pBlobData.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Blob
    {
        public uint cbSize;

        public IntPtr pBlobData;

        private void test(uint x, IntPtr y)
        {
            cbSize = x;
            pBlobData = y;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct PropertyKey
    {
        public Guid fmtid;
        public uint pid;
    }

    /// <summary>
    /// The value union starts at offset 8, after the type and the reserved words. Only the members
    /// that are read or written here are declared.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct PropVariant
    {
        /// <summary>
        /// vt says which of the overlapping members at offset 8 holds the value; reading another
        /// member reinterprets the same bytes.
        /// </summary>
        [FieldOffset(0)]
        public VarEnum vt;

        [FieldOffset(8)]
        public int lValue;

        [FieldOffset(8)]
        public uint ulValue;

        [FieldOffset(8)]
        public Cal cal;

        [FieldOffset(8)]
        public Blob blob;

        [FieldOffset(8)]
        public IntPtr pwszVal;
    }

    /// <summary>
    /// Both methods return an HRESULT. Buffers handed out by GetValue belong to the caller.
    /// </summary>
    public interface IPropertyStore
    {
        int GetValue(ref PropertyKey key, out PropVariant pv);

        int SetValue(ref PropertyKey key, ref PropVariant pv);
    }

    public class AttribValue
    {
        /// <summary>
        /// With XmlAttribute, a field such as FentetiaEnabled serializes as an element carrying the
        /// text in a value attribute, e.g. value="True".
        /// </summary>
        [XmlAttribute]
        public string value;

        public static implicit operator string(AttribValue attr)
        {
            if (attr == null) return null;
            return attr.value;
        }

        public static implicit operator AttribValue(string strVal)
        {
            return new AttribValue { value = strVal };
        }

        public static implicit operator bool(AttribValue attr)
        {
            // A null object gives false, but a non-null object whose text is null or not a boolean
            // makes Boolean.Parse throw; "True" and "False" from the bool conversion parse back
            // case-insensitively.
            return attr != null && Boolean.Parse(attr.value);
        }

        public static implicit operator AttribValue(bool bVal)
        {
            return new AttribValue { value = bVal.ToString() };
        }
    }

    public class PeripheralInfo
    {
        public string TuningFileName;
        public string EndpointUniqueID;
    }

    public class RuntimeConfig
    {
        public AttribValue SystemID;

        public AttribValue SelectedMainProfile;

        /// <summary>
        /// XmlSerializer builds the object with the default constructor and then sets only the
        /// elements present in the file, so a missing element keeps this default.
        /// </summary>
        public AttribValue FentetiaEnabled = true;

        public AttribValue AutoSwitchEnabled = false;

        public List<ProfileItem> ProfileList;

        public List<Setting> HotkeyConfig;

        public List<Setting> RadarConfig;

        public List<Setting> VisualizerConfig;

        public PeripheralInfo SelectedPeripheral;

        /// <summary>
        /// Static, so load and save share one lock across every instance.
        /// </summary>
        private static object _fileOPLock = new object();

        public static RuntimeConfig LoadObj(string fileName)
        {
            // A null result means no file, but also any deserialization failure caught below, so
            // callers cannot tell the two apart.
            if (String.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return null;

            RuntimeConfig configObj = null;
            lock (_fileOPLock)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(RuntimeConfig));
                    using (var fileStream = new StreamReader(fileName))
                    {
                        configObj = (RuntimeConfig)serializer.Deserialize(fileStream);
                    }
                }
                catch (Exception)
                {
                }
            }

            return configObj;
        }

        public static bool SaveObjToFile(RuntimeConfig objs, string fileName)
        {
            // Rejects a null object or empty path without touching the file.
            if (objs == null || String.IsNullOrEmpty(fileName)) return false;

            lock (_fileOPLock)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(RuntimeConfig));
                    using (var fileStream = new StreamWriter(fileName, false /* will override file if exist*/))
                    {
                        serializer.Serialize(fileStream, objs);
                    }
                }
                catch (Exception)
                {
                    // The writer truncates the file before serializing, so a false result can
                    // leave it empty or partly written.
                    return false;
                }
            }

            return true;
        }
    }

    public class Setting
    {
        public string Name;
        public string Value;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create list items.
        /// </summary>
        public Setting()
        {
        }

        public Setting(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    public class ProfileItem
    {
        public string Name;
        public string SelectedSubProfile;
        public List<Setting> TuneList;
        public List<SubProfileItem> SubProfileList;
    }

    public class SubProfileItem
    {
        public string Name;
        public List<Setting> TuneList;
    }
    #endregion
}
