using telrara.Model;

namespace telrara.Instruments
{
    /// <summary>
    /// Интерфейс инструмента telrara.Instruments
    /// </summary>
    public interface IInstrument
    {
        /// <summary>
        /// Выполнить инициализацию
        /// </summary>
        void initialize();

        /// <summary>
        /// Связь с элементом управления
        /// </summary>
        /// <param name="control">Элемент управления</param>
        void linkWithControl(object control);

        /// <summary>
        /// Получить список компонентов инструмента
        /// </summary>
        /// <returns>Список компонентов инструмента</returns>
        string[] getComponentNames();

        /// <summary>
        /// Получить текст всплывающей подсказки
        /// </summary>
        /// <returns>Строка всплывающей подсказки</returns>
        string getToolTip();

        /// <summary>
        /// Получить текст всплывающей подсказки о работе с горячими клавишами
        /// </summary>
        /// <returns>Строка всплывающей подсказки о горячих клавишах</returns>
        string getHotKeyToolTip();

        /// <summary>
        /// Выбор данного инструмента
        /// </summary>
        void select();

        /// <summary>
        /// Реакция на изменений курсора
        /// </summary>
        void onCursorChanged();

        /// <summary>
        /// Единоразовое обновление состояния кнопки инструмента
        /// </summary>
        void UpdateState();

        /// <summary>
        /// Включить/выключить инструмент
        /// </summary>
        /// <param name="isEnabled">Если true, то доступность иструмента будет подстраивается под текущие условия,
        /// если false - инструмент отключен и выключен принудительно</param>
        void setEnabled(bool isEnabled);

        /// <summary>
        /// Получить состояние доступности инструмента
        /// </summary>
        /// <returns></returns>
        bool getEnabled();

        /// <summary>
        /// Модель
        /// </summary>
        IModel Model { get; set; }
    }
}
