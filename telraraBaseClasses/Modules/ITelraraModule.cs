namespace telrara.Modules
{
    /// <summary>
    /// Интерфейс модуля ПК "ОПМ"
    /// </summary>
    public interface ITelraraModule
    {
        /// <summary>
        /// Выполнить инициализацию
        /// </summary>
        void initialize();
    }
}
