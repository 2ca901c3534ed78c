/*
 * An exception whose message is the localized screenshot error, a line break and the extra detail,
 * wrapping the original exception.
 */
using System;
using welravo.Properties;

namespace welravo.BaseClasses
{
    public class ScreenshotException : Exception
    {
        public ScreenshotException(Exception innerException, string additionalMessage)
            : base(Resources.ErrorCreatingScreenshot + Environment.NewLine + additionalMessage, innerException)
        {
        }
    }
}
