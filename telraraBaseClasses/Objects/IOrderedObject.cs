namespace telrara.Objects
{
    /// <summary>
    /// An IObject that also carries an integer Order value.
    /// </summary>
    public interface IOrderedObject : IObject
    {
        /// <summary>
        /// Порядок объекта
        /// </summary>
        int Order { get; set; }
    }
}
