/*
 * Gives each ZoneType a caption, a reliability text and a colour. The texts come from resources,
 * and the colour from a configurable value with a built-in default.
 */
using telrara.Buses;
using welravo.Properties;
using System;
using System.Drawing;

namespace welravo.BaseClasses.Protection
{
    public static class ZoneTypeExtentions
    {
        public const string COLOR_PARAMETER_PREFIX = "ZoneColor_";
        public const string ZONE_BLOCK_NAME_PREFIX = "ProtectionZone";

        public static string ZoneCaption(this ZoneType zoneType)
        {
            // The resource key is the enum name followed by "Caption"; if none is found, the enum
            // name is shown.
            string s = Resources.ResourceManager.GetString($"{zoneType}Caption");
            return s ?? zoneType.ToString();
        }

        public static string ReliabilityString(this ZoneType zoneType)
        {
            string s = Resources.ResourceManager.GetString($"{zoneType}Reliability");
            return s ?? zoneType.ToString();
        }

        /// <summary>
        /// The colour is stored as an ARGB integer under "ZoneColor_" plus the enum name.
        /// DefaultColor is evaluated before the lookup, so an unlisted zone type throws even if a
        /// configured value exists.
        /// </summary>
        public static Color Color(this ZoneType zoneType) => System.Drawing.Color.FromArgb(ConfigBus.getParameter(COLOR_PARAMETER_PREFIX + zoneType, zoneType.DefaultColor().ToArgb()));

        public static Color DefaultColor(this ZoneType zoneType)
        {
            switch (zoneType)
            {
                case ZoneType.rdA: return System.Drawing.Color.Blue;
                case ZoneType.rdB: return System.Drawing.Color.Red;
                case ZoneType.so9: return System.Drawing.Color.Red;
                case ZoneType.so99: return System.Drawing.Color.Green;
                case ZoneType.so999: return System.Drawing.Color.Blue;
                case ZoneType.r20: return System.Drawing.Color.Blue;
                case ZoneType.r30: return System.Drawing.Color.Green;
                case ZoneType.r45: return System.Drawing.Color.Orange;
                case ZoneType.r60: return System.Drawing.Color.Red;
                default:
                    // Only the nine listed zone types have a colour; any other value ends up here.
                    throw new ArgumentException();
            }
        }
    }
}
