using System;
using System.Collections.Generic;
using System.Threading;

namespace welravo.Objects.Protection
{
    /// <summary>
    /// Примитивный решатель НЕЛИНЕЙНОЙ системы уравнений
    /// методом Ньютона
    /// </summary>
    /// <remarks>
    /// Решатель написан для систем НЕЛИНЕЙНЫХ УРАВНЕНИЙ с тремя независимыми переменными.
    /// </remarks>
    internal static class Newton
    {
        const double epsilon = 1e-1;
        const int MAX_ITERATIONS = 500;
        const int MAX_STEP_HALVINGS = 4;

        /// <summary>
        /// These are diagonal neighbours in the x–y plane only, and z is never shifted.
        /// </summary>
        static readonly (int Δx, int Δy)[] aroundOffsets = new[] { (1, 1), (1, -1), (-1, -1), (-1, 1) };

        /// <summary>
        /// Возвращает true, если условие для найденного решения выполняется
        /// </summary>
        /// <param name="x">Значение 1-го аргумента</param>
        /// <param name="y">Значение 2-го аргумента</param>
        /// <param name="z">Значение 3-го аргумента</param>
        public delegate bool ConditionFunc(double x, double y, double z);

        /// <summary>
        /// Функция, корень которой отыскивается методом Ньютона
        /// </summary>
        /// <param name="x">Значение 1-го аргумента</param>
        /// <param name="y">Значение 2-го аргумента</param>
        /// <param name="z">Значение 3-го аргумента</param>
        /// <param name="gx">Производная по 1-му аргументу(!)</param>
        /// <param name="gy">Производная по 2-му аргументу(!)</param>
        /// <param name="gz">Производная по 3-му аргументу(!)</param>
        /// <returns>Значение функции</returns>
        public delegate double FuncToZero(double x, double y, double z, out double gx, out double gy, out double gz);

        #region Public

        /// <summary>
        /// Метод решает НЕЛИНЕЙНУЮ СИСТЕМУ УРАВНЕНИЙ
        /// </summary>
        /// <param name="init">Начальные условия итерационного процесса</param>
        /// <param name="funcs">Множество функций, подлежащих обнулению</param>
        /// <param name="condition">Условие, проверяемое после нахождения одного из решений системы уравнений</param>
        /// <param name="point">Найденное решение</param>
        /// <returns>True, если решение найдено и удовлетворяет условию</returns>
        public static bool TrySolve(
            (double x, double y, double z) init,
            FuncToZero[] funcs,
            ConditionFunc condition,
            out (double x, double y, double z) point)
        {
            // If solving fails, point is returned equal to init.
            point = init;

            double X = init.x, Y = init.y, Z = init.z;

            int n = funcs.Length;
            double[] values = new double[n]; double[] newValues = new double[n];
            double[] gXs = new double[n], gYs = new double[n], gZs = new double[n];

            Evaluate(funcs, X, Y, Z, values, gXs, gYs, gZs);
            // With no functions MaxAbs is 0, so the loop is skipped and only condition is checked
            // at init.
            double L = MaxAbs(values);

            int iteration = 0;
            while (L > epsilon)
            {
                if (++iteration > MAX_ITERATIONS) return false;

                double ΔX = 0, ΔY = 0, ΔZ = 0;
                for (int i = 0; i < n; i++)
                {
                    // Each function adds -f·∇f, the descent direction for f²/2. For example, with
                    // n=2, values 1 and 3 and gXs 2 and 1, ΔX = -(2+3)/2 = -2.5.
                    ΔX -= values[i] * gXs[i];
                    ΔY -= values[i] * gYs[i];
                    ΔZ -= values[i] * gZs[i];
                }

                ΔX /= n; ΔY /= n; ΔZ /= n;
                // Stop once the combined step falls below 1e-3, because further iterations would
                // barely move the point and L is still above epsilon.
                if (Math.Abs(ΔX) + Math.Abs(ΔY) + Math.Abs(ΔZ) < 1e-3) return false;

                for (int step = 0; ; step++)
                {
                    double newX = X + ΔX, newY = Y + ΔY, newZ = Z + ΔZ;
                    // This overwrites the gradient arrays, but the last trial is always the one
                    // accepted, so the gradients stay in step with values.
                    Evaluate(funcs, newX, newY, newZ, newValues, gXs, gYs, gZs);
                    double newL = MaxAbs(newValues);

                    // After MAX_STEP_HALVINGS halvings the trial point is taken even if it is
                    // worse, so L can grow. The step shrinks at most 16 times, with up to five
                    // evaluations per iteration.
                    if (newL < L || step >= MAX_STEP_HALVINGS)
                    {
                        (X, Y, Z) = (newX, newY, newZ);
                        (values, newValues) = (newValues, values);
                        L = newL;
                        break;
                    }
                    else
                    {
                        ΔX /= 2; ΔY /= 2; ΔZ /= 2;
                    }
                }
            }

            // point is set even when condition rejects it.
            point = (X, Y, Z);
            return condition(X, Y, Z);
        }

