namespace welravo.BaseClasses
{
    /// <summary>
    /// Вертикальный разрез
    /// </summary>
    public interface IVerticalSection : ISection, IFixedVertexCountObject
    {
    }
}
