namespace telrara.Project
{
    /// <summary>
    /// Атрибут запрета сериализации класса
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class NotSerializingClassAttribute : System.Attribute
    {
        /// <summary>
        /// Carries no data: only its presence on a class matters.
        /// </summary>
        public NotSerializingClassAttribute()
        {

        }
    }
}
