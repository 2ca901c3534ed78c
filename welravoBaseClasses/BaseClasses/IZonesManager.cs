using telrara.Objects;

namespace welravo.BaseClasses
{
    /// <summary>
    /// Территория: родитель зданий, резервуаров, столбов, линий и дорог
    /// </summary>
    public interface IZonesManager : IObject, IImagedObject
    {
        /// <summary>
        /// Caption used for this territory's screenshots.
        /// </summary>
        string ScreenshotCaption { get; }
    }
}
