/*
 * Checks the single and paired protection zone formulas of both calculators by wrapping each one
 * in a small test subclass that reaches its protected steps through one interface. Pair first
 * computes the single zone h0, r0 for height h, then passes those values and the separation L to
 * the paired-zone step, and returns whether a common zone exists. Of chooses the calculator by
 * zone type, so one set of theories covers both methods. The theories cover the single zone with L
 * = 0, the common zone at several separations, the distance past which no common zone exists, and
 * the rejection of a zone type that belongs to the other method.
 */
using System;
using welravo.BaseClasses.Protection;
using welravo.Objects.Protection;
using Xunit;

namespace WelraVo.Tests.Objects
{
    /// <summary>
    /// Зоны одиночных и двойных стержневых и тросовых молниеотводов: А и Б по РД 34.21.122-87,
    /// надёжность 0,9 / 0,99 / 0,999 по СО 153-34.21.122-2003 (таблицы 3.4–3.7)
    /// </summary>
    public class ZoneFormulaTests
    {
        // одиночная зона (h0, r0) и общая зона пары (hc, rc) на расстоянии L
        private interface IZones
        {
            /// <summary>
            /// Returns false when the two protectors are too far apart to share a zone; both
            /// implementations fill h0 and r0 from the single-zone step before the pair step runs.
            /// </summary>
            bool Pair(bool hawser, double h, double L, out double h0, out double r0, out double hc, out double rc);
        }

        /// <summary>
        /// The subclass exists to set the protected zoneType and to call the calculator's protected
        /// steps; the third out value of each step is discarded.
        /// </summary>
        private class RD : CalculatorRD, IZones
        {
            /// <summary>
            /// zoneType selects the formula set; a type of the other method makes Pair throw, as
            /// ZoneOfAnotherMethodIsRejected expects.
            /// </summary>
            public RD(ZoneType zone) { zoneType = zone; }
            public bool Pair(bool hawser, double h, double L, out double h0, out double r0, out double hc, out double rc)
            {
                // hawser selects the cable formulas, otherwise the rod formulas are used.
                if (hawser) GetHawserH0R0(h, out h0, out r0, out _); else GetRodH0R0(h, out h0, out r0, out _);
                // The pair step takes the single zone just computed, so h0 and r0 always match the
                // zone type and height passed here.
                return hawser ? TryHcRcForSingleHawsersPair(h, h0, r0, L, out hc, out rc, out _)
                              : TryHcRcForSingleRodsPair(h, h0, r0, L, out hc, out rc, out _);
            }
        }

        /// <summary>
        /// Mirrors RD over the other calculator, so both can be driven through IZones.
        /// </summary>
        private class SO : CalculatorSO, IZones
        {
            public SO(ZoneType zone) { zoneType = zone; }
            /// <summary>
            /// Same two-step order as RD.Pair: the single zone first, then the common zone of the
            /// pair.
            /// </summary>
            public bool Pair(bool hawser, double h, double L, out double h0, out double r0, out double hc, out double rc)
            {
                if (hawser) GetHawserH0R0(h, out h0, out r0, out _); else GetRodH0R0(h, out h0, out r0, out _);
                return hawser ? TryHcRcForSingleHawsersPair(h, h0, r0, L, out hc, out rc, out _)
                              : TryHcRcForSingleRodsPair(h, h0, r0, L, out hc, out rc, out _);
            }
        }

        /// <summary>
        /// Enum values up to rdB go to RD and all later ones go to SO, so the rdA and rdB rows use
        /// RD and the so9, so99 and so999 rows use SO.
        /// </summary>
        private static IZones Of(ZoneType zone) => zone <= ZoneType.rdB ? new RD(zone) : (IZones)new SO(zone);

