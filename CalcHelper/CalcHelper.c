/*
 * CalcHelper: the native helper library of WelraVo (CalcHelper.dll on Windows), called through
 * P/Invoke by welravo.CalcHelperDLL (welravoBaseClasses/CalcHelperDLL.cs).
 * Each export matches a [DllImport("CalcHelper.dll")] declaration there: C calling convention,
 * __stdcall on 32-bit Windows (the default of DllImport there), undecorated names (CalcHelper.def).
 *
 *   Calc(a, b)            a + b   (CalculatorSphere: seed of a sphere centre shifted by R along X)
 *   CalcM(a, b)           a * b   (CalculatorRD / CalculatorSO: h0 = 0.85 * h)
 *   AddRow(cols, n, buf, length)  one LaTeX tabular row "c1 & c2 & ... \\ \hline" and a newline
 *   Qd(Pr)                probability of a probit value: standard normal CDF of (Pr - 5)
 *   GetProtectRate(...)   share of a flame's height hidden from a test point by a screen
 *   Interpolate(x, x1, x2, y1, y2)  straight-line interpolation
 */
#include <math.h>
#include <stddef.h>
#include <stdint.h>

#if defined(_WIN32)
#  define CALCHELPER_API __declspec(dllexport)
#  define CALCHELPER_CALL __stdcall
#else
#  define CALCHELPER_API __attribute__((visibility("default")))
#  define CALCHELPER_CALL
#endif

/* UTF-16 code unit: CharSet.Unicode strings are UTF-16 on every platform (wchar_t is 32-bit on Linux). */
typedef uint16_t utf16_t;

CALCHELPER_API double CALCHELPER_CALL Calc(double a, double b)
{
    return a + b;
}

CALCHELPER_API double CALCHELPER_CALL CalcM(double a, double b)
{
    return a * b;
}

/* Appends one character if there is room (one place is kept for the terminating zero). */
static void put(utf16_t *buffer, int length, int *count, utf16_t c)
{
    if (*count < length - 1)
        buffer[(*count)++] = c;
}

static void put_ascii(utf16_t *buffer, int length, int *count, const char *text)
{
    for (; *text; text++)
        put(buffer, length, count, (utf16_t)(unsigned char)*text);
}

/*
 * One row of a LaTeX tabular: the cells joined by " & ", then " \\ \hline" and a newline.
 * cols: col_count UTF-16 strings (a null one is an empty cell); buffer: room for length characters,
 * the terminating zero included. The row is cut to fit. Returns the number of characters written
 * (without the zero).
 */
CALCHELPER_API int CALCHELPER_CALL AddRow(const utf16_t *const *cols, int col_count, utf16_t *buffer, int length)
{
    int count = 0;
    int i;
    if (buffer == NULL || length <= 0)
        return 0;
    for (i = 0; cols != NULL && i < col_count; i++)
    {
        const utf16_t *cell = cols[i];
        if (i > 0)
            put_ascii(buffer, length, &count, " & ");
        for (; cell != NULL && *cell; cell++)
            put(buffer, length, &count, *cell);
    }
    put_ascii(buffer, length, &count, " \\\\ \\hline\n");
    buffer[count] = 0;
    return count;
}

/*
 * Qd of a probit value Pr: the probability Phi(Pr - 5), Phi the standard normal distribution
 * function. 0 for NaN.
 */
CALCHELPER_API double CALCHELPER_CALL Qd(double Pr)
{
    if (isnan(Pr))
        return 0.0;
    return 0.5 * erfc(-(Pr - 5.0) / sqrt(2.0));
}

/*
 * Shielding of a screen between a flame and a test point at ground level: the test point is
 * distanceToTestPoint before the screen, the flame distanceToFlame behind it. The sight line from the
 * test point over the top of the screen (shieldHeight) meets the flame at the height
 * shieldHeight * (distanceToTestPoint + distanceToFlame) / distanceToTestPoint; the share of the flame
 * height (flameHeight) below it is hidden. Result in [0, 1]: 0 without a screen or a flame, 1 for a
 * point right at the screen.
 */
CALCHELPER_API double CALCHELPER_CALL GetProtectRate(double distanceToTestPoint, double distanceToFlame,
                                                     double shieldHeight, double flameHeight)
{
    double hidden;
    if (isnan(distanceToTestPoint) || isnan(distanceToFlame) || isnan(shieldHeight) || isnan(flameHeight))
        return 0.0;
    if (shieldHeight <= 0.0 || flameHeight <= 0.0)
        return 0.0;
    if (distanceToTestPoint <= 0.0)
        return 1.0;
    if (distanceToFlame < 0.0)
        distanceToFlame = 0.0;
    hidden = shieldHeight * (distanceToTestPoint + distanceToFlame) / distanceToTestPoint;
    if (hidden >= flameHeight)
        return 1.0;
    return hidden / flameHeight;
}

/* y at x on the straight line through (x1, y1) and (x2, y2); y1 when x1 = x2. */
CALCHELPER_API double CALCHELPER_CALL Interpolate(double x, double x1, double x2, double y1, double y2)
{
    if (x1 == x2)
        return y1;
    return y1 + (x - x1) * (y2 - y1) / (x2 - x1);
}
