/*
 * Application-wide general settings, loaded from and saved to ConfigBus through OptionsGroup. The
 * renderer and the grid step each have a stored raw value plus a derived, unstored form used for
 * binding.
 */
using telrara.Common;
using devDept.Eyeshot;
using System;
using System.Linq;

namespace welravo.BaseClasses.ConfigBusBuffers
{
    public class CommonOptions : OptionsGroup
    {
        public bool IsCheckUpdatesEnabled { get; set; } = true;
        public bool IsDisabledIntrumentByEscape { get; set; } = true;
        public bool IsAutoSaveEveryEnabled { get; set; } = true;
        public int AutoSaveEveryIntervalMinutes { get; set; } = 10;

        [NotSerializingConfigProperty]
        public rendererType[] RendererTypes { get; } = new[] { rendererType.OpenGL, rendererType.Direct3D, rendererType.Native };
        /// <summary>
        /// Holds the renderer enum's numeric value, not an index into RendererTypes, since
        /// SelectedRendererType casts it directly.
        /// </summary>
        public int RendererType { get; set; } = 0;
        public double GridStep { get; set; } = 5;
        public double UIScale { get; set; } = 1.0;

        public CommonOptions() => Load();

        [NotSerializingConfigProperty]
        public rendererType SelectedRendererType
        {
            get => (rendererType)RendererType;
            set => RendererType = (int)value;
        }

        [NotSerializingConfigProperty]
        public string GridStepString
        {
            get => CCommonFunctions.ToDoubleString(GridStep);
            // Unparsable text falls back to 5, and the value is then clamped to 0.001–10000, so
            // "0" becomes 0.001 and "20000" becomes 10000.
            set
            {
                if (!CCommonFunctions.TryStrToDouble(value, out var val)) val = 5;
                val = Math.Min(Math.Max(val, 0.001), 10_000);
                GridStep = val;
            }
        }
    }
}
