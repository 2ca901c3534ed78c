namespace telrara.Objects
{
    /// <summary>
    /// Объект, который можно включать и отключать
    /// </summary>
    public interface IDeactivatableObject : IObject
    {
        /// <summary>
        /// Признак включения объекта
        /// </summary>
        bool IsEnabled { get; set; }
    }
}
