/*
 * Static helpers used across the program: creating objects through a message-bus query, piecewise
 * interpolation, building color legends and hue ramps, 2D geometry on Eyeshot polygons and
 * regions, a bisection root finder, per-user report template files, a folder permission check and
 * reading cylinder parameters from material names. Most methods stand alone, but some feed each
 * other. The pair Interpolate backs the array, tuple and series overloads. GCD feeds
 * CalcPixelCountForTexture, which feeds GetColorTable. ColorFromAhsb backs GetValueColor, and
 * RegionFromPoints and GetLineRegion feed the GetOffsetPolygonPoints overloads. The only shared
 * state is the lock object that serializes CreateObject.
 */
using telrara.Buses;
using telrara.Data;
using telrara.Executors;
using telrara.Helpers;
using telrara.Objects;
using telrara.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static System.Math;
using devDept.Geometry;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;

namespace welravo
{
    public class Utils
    {
        /// <summary>
        /// Shared by every CreateObject call, so only one creation query and its parent/name setup
        /// run at a time.
        /// </summary>
        static object createObjectLocker = new object();

        public static IObject CreateObject(string className, IObject parent, string objectName = null) {
            lock (createObjectLocker) {

                // The object is produced by whichever handler answers the CREATE_OBJECT query on
                // the bus. It is read back from the query's "Object" parameter, and the method
                // returns null when no handler filled it in.
                CQuery query = new CQuery((int)telrara.Info.QueryCode.CREATE_OBJECT, "ClassName", className);
                MessageBus.sendQuery(query);
                IObject o = query.getParameter<IObject>("Object");

                if (o != null) {
                    // Parent and optional name are assigned while IsChangeNotificationEnabled is
                    // false, and the flag is switched back on once both are set.
                    o.IsChangeNotificationEnabled = false;
                    o.setParent(parent);
                    if (!string.IsNullOrEmpty(objectName))
                        o.setName(objectName);
                    o.IsChangeNotificationEnabled = true;
                }

                return o;
            }
        }

        public static double Interpolate(double x, double x1, double x2, double y1, double y2) {
            // Two-point form used by the array, tuple and series overloads below; the actual
            // formula lives in CalcHelperDLL.
            return CalcHelperDLL.Interpolate(x, x1, x2, y1, y2);
        }

        // Функция интерполяции вообще по любым точкам
        public static double Interpolate(double[] X, double[] Y, double x) {
            // X must be ascending and as long as Y. Values outside [X[0], X[last]] are clamped to
            // the end Y values rather than extrapolated. Inside, the first segment with X[i] <= x
            // < X[i+1] is chosen; for X={0,10,20}, x=15 picks i=1 and interpolates between
            // (10,Y[1]) and (20,Y[2]).
            double res = 0;
            if (x <= X[0]) {
                res = Y[0];
            }
            else if (x >= X[X.Length - 1]) {
                res = Y[Y.Length - 1];
            }
            else {
                for (int i = 0; i < X.Length - 1; i++) {
                    if (x >= X[i] && x < X[i + 1]) {
                        res = Interpolate(x, X[i], X[i + 1], Y[i], Y[i + 1]);
                        break;
                    }
                }
            }

            return res;
        }

