/*
 * Names nine zone types that key the per-zone maps used by protection and results.
 */
namespace welravo.BaseClasses.Protection
{
    public enum ZoneType
    {
        rdA,
        rdB,
        so9,
        so99,
        so999,
        r20,
        r30,
        r45,
        r60
    }
}
