/*
 * Screenshot settings persisted through OptionsGroup, with an unstored text form of the size.
 */
using System;
using System.Linq;

namespace welravo.BaseClasses.ConfigBusBuffers
{
    public class ScreenshotOptions : OptionsGroup
    {
        public int ScreenshotSize { get; set; } = 2048;

        public bool OpenFolderAfterCreateScreenshot { get; set; } = false;

        public ScreenshotOptions() => Load();

        [NotSerializingConfigProperty]
        public string ScreenshotSizeString
        {
            get => ScreenshotSize.ToString();
            set
            {
                // Unparsable text gives 2048, and the result is clamped to 10–10000, so "5"
                // becomes 10.
                if (!int.TryParse(value, out var val)) val = 2048;
				val = Math.Max(10, Math.Min(val, 10_000));
                ScreenshotSize = val;
            }
        }
    }
}
