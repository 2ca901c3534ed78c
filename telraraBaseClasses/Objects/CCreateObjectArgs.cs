namespace telrara.Objects
{
    /// <summary>
    /// Запрос на создание объекта
    /// </summary>
    public class CCreateObjectArgs
    {
        string _className;

        /// <summary>
        /// ClassName stays null here until it is assigned through the ClassName property.
        /// </summary>
        public CCreateObjectArgs() { }

        public CCreateObjectArgs(string className)
        {
            _className = className;
        }

        /// <summary>
        /// Имя класса
        /// </summary>
        public string ClassName { get { return _className; } set { _className = value; }  }
    }
}
