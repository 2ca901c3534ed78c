/*
 * Calculation settings persisted through OptionsGroup. Only the parallel flag is stored; the
 * single-task flag is its negation and is kept out of storage.
 */
namespace welravo.BaseClasses.ConfigBusBuffers
{
    public class CalculationOptions : OptionsGroup
    {
        public bool IsParallelTasksCalculation { get; set; } = true;
        public CalculationOptions() => Load();

        [NotSerializingConfigProperty]
        public bool IsSingleTaskCalculation
        {
            get => !IsParallelTasksCalculation;
            set => IsParallelTasksCalculation = !value;
        }
    }
}
