/*
 * Process-wide mutable grid and snapping flags, held in static fields shared by all readers.
 */
namespace welravo.BaseClasses.Graphic
{
    public class CGraphicSettings
    {
        public static bool   SnapToGrid    = true;
        public static bool   GridAuto      = false;
        public static double GridStep      = 5;
        public static bool   SnapToObjects = false;
    }
}
