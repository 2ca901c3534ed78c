/*
 * Colour settings for the view. The selected-object colour and the per-class object colours load
 * and save through OptionsGroup reflection. Zone colours sit in a separate list, read and written
 * as one ConfigBus parameter per ZoneType value. The constructor loads stored values first, then
 * zone colours, and only then builds the selected-object brush from the loaded ARGB integer. Reset
 * methods change only in-memory values; nothing reaches ConfigBus until Save or SaveZoneColors is
 * called.
 */
using telrara.Buses;
using telrara.Data;
using telrara.Helpers;
using welravo.BaseClasses.Protection;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization.Json;
using System.Windows.Media;
using Color = System.Drawing.Color;

namespace welravo.BaseClasses.ConfigBusBuffers
{
    public class ColorsOptions : OptionsGroup
    {
        /// <summary>
        /// Excluded from Load and Save because zone colours are stored under their own per-zone
        /// keys instead.
        /// </summary>
        [NotSerializingConfigProperty]
        public CObjectColorList ZoneColors { get; } = new CObjectColorList();
        public int              SelectedObjectColor { get; set; } = Color.Lime.ToArgb();
        public CObjectColorList ObjectColors  { get; set; } = new CObjectColorList();

        public ColorsOptions()
        {
            Load();
            LoadZoneColors();
            SelectedObjectColorBrush = new System.Windows.Media.SolidColorBrush() { Color = ColorHelper.ToColorWMC(SelectedObjectColor) };
        }

        /// <summary>
        /// Appends one ColorInfo per ZoneType value, keyed by the prefix plus the enum name, and
        /// falls back to that type's DefaultColor when nothing is stored.
        /// </summary>
        void LoadZoneColors()
        {
            foreach (ZoneType zt in typeof(ZoneType).GetEnumValues())
            {
                var zoneArgbColor = ConfigBus.getParameter(
                        ZoneTypeExtentions.COLOR_PARAMETER_PREFIX + zt.ToString(),
                        zt.DefaultColor().ToArgb()
                    );
                ZoneColors.Add(new ColorInfo(zt.ToString(), ColorHelper.ToColorWMC(zoneArgbColor)) { DisplayColorName = zt.ZoneCaption() });
            }
        }
        public void SaveZoneColors()
        {
            foreach (var zci in ZoneColors)
            {
                var c = zci.Color;
                // Packs the A, R, G and B bytes into the same int layout that ToArgb produces;
                // opaque lime (A=255, R=0, G=255, B=0) gives 0xFF00FF00, which is negative as an
                // int because A fills the sign bit.
                var intColor = (c.A << 24) | (c.R << 16) | (c.G << 8) | c.B;
                ConfigBus.setParameter(ZoneTypeExtentions.COLOR_PARAMETER_PREFIX + zci.ColorName, intColor);
            }
        }
        public void ResetZoneColorsToDefaultValues()
        {
            foreach (var zci in ZoneColors)
            {
                // Entries whose name does not parse as a ZoneType keep their current colour.
                if (Enum.TryParse<ZoneType>(zci.ColorName, out var zt))
                    zci.Color = ColorHelper.ToColorWMC(zt.DefaultColor().ToArgb());
            }
        }

        /// <summary>
        /// Built once in the constructor. Assigning SelectedObjectColor alone does not recolour it;
        /// only ResetSelectedObjectColorToDefaultValue updates both.
        /// </summary>
        [NotSerializingConfigProperty]
        public SolidColorBrush SelectedObjectColorBrush { get; } 

        public void ResetSelectedObjectColorToDefaultValue()
        {
            SelectedObjectColor = Color.Lime.ToArgb();
            SelectedObjectColorBrush.Color = ColorHelper.ToColorWMC(SelectedObjectColor);
        }

        [NotSerializingConfigProperty]
        public IEnumerable<ColorInfo> ObjectColorsList
        {
            get => ObjectColors;
            // Refills the existing ObjectColors list rather than replacing it, so anything holding
            // that list sees the new entries.
            set
            {
                ObjectColors.Clear();
                ObjectColors.AddRange(value);
            }
        }

        /// <summary>
        /// Overwrites the colour of each entry whose name matches a default key and appends
        /// defaults that are missing; entries with other names are left as they are.
        /// </summary>
        public void ResetObjectColorsToDefaultValues()
        {
            if (ObjectColors == null) ObjectColors = new CObjectColorList();
            foreach (var kvp in GetDefaultObjectColors())
            {
                var newColor = ColorHelper.ToColorWMC(kvp.Value);
                var ci = ObjectColors.Find(o => o.ColorName == kvp.Key);
                if (ci != null) ci.Color = newColor;
                else ObjectColors.Add(new ColorInfo(kvp.Key, newColor));
            }
        }

        /// <summary>
        /// Returns a new list on each call; the keys are matched against ColorInfo.ColorName.
        /// </summary>
        public static List<KeyValuePair<string, int>> GetDefaultObjectColors()
        {
            return new List<KeyValuePair<string, int>>
                        {
                            new KeyValuePair<string, int>("CBuilding", Color.Moccasin.ToArgb()),
                            new KeyValuePair<string, int>("CRoad", Color.DarkGray.ToArgb()),
                            new KeyValuePair<string, int>("CTankVertical", Color.LightSteelBlue.ToArgb()),
                            new KeyValuePair<string, int>("CTankHorizontal", Color.LightSteelBlue.ToArgb()),
                            new KeyValuePair<string, int>("CTankSpherical", Color.LightSteelBlue.ToArgb()),
                            new KeyValuePair<string, int>("CPiller", Color.Moccasin.ToArgb()),
                            new KeyValuePair<string, int>("CRod", Color.LightSteelBlue.ToArgb()),
                            new KeyValuePair<string, int>("CHawser", Color.LightSteelBlue.ToArgb())
                        };
        }
    }
}