        static void Evaluate(FuncToZero[] funcs, double x, double y, double z,
            double[] values, double[] gxs, double[] gys, double[] gzs)
        {
            for (int i = 0; i < funcs.Length; i++)
                values[i] = funcs[i](x, y, z, out gxs[i], out gys[i], out gzs[i]);
        }

        static double MaxAbs(double[] values)
        {
            double maxAbs = 0;
            foreach (var v in values)
            {
                double av = Math.Abs(v);
                if (av > maxAbs) maxAbs = av;
            }
            return maxAbs;
        }

        /// <summary>
        /// Решает НЕЛИНЕЙНУЮ СИСТЕМУ УРАВНЕНИЙ несколько раз и
        /// возвращает список решений.
        /// Для затравочной точки отыскивает первое решение, после чего
        /// ищет новые решения из соседних целочисленных точек вокруг каждого найденного,
        /// пока новые решения находятся.
        /// </summary>
        /// <param name="init">Затравочное решение (начальное условие)</param>
        /// <param name="condition">Фильтр на отклонение конечных результатов</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <param name="resultPoints">Найденные решения</param>
        /// <param name="funcs">Функции для решения уравнений с тремя параметрами</param>
        /// <returns>True, если удалось найти хотя бы одно решение</returns>
        public static bool TrySolveMany((double x, double y, double z) init,
            ConditionFunc condition, CancellationToken cancellationToken,
            out List<(double x, double y, double z)> resultPoints,
            params FuncToZero[] funcs)
        {
            resultPoints = new List<(double x, double y, double z)>();

            if (TrySolve(init, funcs, condition, out var result))
            {
                resultPoints.Add(result);
                var r = ((int)Math.Round(result.x), (int)Math.Round(result.y), (int)Math.Round(result.z));
                var processedPoints = new HashSet<(int, int, int)>() { r };

                ProcessAroundPointsToSolve(r, processedPoints, funcs, condition, resultPoints, cancellationToken);
                return true;
            }
            return false;
        }

        static void ProcessAroundPointsToSolve(
            (int x, int y, int z) init,
            HashSet<(int x, int y, int z)> processedPoints,
            FuncToZero[] funcs,
            ConditionFunc condition,
            List<(double x, double y, double z)> resultPoints,
            CancellationToken cancellationToken)
        {
            var stack = new Stack<(int x, int y, int z)>();
            stack.Push(init);

            while (stack.Count > 0)
            {
                // On cancellation the solutions found so far are kept, and TrySolveMany still
                // returns true.
                if (cancellationToken.IsCancellationRequested)
                    return;

                var currentPoint = stack.Pop();

                foreach (var (Δx, Δy) in aroundOffsets)
                {
                    var around = (currentPoint.x + Δx, currentPoint.y + Δy, currentPoint.z);
                    if (processedPoints.Contains(around))
                        continue;

                    // A failed seed is left unmarked and can be tried again from another
                    // neighbour.
                    if (TrySolve(around, funcs, condition, out var p))
                    {
                        var newPoint = ((int)Math.Round(p.x), (int)Math.Round(p.y), (int)Math.Round(p.z));

                        // A seed that converged to a different point is marked so it is not tried
                        // again. A seed that converged to itself is marked by the Add below.
                        if (newPoint != around)
                            processedPoints.Add(around);

                        // Solutions are deduplicated by their rounded integer point, so two roots
                        // that round the same way count as one.
                        if (processedPoints.Add(newPoint))
                        {
                            resultPoints.Add(p);
                            stack.Push(newPoint);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
