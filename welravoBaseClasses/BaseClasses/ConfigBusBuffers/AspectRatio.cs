/*
 * Lists three aspect ratios; values start at one, so a default zero matches none.
 */
namespace welravo.BaseClasses.ConfigBusBuffers
{
    public enum AspectRatio
    {
        Ratio4_3 = 1,
        Ratio3_2 = 2,
        Ratio16_9 = 3,
    }
}
