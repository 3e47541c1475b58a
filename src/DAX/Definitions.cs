/*
 * Holds the enum values and fixed strings the service converts to and from: profile, sub-profile
 * and hotkey numbers map to their names, and config keys and operating modes are kept as
 * constants. The extension methods perform those conversions with Enum.ToString, Enum.Parse and
 * Convert.ToInt32.
 */
using System;

namespace DAX
{
    /// <summary>
    /// The Windows endpoint form factor values, as the endpoint's property store reports them.
    /// </summary>
    public enum EndpointFormFactor
    {
        Speakers = 1,
        Headphones = 3,
        Headset = 5
    }

    public enum SKU_20
    {
        Mainstream,
        Gaming,
        FentetiaAtmosSpeakerSystemForGaming
    }

    public enum HotkeyType
    {
        /// <summary>
        /// GetHotkey and SetHotkey turn an index into this member's name, so index 0 means
        /// "RadarEnable".
        /// </summary>
        RadarEnable
    }

    public enum MainProfileType
    {
        /// <summary>
        /// Clients exchange these as ints, so member order fixes the numbers: off 0, game 1,
        /// personalize 2.
        /// </summary>
        off,
        game,
        personalize
    }

    public enum SubProfileType
    {
        shooter,
        user1
    }

    internal static class ConstStrs
    {
        /// <summary>
        /// Used as the tuning file name when no system-specific file is found, and skipped when
        /// looking for one.
        /// </summary>
        public const string DefaultSystemID = "default";

        /// <summary>
        /// Key names for the runtime radar configuration.
        /// </summary>
        public const string RadarEnabled = "RadarEnabled";
        public const string RadarSize = "RadarSize";
        public const string RadarTransparency = "RadarTransparency";
        public const string RadarPositionX = "RadarPositionX";
        public const string RadarPositionY = "RadarPositionY";
        public const string RadarSkin = "RadarSkin";
        public const string RadarMaxDirection = "RadarMaxDirection";
        public const string RadarRefreshRate = "RadarRefreshRate";

        public const string VisualizerEnabled = "VisualizerEnabled";
        public const string VisualizerRefreshRate = "VisualizerRefreshRate";

        /// <summary>
        /// The operating modes in the order of their device mode index.
        /// </summary>
        public static readonly string[] OperatingModes = { "normal", "laptop", "tablet", "stand", "tent" };
    }

    internal static class Extensions
    {
        public static string ToStrEx(this Enum value)
        {
            return value.ToString();
        }

        public static object ToEnumEx(this string value, Type enumType)
        {
            // Case-sensitive, and throws ArgumentException for a name that is not a member.
            return Enum.Parse(enumType, value);
        }

        public static int ToIntEx(this object value)
        {
            // On a boxed enum this returns the underlying number.
            return Convert.ToInt32(value);
        }
    }
}