        public static double Interpolate((double X, double Y)[] data, double x) {
            // Same clamping and segment search as the array overload, but the segment test is
            // inclusive at both ends. A point lying exactly on an inner X therefore matches the
            // left segment first; the result is the same either way, since both segments share
            // that endpoint.
            double res = 0;
            if (x <= data[0].X) {
                res = data[0].Y;
            }
            else if (x >= data[data.Length - 1].X) {
                res = data[data.Length - 1].Y;
            }
            else {
                for (int i = 0; i < data.Length - 1; i++) {
                    if (x >= data[i].X && x <= data[i + 1].X) {
                        res = Interpolate(x, data[i].X, data[i + 1].X, data[i].Y, data[i + 1].Y);
                        break;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Each series item is (x, y) with y expected to fall along the list. For every requested y
        /// value, it finds where the series first drops to that value and returns the interpolated
        /// x paired with the value.
        /// </summary>
        public static IList<(double, double)> GetValuesPointsOnSeries(IList<(double, double)> series, IEnumerable<double> values) {
            List<(double, double)> res = new List<(double, double)>();
            foreach (double value in values) {
                // Values at or above the first point's y are never reached by a falling series, so
                // they produce no output point.
                if (value >= series[0].Item2)
                    continue;

                for (int i = 1; i < series.Count; i++) {
                    // Finds the first point whose y is at or below the value and interpolates x on
                    // the segment before it, with y as the argument. For series (0,10),(5,4) and
                    // value 6 the segment is i=1. Values below every point add nothing, so the
                    // result can be shorter than values.
                    if (value >= series[i].Item2) {
                        double x = Interpolate(value, series[i - 1].Item2, series[i].Item2, series[i - 1].Item1, series[i].Item1);
                        res.Add((x, value));
                        break;
                    }
                }
            }

            return res;
        }

        private static int GCD(int a, int b) {
            // Euclid's algorithm by remainders. For (12,18): (18,12), then (12,6), then (6,0),
            // returning 6. A zero argument returns the other value.
            while (b != 0) {
                int temp = b;
                b = a % b;
                a = temp;
            }
            return a;
        }

        private static int GCD(IList<int> numbers) {
            // At least two numbers are required; the caller always passes the per-range widths of
            // a legend with two or more ranges.
            if (numbers.Count < 2)
                throw new ArgumentException();
            int result = numbers[0]; // Предположим, что первый элемент - кандидат на НОД

            // Проходим по массиву и находим НОД попарно со всеми числами
            for (int i = 1; i < numbers.Count; i++) {
                result = GCD(result, numbers[i]);
            }

            return result;
        }

        // https://www.researchgate.net/publication/259929071_A_Simple_Method_for_Rendering_Color_Legends_with_Matlab/
        public static IList<int> CalcPixelCountForTexture(LegendRangesList legendRanges) {
            // Returns how many texture pixels each legend range gets, so that the stripe lengths
            // are proportional to the ranges' level spans. A single range gets one pixel.
            if (legendRanges.Count == 1) // Если всего лишь один легенд, то ошибка расчета (тупой_алгоритм)
                return new int[] { 1 };

            // Если максимальный уровень нулевой, то и полос 1-го пикселя достаточно
            if (legendRanges.Last().MaxLevel <= 0)
                return Enumerable.Repeat(1, legendRanges.Count).ToList();

            // Подсчет множителя для переноса double в int
            int rank = -((int)Math.Ceiling(Math.Log10(legendRanges.Last().MaxLevel)) - 3);
            // rank is the number of decimal digits kept when levels are turned into integers. It
            // is chosen so the largest level becomes roughly a three-digit integer: a top level of
            // 2.0 gives log10 ceiling 1 and rank 2, so levels are multiplied by 100. Top levels of
            // 1000 or more clamp to rank 0.
            if (rank < 0)
                rank = 0;

            var tenPowN = (int)Math.Pow(10, rank);

            // Переносим double в int
            var levelsInt = legendRanges.Select(lr => (int)Math.Round(lr.MaxLevel * tenPowN)).ToList();

            // Одинаковые значения уровней не удаляются: диапазон нулевой ширины получает 0 пикселей,
            // и число полос остаётся равным числу диапазонов (цвета в GetColorTable не сдвигаются)

            // Если сто-то не так - ошибка расчета - выдаем дефолтное значение
            if (levelsInt.Count == 1)
                return new int[] { 1 };

            // The first width is the first level itself, measured from zero; each later width is
            // the gap to the previous level. Levels 0.5, 1.0, 2.0 become 50, 100, 200 and then
            // widths 50, 50, 100.
            List<int> res = new List<int>() { levelsInt[0] };
            res.AddRange(Enumerable.Range(1, levelsInt.Count - 1).Select(i => levelsInt[i] - levelsInt[i - 1]));

            // Dividing by the common divisor gives the smallest texture with the same proportions:
            // widths 50, 50, 100 become 1, 1, 2.
            int gcd = GCD(res);
            for (int i = 0; i < res.Count; ++i)
                res[i] /= gcd;

            return res;
        }

        public static System.Windows.Media.Color[] GetColorTable(LegendRangesList legendRanges) {
            var pixels = CalcPixelCountForTexture(legendRanges);

            // Each range's color is repeated by its pixel count and the runs are concatenated in
            // range order. With counts 1, 1, 2 and colors A, B, C the table is A, B, C, C. Because
            // the counts list has one entry per range, Zip pairs every range with its own count.
            return legendRanges.Zip(pixels, (range, count) => Enumerable.Repeat(range.Color, count))
                               .SelectMany(c => c).ToArray();
        }

        public static System.Drawing.Color ColorFromAhsb(int a, float h, float s, float b) {
            // Alpha must be 0..255, hue 0..360 degrees, and saturation and brightness 0..1;
            // anything outside throws ArgumentOutOfRangeException naming the argument.
            if (0 > a || 255 < a) {
                throw new ArgumentOutOfRangeException("a", a, "InvalidAlpha");
            }
            if (0f > h || 360f < h) {
                throw new ArgumentOutOfRangeException("h", h, "InvalidHue");
            }
            if (0f > s || 1f < s) {
                throw new ArgumentOutOfRangeException("s", s, "InvalidSaturation");
            }
            if (0f > b || 1f < b) {
                throw new ArgumentOutOfRangeException("b", b, "InvalidBrightness");
            }

            // Zero saturation is a grey whose three channels all equal brightness scaled to
            // 0..255.
            if (0f == s) {
                return System.Drawing.Color.FromArgb(a, Convert.ToInt32(b * 255),
                  Convert.ToInt32(b * 255), Convert.ToInt32(b * 255));
            }

            float fMax, fMid, fMin;
            int iSextant, iMax, iMid, iMin;

            // fMax and fMin are the strongest and weakest channel levels of the HSL model. Above
            // half brightness the colors move toward white, so the upper formulas are used. For
            // b=0.5, s=1 both branches give fMax=1 and fMin=0.
            if (0.5 < b) {
                fMax = b - (b * s) + s;
                fMin = b + (b * s) - s;
            }
            else {
                fMax = b + (b * s);
                fMin = b - (b * s);
            }

            // The hue wheel is split into six 60-degree sextants. h is first reduced to a 0..6
            // position and then offset by an even sextant start, so it ends up as the fraction
            // used to place the middle channel.
            iSextant = (int)Math.Floor(h / 60f);
            if (300f <= h) {
                h -= 360f;
            }
            h /= 60f;
            h -= 2f * (float)Math.Floor(((iSextant + 1f) % 6f) / 2f);
            // In even sextants the middle channel rises with h, and in odd sextants it falls. For
            // h=0 the sextant is 0, h stays 0 and fMid=fMin.
            if (0 == iSextant % 2) {
                fMid = h * (fMax - fMin) + fMin;
            }
            else {
                fMid = fMin - h * (fMax - fMin);
            }

            iMax = Convert.ToInt32(fMax * 255);
            iMid = Convert.ToInt32(fMid * 255);
            iMin = Convert.ToInt32(fMin * 255);

            // The sextant decides which of red, green and blue gets the max, mid and min levels.
            // h=0 uses the default case and gives pure red (255,0,0). h=240 lands in sextant 4
            // with fMid=0 and gives pure blue.
            switch (iSextant) {
                case 1:
                    return System.Drawing.Color.FromArgb(a, iMid, iMax, iMin);
                case 2:
                    return System.Drawing.Color.FromArgb(a, iMin, iMax, iMid);
                case 3:
                    return System.Drawing.Color.FromArgb(a, iMin, iMid, iMax);
                case 4:
                    return System.Drawing.Color.FromArgb(a, iMid, iMin, iMax);
                case 5:
                    return System.Drawing.Color.FromArgb(a, iMax, iMin, iMid);
                default:
                    return System.Drawing.Color.FromArgb(a, iMax, iMid, iMin);
            }
        }

        public static System.Drawing.Color GetValueColor(double value, double minvalue, double maxvalue) {
            // An empty range cannot be scaled, so black is returned instead of dividing by zero.
            if (minvalue == maxvalue)
                return System.Drawing.Color.Black; // If min=max

            if (value < minvalue)
                value = minvalue;
            else
            if (value > maxvalue)
                value = maxvalue;

            // After clamping, the value's position in the range runs from 0 to 1.
            double v = (value - minvalue) / (maxvalue - minvalue);

            // The position is mapped backwards onto hues 240..0. The minimum becomes hue 240
            // (blue), the maximum hue 0 (red) and the midpoint hue 120 (green), all at full
            // saturation and mid brightness.
            v = 240 - v * 240;

            return ColorFromAhsb(255, Convert.ToSingle(v), 1f, 0.5f);
        }

        public static double AngleNormalize(double angleRad) {
            // Shifts by whole turns until the angle lies in [-π, π]. For example 4 rad becomes 4 −
            // 2π ≈ −2.283 rad.
            while ((angleRad + Math.PI) > (2 * Math.PI))
                angleRad -= 2 * Math.PI;

            while ((angleRad + Math.PI) < 0)
                angleRad += 2 * Math.PI;

            return angleRad;
        }

        public static Point3D UndefinedLocation {
            // A new point on every read: X and Y are zero, while Z keeps Point3D.MaxValue's Z,
            // which is what distinguishes it from a real location.
            get { Point3D pt = Point3D.MaxValue; pt.X = 0; pt.Y = 0; return pt; }
        }

        // Метод дихотомий (половинного деления) один из самых простых методов
        // решения нелинейных уравнений с одним неизвестным.
        // Для данного метода необходимо приближенное значение корня {начало поиска X}, а
        // так же должны выполняться условия func(X)<>needResult, X > 0, "знак func(X) - 
        // neesResult" {из func(X) - needResult > 0, следует что значение X необходимо увеличивать,
        // из func(X) - needResult > 0, следует что значение X необходимо уменьшать,} 
        // параметры метода - "точность {epsilon}" и "интервал dx поиска корня уравнения {ошибка на 
        // расстоянии x}".
        // Описание вычислинительного алгоритма:
        // 1. Выбор приближенного значения X;
        // 2. Выбор dx подходящего для расчетов занчения и вычисление f2;
        // 3. Формирование интервала [b..a] поиска значения X и вычисление f1 и f2;
        // 4. Уменьшаем почетно интервал поиска {высчитывая значения x {попадающего
        //    в диапазон} и сравниваем их со значениями f1 и f2}, пока x не будет
        //    отличаться от needResult меньше чем на epsilon.
        public static bool Dichotomy(Func<double, object[], double> func, double needResult, double epsilon, 
            ref double X, double dx, params object[] args) {
            // Returns true when |func(X) − needResult| <= epsilon. X is passed by ref and is
            // overwritten with the latest midpoint during the search, even when the method returns
            // false. If the starting X already satisfies epsilon, nothing else is evaluated.
            double a, b, f1, f2, f;
            int noProgressCnt = 0;

            f = func(X, args) - needResult;
            if (Math.Abs(f) > epsilon) {
                a = X; f1 = f;
                b = X + dx; f2 = func(b, args) - needResult;

                // Equal values at X and X+dx give no direction to search in, so the method stops
                // with false.
                if (f1 == f2) { return false; }

                // order is 1 when the function grows from a to b and −1 when it shrinks. Together
                // with the sign of f2 it decides whether b steps forward or backward to reach the
                // side where the difference changes sign.
                int order = f1 < f2 ? 1 : -1;
                // сужаем интервал поиска [b..a] значения X
                while (Sign(f1) == Sign(f2)) {
                    // Bracketing phase: b moves by dx until f2's sign differs from f1's. Math.Sign
                    // returns 0 for an exact hit, which also ends the loop. For x², target 4, X=1
                    // and dx=0.5, b goes 1.5 then 2.0, where f2=0.
                    b += f2 > 0 ? -dx * order : dx * order;
                    f2 = func(b, args) - needResult;

                    // After 10 unsuccessful steps the step doubles on every further try, widening
                    // the search. After 20 it gives up with false.
                    if (++noProgressCnt > 10)
                        dx *= 2;
                    if (noProgressCnt > 20)
                        return false;
                }

                noProgressCnt = 0;
                // поиск значения X и условие остаова
                do {
                    // Bisection phase: the half of [a, b] whose ends have opposite signs is kept.
                    // For the x² example the first midpoint 1.5 has the same sign as f1 and
                    // replaces a.
                    X = (a + b) / 2;
                    f = func(X, args) - needResult;

                    // A midpoint value equal to an end's value moves that end without updating its
                    // stored value, so flat stretches are still narrowed.
                    if (f == f1)
                        a = X;
                    else if (f == f2)
                        b = X;
                    else if (Sign(f1) == Sign(f)) {
                        a = X; f1 = f;
                    }
                    else {
                        b = X; f2 = f;
                    }
                    // At most 50 halvings are tried; if none reaches epsilon the method returns
                    // false.
                    if (++noProgressCnt > 50)
                        return false;
                }
                while (Abs(f) > epsilon);
            }
            return true;
        }

        // Получение полигона-окружности
        public static Polygon2D GetCirclePolygon(Point2D center, double radius) {
            // Вычисление 28 точек полигона-окружности через равные углы
            var vertices = new List<Point2D>(28);

            // Each vertex starts at (radius, 0), is rotated about the Z axis by i times one 28th
            // of a full turn, and is then moved by the center's X and Y. This makes a 28-gon
            // inscribed in the circle.
            for (int i = 0; i < 28; i++) {
                var point = new Point2D(radius, 0);
                var t = new Transformation();
                t.Rotation(i * 0.2243994752564138, Vector3D.AxisZ);
                point.TransformBy(t);
                t.Translation(center.X, center.Y, 0);
                point.TransformBy(t);
                vertices.Add(point);
            }

            return new Polygon2D(vertices);
        }

        // Вычисление пересечения/объединения
        public static Polygon2D[] GetPolygonsUnion(Polygon2D boundaryPolygon, Polygon2D circlePolygon) {
            // Both polygons are wrapped as single-contour regions so Eyeshot's region Boolean can
            // be applied.
            var p1 = new PolyRegion2D(new List<Polygon2D>() { boundaryPolygon });
            var p2 = new PolyRegion2D(new List<Polygon2D>() { circlePolygon });

            List<Polygon2D> plist = new List<Polygon2D>();

            var union = PolyRegion2D.Union(p1, p2);

            // Only a result of exactly one region is accepted. Any other count, none or several,
            // throws ArgumentException. The contours of that one region are returned as separate
            // polygons.
            if (union.Length != 1)
                throw new ArgumentException("GetPolygonsUnion Exception");

            foreach (var p in union[0].ContourList)
                plist.Add(p);

            return plist.ToArray();
        }

        public static Polygon2D[] GetPolygonsIntersection(Polygon2D boundaryPolygon, Polygon2D circlePolygon) {
            // Same wrapping and single-region rule as GetPolygonsUnion, but using the Boolean
            // intersection.
            var p1 = new PolyRegion2D(new List<Polygon2D>() { boundaryPolygon });
            var p2 = new PolyRegion2D(new List<Polygon2D>() { circlePolygon });

            List<Polygon2D> plist = new List<Polygon2D>();

            var intersection = PolyRegion2D.Intersection(p1, p2);

            if (intersection.Length != 1)
                throw new ArgumentException("GetPolygonsIntersection Exception");

            foreach (var p in intersection[0].ContourList)
                plist.Add(p);

            return plist.ToArray();
        }

        // Возможен разрыв (360 -> 0) внутри прямоугольной зоны
        public static void GetPolygonPointsAnglesInterval(Polygon2D polygon, Point2D calcPoint, out double anglesIntervalBegin, out double anglesIntervalEnd) {
            // Each vertex's direction from calcPoint is taken as an angle. Each angle is then
            // unwrapped against the previous one, so that neighbouring vertices never differ by
            // more than π.
            List<KeyValuePair<Point2D, double>> angle_info = new List<KeyValuePair<Point2D, double>>();

            var point = polygon.Points[0];
            var angle = new Vector2D(calcPoint, point).Angle;
            angle_info.Add(new KeyValuePair<Point2D, double>(point, angle));

            for (int i = 1; i < polygon.Points.Length; i++) {
                point = polygon.Points[i];
                angle = new Vector2D(calcPoint, point).Angle;
                var prev = angle_info.Last().Value;

                // Unwrapping example: a previous angle of 6.1 rad and a raw angle of 0.2 rad
                // differ by 5.9 > π, so 0.2 becomes 0.2 + 2π ≈ 6.48. The interval is then [6.1,
                // 6.48] rather than the nearly full-circle [0.2, 6.1]. As a result the bounds may
                // fall below 0 or above 2π.
                if (angle - prev > Math.PI)
                    angle -= 2 * Math.PI;
                else if (prev - angle > Math.PI)
                    angle += 2 * Math.PI;

                angle_info.Add(new KeyValuePair<Point2D, double>(point, angle));
            }

            // The interval is the smallest to largest unwrapped angle; ShiftInterval can bring it
            // back into a single turn.
            anglesIntervalBegin = angle_info.Min(kv => kv.Value);
            anglesIntervalEnd = angle_info.Max(kv => kv.Value);
        }

        public static void ShiftInterval(ref double begin, ref double end, double maxSpace) {
            // Both ends move by the same whole number of maxSpace periods, so the width is kept
            // and begin lands in [0, maxSpace). For example begin −0.5, end 0.3 and maxSpace 2π
            // give begin ≈ 5.783 and end ≈ 6.583.
            var shift = Math.Floor(begin / maxSpace);
            if (shift != 0) {
                begin -= (shift * maxSpace);
                end -= (shift * maxSpace);
            }
        }

        public static Region RegionFromPoints(Point2D[] points) {
            // Fewer than three points, or fewer than three after removing a repeated closing
            // point, give null instead of a region.
            if (points.Length < 3)
                return null;

            // A closing point exactly equal to the first is dropped, because Region.CreatePolygon
            // receives an open vertex list.
            var openPoints = points[0].Equals(points[points.Length - 1]) ? points.Take(points.Length - 1).ToArray() : points;

            return openPoints.Length < 3 ? null : Region.CreatePolygon(openPoints);
        }

        public static double GetProtectRate(double distanceToTestPoint, double distanceToFlame, double shieldHeight, double flameHeight) {
            return CalcHelperDLL.GetProtectRate(distanceToTestPoint, distanceToFlame, shieldHeight, flameHeight);
        }

        /// <summary>
        /// Lazily yields integer grid points inside a polygon, optionally filtered by a predicate.
        /// At least one point is always produced.
        /// </summary>
        public class PointsEnumerable : IEnumerable<Point2D>
        {
            readonly Func<int, bool> _testFunc;
            readonly Polygon2D _polygon = null;
            readonly Func<Point2D, bool> _predicate = null;

            public PointsEnumerable(Polygon2D polygon, Func<Point2D, bool> predicate = null) {
                _polygon = polygon;
                var area = Utility.PolygonArea(_polygon.Points);
                // The grid step m grows with the square root of the area, so roughly area/m² ≈ 100
                // cells cover the polygon. An area of 10000 gives m=10; areas under 400 give m=1,
                // which means every integer coordinate.
                int m = Math.Max(1, (int)Math.Floor(Math.Sqrt(area / 100)));
                // The grid is aligned to multiples of m in world coordinates, not to the polygon's
                // corner. C#'s remainder keeps this correct for negatives: −10 % 10 is 0, while −5
                // % 10 is −5.
                _testFunc = coord => (coord % m) == 0;
                _predicate = predicate;
            }

            public IEnumerator<Point2D> GetEnumerator() {
                // Count is reset and rebuilt on every enumeration. It is only meaningful after a
                // full pass; before that it holds 0 or the previous pass's total.
                this.Count = 0;
                if (_polygon != null) {
                    int minX = (int)Math.Ceiling(_polygon.Min.X), maxX = (int)Math.Floor(_polygon.Max.X);
                    int minY = (int)Math.Ceiling(_polygon.Min.Y), maxY = (int)Math.Floor(_polygon.Max.Y);
                    for (int x = minX; x <= maxX; ++x) {
                        if (!_testFunc(x))
                            continue;
                        for (int y = minY; y <= maxY; ++y) {
                            if (!_testFunc(y))
                                continue;

                            Point2D p = new Point2D(x, y);

                            // Points within 0.1 of the boundary count as inside (a non-zero
                            // IsPointInside result), and the optional predicate must also accept
                            // them.
                            if (_polygon.IsPointInside(p, 0.1) != 0 && ((_predicate == null) || (_predicate(p)))) {
                                ++this.Count;
                                yield return p;
                            }
                        }
                    }
                }

                // When no grid point qualifies, the midpoint of the bounding box's diagonal is
                // yielded as the single representative point, and Count becomes 1.
                if (this.Count == 0) {
                    // 1 центр полигона
                    this.Count = 1;
                    yield return new Segment2D(_polygon.Min, _polygon.Max).MidPoint;
                }
            }

            IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

            public int Count { get; private set; }
        }

        public static double GetDistance(Polygon2D polygon, Point2D pt, out Point2D nearestPoint) {
            // Points inside the polygon or within 0.1 of its boundary return distance 0, and
            // nearestPoint stays null in that case.
            nearestPoint = null;

            if (polygon.IsPointInside(pt, 0.1) != 0)
                return 0;

            double minDist = double.MaxValue;
            for (int i = 0; i < polygon.Points.Length; ++i) {
                // j wraps to 0 on the last vertex, so the closing edge from the last point back to
                // the first is also checked.
                int j = i + 1;
                if (j == polygon.Points.Length)
                    j = 0;

                var seg = new Segment2D(polygon.Points[i], polygon.Points[j]);

                // The nearest point on each edge comes from the segment parameter returned by
                // ClosestPointTo. The edge with the smallest distance supplies both the result and
                // nearestPoint.
                var p = seg.PointAt(seg.ClosestPointTo(pt));
                var d = pt.DistanceTo(p);
                if (d < minDist) {
                    minDist = d;
                    nearestPoint = p;
                }
            }

            return minDist;
        }

        public static IEnumerable<Point2D> GetOffsetPolygonPoints(Region region, double offset, double? maxDist = null) {
            // The default sample spacing is half the offset but never below 1: an offset of 10
            // gives 5, and an offset of 1 gives 1.
            if (maxDist == null)
                maxDist = Math.Max(1, 0.5 * offset);

            // The region is offset with extended corners and a 0.1 tolerance. Each resulting curve
            // is then sampled at spacing maxDist, and the points are returned as one lazy
            // sequence.
            var curves = region.QuickOffset(offset, cornerType.Extended, 0.1);

            return curves.SelectMany(c => c.GetPointsByLength(maxDist.Value)).Select(p => p);
        }

        public static IEnumerable<Point2D> GetOffsetPolygonPoints(Polygon2D polygon, double offset, double? maxDist = null) =>
            GetOffsetPolygonPoints(RegionFromPoints(polygon.Points), offset, maxDist);

        public static IEnumerable<Point2D> GetOffsetPolygonPoints(Point2D[] vertices, bool isLoop, double offset, double? maxDist = null) {
            if (isLoop)
                return GetOffsetPolygonPoints(Region.CreatePolygon(vertices), offset, maxDist);
            else {
                // An open polyline has no inside, so it is first turned into a 0.1-wide strip
                // region that can then be offset.
                var region = GetLineRegion(vertices, 0.1);
                return GetOffsetPolygonPoints(region, offset, maxDist);
            }
        }

        public static IEnumerable<Point2D> GetOffsetPolygonPoints(IEnumerable<Point3D> vertices, bool isLoop, double offset, double? maxDist = null) =>
            GetOffsetPolygonPoints(vertices.ToArray<Point2D>(), isLoop, offset, maxDist);

        public static Region GetLineRegion(Point2D[] vertices, double width) {
            // A path whose ends lie within 0.25 of each other loses its last vertex before the
            // strip outline is built.
            if (Point2D.AreEqual(vertices.First(), vertices.Last(), 0.25))
                vertices = vertices.Take(vertices.Length - 1).ToArray();

            var lp = new LinearPath(Plane.XY, vertices);
            // The path is offset by half the width once forward and once reversed. Offsets taken
            // relative to the direction of travel then fall on opposite sides. Each side's outline
            // is its curves' start points plus the last curve's end point.
            var lp_left = lp.Offset(width / 2, Vector3D.AxisZ, 0.1, true).GetIndividualCurves();
            var points_left = lp_left.Select(c => c.StartPoint).Concat(new[] { lp_left.Last().EndPoint });
            var lp_right = new LinearPath(Plane.XY, vertices.Reverse().ToArray()).Offset(width / 2, Vector3D.AxisZ, 0.1, true).GetIndividualCurves();
            var points_right = lp_right.Select(c => c.StartPoint).Concat(new[] { lp_right.Last().EndPoint });
            // Left side then right side traces one closed outline around the strip. A final point
            // that comes within 0.05 of the first is dropped so the polygon is not closed twice.
            var concat = points_left.Concat(points_right);
            if (Point2D.AreEqual(concat.First(), concat.Last(), 0.05))
                concat = concat.Take(concat.Count() - 1);

            return Region.CreatePolygon(concat.ToArray<Point2D>());
        }

        public static List<Point2D> GetLinearPathEvenlyPoints(List<Point3D> vertices, double maxDist) =>
            new LinearPath(vertices).GetPointsByLength(maxDist).ToList<Point2D>();

        /// <summary> Получить нужное колличество точек. </summary>
        /// <param name="vertices"> Исходные точки. </param>
        /// <param name="maxDist"> Максимальное расстояние между точками. </param>
        public static List<Point2D> GetPolylinePoints(IList<Point2D> vertices, double maxDist, bool isLoop) {
            // The input points are copied into new objects, so insertions never touch the caller's
            // list. Any gap longer than maxDist is split into equal pieces no longer than maxDist.
            List<Point2D> res = new List<Point2D>();

            foreach (var p1 in vertices)
                res.Add(new Point2D(p1.X, p1.Y));

            void generateAdditionalPoints(int i1, int i2) {
                var p1 = res[i1];
                var p2 = res[i2];
                var dist = p1.DistanceTo(p2);
                if (dist > maxDist) {
                    var s = new Segment2D(p1, p2);
                    // A gap of 25 with maxDist 10 gives cnt=3, so points are inserted at 1/3 and
                    // 2/3 of the segment, 8.33 apart. Incrementing i2 after each insertion keeps
                    // the new points in order before the segment's end point.
                    var cnt = Math.Ceiling(dist / maxDist);
                    for (int i = 1; i < cnt; ++i)
                        res.Insert(i2++, s.PointAt(i / cnt));
                }
            }

            // res.Count is re-read on every pass. The loop therefore walks over the points just
            // inserted; those are already close enough and add nothing more.
            for (int i = 0; i < res.Count - 1; ++i)
                generateAdditionalPoints(i, i + 1);

            // The closing gap from the last point back to the first inserts its points at index 0.
            // They come at the start of the list, ordered from the last vertex toward the first,
            // which keeps the loop's cyclic order.
            if (isLoop)
                generateAdditionalPoints(res.Count - 1, 0);

            return res;
        }

        // Функция вычисления Qd (остаточное давление при горении)
        public static double Qd(double Pr)
        {
            // NaN and non-positive pressures give 0 without calling CalcHelperDLL.
            if (double.IsNaN(Pr) || Pr <= 0)
                return 0;

            return CalcHelperDLL.Qd(Pr);
        }

        public static List<Point3D> WorldToScreen(devDept.Eyeshot.Model viewportLayout, List<Point3D> points) {
            List<Point3D> res = new List<Point3D>();

            foreach (var p in points) {
                // Each point is projected into viewport screen coordinates and its Z is zeroed, so
                // the result is planar. A new list is returned and the input is not changed.
                var resPt = viewportLayout.WorldToScreen(p);
                resPt.Z = 0;
                res.Add(resPt);
            }

            return res;
        }

        public static void SnapToGrid(Point3D p, double step) {
            // The point is modified in place, and Z is left untouched. Math.Round rounds halves to
            // the nearest even value: step 0.5 and X 1.26 give 2.52, then 3, then 1.5.
            p.X = Math.Round(p.X / step) * step;
            p.Y = Math.Round(p.Y / step) * step;
        }

        public static string GetTitlePageTemplateFilename() {
            // The working copy lives under the user's ApplicationData folder, which
            // CreateDirectory makes if it is missing. A default is copied from the program's
            // 3rdparty\LaTeX folder only when no copy exists yet, so a user's edited file is kept.
            string templatesDir = $"{System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)}\\WelraVo\\Styles\\";
            Directory.CreateDirectory(templatesDir);
            string filename = templatesDir + "TitlePage.docx";

            if (!File.Exists(filename)) {
                string defaultFilename = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\3rdparty\\LaTeX\\TitlePage.docx";
                File.Copy(defaultFilename, filename);
            }

            return filename;
        }

        public static string GetReportStylesheetFilename() {
            // Same per-user copy-on-first-use scheme as GetTitlePageTemplateFilename, for
            // stylesheet.docx.
            string templatesDir = $"{System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)}\\WelraVo\\Styles\\";
            Directory.CreateDirectory(templatesDir);
            string filename = templatesDir + "stylesheet.docx";

            if (!File.Exists(filename)) {
                string defaultFilename = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\3rdparty\\LaTeX\\stylesheet.docx";
                File.Copy(defaultFilename, filename);
            }

            return filename;
        }

        public static Point3D GetEntityLocation(Entity entity) {
            // The entity's location is the centre of its bounding box; when BoxMin is null the
            // origin is returned instead.
            return entity.BoxMin == null ? new Point3D() : (entity.BoxMin + entity.BoxMax) / 2;
        }

        public static bool HasFolderWritePermission(string destDir) {
            // Returns true only when a rule matching one of the current user's claims grants
            // CreateDirectories and is not a Deny rule. A missing folder, no matching rule or any
            // exception all give false. Deny rules are skipped rather than overriding an allow
            // rule.
            try {
                DirectoryInfo d = new DirectoryInfo(destDir);
                if (!d.Exists) return false;
                DirectorySecurity security = d.GetAccessControl(AccessControlSections.Access);
                // Both explicit and inherited access rules are read, with identities as SIDs so
                // they can be compared with the claim values.
                AuthorizationRuleCollection rules = security.GetAccessRules(true, true, typeof(SecurityIdentifier));
                WindowsIdentity identity = WindowsIdentity.GetCurrent();

                foreach (System.Security.Claims.Claim claim in identity.UserClaims) {
                    foreach (FileSystemAccessRule rule in rules) {
                        if (claim.Value == rule.IdentityReference.Value) {
                            if (rule.IdentityReference.Value == "S-1-5-32-544") { //local admin group
                                //Current user is the local admin group, and has access rights to this folder. 
                                //So if this user has access but cannot write to it, 
                                //then this folder is either in the registry virtualization list (C:\ProgramData\VirtualStore\), or redirected to appdata (home desktop issue).
                                continue;
                            }
                            if ((((int)rule.FileSystemRights) & ((int)FileSystemRights.CreateDirectories)) > 0 && rule.AccessControlType != AccessControlType.Deny)
                                return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        public static void OverDrawDemoText(System.Drawing.Bitmap bmp) {
            // The text is first drawn into its own bitmap of the measured size and turned
            // transparent. It is then stretched onto the target.
            System.Drawing.Font font = new System.Drawing.Font("Tahoma", 100);
            System.Drawing.Size sz = System.Windows.Forms.TextRenderer.MeasureText(Resources.DemoVersion, font);

            using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(bmp)) {
                var bmp_txt = new System.Drawing.Bitmap(sz.Width, sz.Height);
                using (System.Drawing.Graphics g2 = System.Drawing.Graphics.FromImage(bmp_txt)) {
                    g2.DrawString(Resources.DemoVersion, font, System.Drawing.Brushes.Silver, new System.Drawing.PointF(0, 0));
                }

                bmp_txt.MakeTransparent();
                // The text image is scaled to the full bitmap width, with its height scaled in the
                // same ratio. For a 2000×1000 image and 800×160 text it is drawn at y=420 and is
                // 2000×400 in size.
                gr.DrawImage(bmp_txt, new System.Drawing.Rectangle(0, (bmp.Height - sz.Height) / 2, bmp.Width, sz.Height * bmp.Width / sz.Width));
            }
        }

        public static int GetObjectColorARGB(object obj) {
            // The colour is looked up by the object's runtime type name in the configured
            // "ObjectColors" list. Black is used when the list or a matching entry is missing.
            var type = obj.GetType();
            var objectColors = ConfigBus.getParameter<CObjectColorList>("ObjectColors");
            ColorInfo color = null;

            if (objectColors != null)
                color = objectColors.Find(x => x.ColorName == type.Name);

            if (color != null)
                return ColorHelper.ToArgb(color.Color);
            else
                return ColorHelper.ToArgb(System.Windows.Media.Colors.Black);
        }

        public static List<Point3D> ScalePointsToSquare(List<Point3D> points, double square) {
            // Scaling is done about the average of the vertices and only in X and Y (Z factor 1).
            // The area therefore changes with the square of alpha.
            var center = new Point3D();
            foreach (var p in points) {
                center.X += p.X;
                center.Y += p.Y;
                center.Z += p.Z;
            }

            center.X /= points.Count;
            center.Y /= points.Count;
            center.Z /= points.Count;

            var curArea = Utility.PolygonArea(points);

            var res = points;

            int cnt;
            double step_down = 0, step_up = 0;

            double alpha = 1;
            cnt = 100;
            Scaling tr = null;
            // Phase one halves alpha until the area is no longer above the target, giving a lower
            // scale bound. For area 400 and target 150, alpha 0.5 gives area 100.
            while (curArea > square && cnt-- > 0) {
                if (curArea > square)
                    alpha /= 2;

                tr = new Scaling(center, alpha, alpha, 1);

                res = new List<Point3D>();
                foreach (var p in points) {
                    res.Add(tr * p);
                }

                curArea = Utility.PolygonArea(res);
            }

            step_down = alpha;

            alpha = 1;
            cnt = 100;
            // Phase two restarts from alpha 1 and doubles it until the area is no longer below the
            // target, giving an upper bound. In the example alpha 2 gives area 1600.
            while (curArea < square && cnt-- > 0) {
                if (curArea < square)
                    alpha *= 2;

                tr = new Scaling(center, alpha, alpha, 1);

                res = new List<Point3D>();
                foreach (var p in points) {
                    res.Add(tr * p);
                }

                curArea = Utility.PolygonArea(res);
            }

            step_up = alpha;

            // Phase three bisects between the two bounds until the area is within 0.01 of the
            // target. In the example it converges toward alpha ≈ 0.612, since 0.612² × 400 ≈ 150.
            alpha = (step_down + step_up) / 2;
            cnt = 100;
            while (Math.Abs(curArea - square) > 0.01 && cnt-- > 0) {
                tr = new Scaling(center, alpha, alpha, 1);

                res = new List<Point3D>();
                foreach (var p in points) {
                    res.Add(tr * p);
                }

                curArea = Utility.PolygonArea(res);

                if (curArea > square)
                    step_up = alpha;
                else
                    step_down = alpha;

                alpha = (step_down + step_up) / 2;
            }

            // cnt drops below zero only when the bisection used all 100 tries without converging;
            // the original points are returned then.
            if (cnt < 0) // не удалось
                res = points; // точки не масштабируем

            return res;
        }

        public static void GetBoxEntities(List<Entity> entities, out Point3D boxMin, out Point3D boxMax) {
            // Both bounds stay null for an empty list. Otherwise they start as clones of the first
            // entity's box corners, so the entities' own points are not modified, and are widened
            // per axis.
            boxMin = boxMax = null;
            if (entities.Any()) {
                boxMin = entities[0].BoxMin.Clone() as Point3D;
                boxMax = entities[0].BoxMax.Clone() as Point3D;

                foreach (var entity in entities) {
                    boxMin.X = Math.Min(boxMin.X, entity.BoxMin.X);
                    boxMin.Y = Math.Min(boxMin.Y, entity.BoxMin.Y);
                    boxMin.Z = Math.Min(boxMin.Z, entity.BoxMin.Z);
                    boxMax.X = Math.Max(boxMax.X, entity.BoxMax.X);
                    boxMax.Y = Math.Max(boxMax.Y, entity.BoxMax.Y);
                    boxMax.Z = Math.Max(boxMax.Z, entity.BoxMax.Z);
                }
            }
        }

        public static int GetCylinderRH(Entity entity, out double R, out double H) {
            int CYLINDER_TYPE_H = 0;
            int CYLINDER_TYPE_V = 1;

            var type = -1;

            string TEXTURE_CYLINDER_PROTOTYPE = "Cylinder";

            R = H = double.NaN;

            // The material name must start with "Cylinder" and have more text after it. That text
            // is split on '_': the first token, H or V, gives the type, and later tag tokens H and
            // R are each followed by their value's hex token.
            if (!String.IsNullOrEmpty(entity.MaterialName) && entity.MaterialName.Length > TEXTURE_CYLINDER_PROTOTYPE.Length && entity.MaterialName.Substring(0, TEXTURE_CYLINDER_PROTOTYPE.Length) == TEXTURE_CYLINDER_PROTOTYPE) {
                var items = entity.MaterialName.Substring(TEXTURE_CYLINDER_PROTOTYPE.Length).Split('_');
                // At least five tokens are required: the type plus two tag/value pairs.
                if (items.Length >= 2 + 3) {

                    if (items[0] == "H")
                        type = CYLINDER_TYPE_H;
                    else if (items[0] == "V")
                        type = CYLINDER_TYPE_V;

                    if (type != -1) {
                        for (int i = 1; i < items.Length; ++i) {
                            if (items[i] == "H")
                                H = ConvertHEXDouble(items[i + 1]);
                            else if (items[i] == "R")
                                R = ConvertHEXDouble(items[i + 1]);
                        }
                    }
                }
            }

            // The result is 0 for H, 1 for V and −1 when the name does not match. R and H stay NaN
            // unless their tags were found.
            return type;
        }

        public static int GetCylinderType(string file_name_obj) {
            int CYLINDER_TYPE_H = 0;
            int CYLINDER_TYPE_V = 1;

            // The type is read from the .mtl file beside the given .obj. "CylinderH" is checked
            // before "CylinderV", and a missing file or no match gives −1.
            var mtl = Path.ChangeExtension(file_name_obj, "mtl");
            var type = -1;
            if (File.Exists(mtl)) {
                var str = File.ReadAllText(mtl);
                if (str.Contains("CylinderH"))
                    type = CYLINDER_TYPE_H;
                else if (str.Contains("CylinderV"))
                    type = CYLINDER_TYPE_V;
            }

            return type;
        }

        // Вспомогательная функция перевода результатов из HEX в DOUBLE
        private static double ConvertHEXDouble(string hex) {
            // Each pair of hex characters becomes one byte. The eight bytes at the start are then
            // read as a double in the machine's byte order (BitConverter), so at least 16 hex
            // characters are needed.
            byte[] bytes = Enumerable.Range(0, hex.Length)
                                     .Where(x => x % 2 == 0)
                                     .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                                     .ToArray();
            return BitConverter.ToDouble(bytes, 0);
        }
    }
}