        /// <summary>
        /// Each row gives the hawser flag, zone, height and the expected h0 and r0; e.g. rod zone A
        /// at h = 30: h0 = 0,85·30 = 25,5 and r0 = (1,1 − 0,002·30)·30 = 1,04·30 = 31,2.
        /// </summary>
        [Theory]
        [InlineData(false, ZoneType.rdA, 30, 25.5, 31.2)]      // 0,85·30; (1,1 − 0,002·30)·30
        [InlineData(false, ZoneType.rdB, 30, 27.6, 45)]        // 0,92·30; 1,5·30
        [InlineData(true, ZoneType.rdA, 20, 17, 26)]           // 0,85·20; (1,35 − 0,0025·20)·20
        [InlineData(true, ZoneType.rdB, 20, 18.4, 34)]         // 0,92·20; 1,7·20
        [InlineData(false, ZoneType.so9, 30, 25.5, 36)]        // 0,85·30; 1,2·30
        [InlineData(false, ZoneType.so9, 150, 127.5, 172.5)]   // 0,85·150; (1,2 − 0,001·50)·150
        [InlineData(false, ZoneType.so99, 50, 40, 38.57)]      // 0,8·50; (0,8 − 0,00143·20)·50
        [InlineData(false, ZoneType.so99, 120, 93.6, 84)]      // (0,8 − 0,001·20)·120; 0,7·120
        [InlineData(false, ZoneType.so999, 30, 21, 18)]        // 0,7·30; 0,6·30
        [InlineData(false, ZoneType.so999, 50, 34.286, 28.57)] // (0,7 − 0,000714·20)·50; (0,6 − 0,00143·20)·50
        [InlineData(true, ZoneType.so9, 20, 17.4, 30)]         // 0,87·20; 1,5·20
        [InlineData(true, ZoneType.so99, 50, 40, 46.786)]      // 0,8·50; (0,95 − 0,000714·20)·50
        [InlineData(true, ZoneType.so999, 120, 84, 69.6)]      // (0,72 − 0,001·20)·120; (0,6 − 0,001·20)·120
        public void SingleProtectorZone(bool hawser, ZoneType zone, double h, double h0, double r0)
        {
            // L = 0 is passed so that only the single-zone outputs matter; the pair results and
            // the return value are ignored.
            Of(zone).Pair(hawser, h, 0, out var H0, out var R0, out _, out _);
            // Nine decimals: the single-zone values must match the hand formulas almost exactly.
            Assert.Equal(h0, H0, 9);
            Assert.Equal(r0, R0, 9);
        }

        /// <summary>
        /// Each row gives the expected hc and rc; e.g. rod zone A, h = 30, L = 50: hc = 25,5 −
        /// 0,179·20 = 21,92 and rc stays 31,2. For SO, hc falls linearly from h0 at Lc to 0 at
        /// Lmax, e.g. so9 rod h = 20, L = 80: 17·35/65 ≈ 9,153846.
        /// </summary>
        [Theory]
        [InlineData(false, ZoneType.rdA, 30, 20, 25.5, 31.2)]   // L ≤ h: hc = h0, rc = r0
        [InlineData(false, ZoneType.rdA, 30, 50, 21.92, 31.2)]  // 25,5 − (0,17 + 0,0003·30)·(50 − 30)
        [InlineData(false, ZoneType.rdA, 30, 90, 14.76, 24.96)] // 25,5 − 0,179·60; 31,2·(1 − 0,2·(90 − 60)/30)
        [InlineData(false, ZoneType.rdA, 30, 120, 9.39, 18.72)] // L = 4h: 25,5 − 0,179·90; 31,2·(1 − 0,2·60/30)
        [InlineData(false, ZoneType.rdB, 30, 100, 17.8, 45)]    // 27,6 − 0,14·(100 − 30)
        [InlineData(false, ZoneType.rdB, 30, 180, 6.6, 45)]     // L = 6h: 27,6 − 0,14·150
        [InlineData(true, ZoneType.rdA, 20, 15, 17, 26)]        // L ≤ h
        [InlineData(true, ZoneType.rdA, 20, 30, 15.5, 26)]      // 17 − (0,14 + 0,0005·20)·(30 − 20)
        [InlineData(true, ZoneType.rdA, 20, 60, 11, 20.8)]      // 17 − 0,15·40; 26·(1 − 0,2·(60 − 40)/20)
        [InlineData(true, ZoneType.rdB, 20, 50, 14.8, 34)]      // 18,4 − 0,12·(50 − 20)
        [InlineData(false, ZoneType.so9, 20, 50, 17, 24)]       // L ≤ Lc = 2,5·20: hc = h0, rc = r0
        [InlineData(false, ZoneType.so9, 20, 80, 9.153846, 24)] // Lmax = 5,75·20 = 115: 17·(115 − 80)/(115 − 50)
        [InlineData(false, ZoneType.so9, 20, 115, 0, 24)]       // L = Lmax
        [InlineData(false, ZoneType.so99, 50, 150, 25.40831, 38.57)] // Lmax = 4,6786·50 = 233,93, Lc = 2,036·50 = 101,8: 40·83,93/132,13
        [InlineData(false, ZoneType.so999, 20, 65, 7, 12)]      // Lmax = 85, Lc = 45, h0 = 14: 14·20/40
        [InlineData(true, ZoneType.so9, 20, 90, 8.7, 30)]       // Lmax = 120, Lc = 60: 17,4·30/60
        [InlineData(true, ZoneType.so99, 20, 75, 8, 19)]        // Lmax = 100, Lc = 50, h0 = 16: 16·25/50
        [InlineData(true, ZoneType.so999, 20, 70, 7.5, 14)]     // Lmax = 95, Lc = 45, h0 = 15: 15·25/50
        public void PairZone(bool hawser, ZoneType zone, double h, double L, double hc, double rc)
        {
            // The pair must report a common zone before its size is checked.
            Assert.True(Of(zone).Pair(hawser, h, L, out _, out _, out var Hc, out var Rc));
            // Five decimals for hc, because several expected values are rounded quotients such as
            // 9,153846 and 25,40831.
            Assert.Equal(hc, Hc, 5);
            Assert.Equal(rc, Rc, 9);
        }

        /// <summary>
        /// Each row lies just past the limit: 4h for RD zone A, 6h for zone B and Lmax for SO, e.g.
        /// 121 &gt; 4·30 = 120.
        /// </summary>
        [Theory]
        [InlineData(false, ZoneType.rdA, 30, 121)]  // > 4h
        [InlineData(false, ZoneType.rdB, 30, 181)]  // > 6h
        [InlineData(true, ZoneType.rdA, 20, 81)]    // > 4h
        [InlineData(true, ZoneType.rdB, 20, 121)]   // > 6h
        [InlineData(false, ZoneType.so9, 20, 116)]  // > Lmax = 115
        [InlineData(false, ZoneType.so99, 50, 234)] // > Lmax = 233,93
        [InlineData(true, ZoneType.so9, 20, 121)]   // > Lmax = 120
        [InlineData(true, ZoneType.so999, 20, 96)]  // > Lmax = 95
        public void TooFarApartGiveNoCommonZone(bool hawser, ZoneType zone, double h, double L)
        {
            // Only the false return is checked here; the out values are not.
            Assert.False(Of(zone).Pair(hawser, h, L, out _, out _, out _, out _));
        }

        [Fact]
        public void ZoneOfAnotherMethodIsRejected()
        {
            // Each calculator throws ArgumentException for a zone type of the other method, in
            // both the rod and the cable case.
            Assert.Throws<ArgumentException>(() => new RD(ZoneType.so9).Pair(false, 30, 10, out _, out _, out _, out _));
            Assert.Throws<ArgumentException>(() => new SO(ZoneType.r20).Pair(true, 30, 10, out _, out _, out _, out _));
        }
    }
}
