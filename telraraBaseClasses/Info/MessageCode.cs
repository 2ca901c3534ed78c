namespace telrara.Info
{
    /// <summary>
    /// Код сообщения, отправляемого на шину
    /// </summary>
    public enum MessageCode
    {
        /// <summary>
        /// Запрос
        /// </summary>
        QUERY = 1,

        /// <summary>
        /// Запрос на обновление представлений
        /// </summary>
        UPDATE_ALL_VIEWS = 2,

        /// <summary>
        /// Запрос на обновление дерева объектов
        /// </summary>
        UPDATE_TREE_VIEW = 3,

        /// <summary>
        /// Запрос на обновление дерева объектов
        /// </summary>
        REFRESH_TREE_VIEW = 4,

        /// <summary>
        /// Запрос на обновление элементов дерева объектов
        /// </summary>
        REFRESH_TREE_VIEW_ITEMS = 5,

        /// <summary>
        /// Запрос на отключение обновления представлений
        /// </summary>
        LOCK_UPDATE_ALL_VIEWS = 6,

        /// <summary>
        /// Запрос на обновление отчёта по объекту
        /// </summary>
        UPDATE_OBJECT_REPORT = 7,

        /// <summary>
        /// Запрос на сохранение снимка диаграммы/синоптика
        /// </summary>
        SAVE_DIAGRAMM_SCREENSHOT = 8,

        /// <summary>
        ///  Запрос на сохранение графика
        /// </summary>
        SAVE_CHART = 9,

        /// <summary>
        /// Запрос на обновление инструментов
        /// </summary>
        UPDATE_INSTRUMENTS = 10,

        /// <summary>
        /// Курсор поменял свое состояние
        /// </summary>
        CURSOR_CHANGED = 11,

        /// <summary>
        /// Свойство объекта изменилось
        /// </summary>
        OBJECT_PROPERTY_CHANGED = 12,

        /// <summary>
        /// Запрос на обновление представления свойства объекта
        /// </summary>
        UPDATE_PROPERTY_VIEW = 13,

        /// <summary>
        /// Команда на разворот всех детей объекта выделенного в дереве объектов
        /// </summary>
        EXPAND_ALL_CHILDREN_TREE_VIEW_SELECTEDITEM = 14,

        /// <summary>
        /// Команда на свернуть всех детей объекта выделенного в дереве объектов
        /// </summary>
        COLLAPSE_ALL_CHILDREN_TREE_VIEW_SELECTEDITEM = 15,

        /// <summary>
        ///Команда на разворот всех объектов дерева объектов
        /// </summary>
        EXPAND_ALL_TREE_VIEW_ITEMS = 16,

        /// <summary>
        /// Команда на разворот от текущего объекта дерева объектов до конца
        /// </summary>
        EXPAND_FROM_CURRENT_TREE_VIEW_ITEMS = 17,

        /// <summary>
        ///Команда на свернуть все объектов дерева объектов
        /// </summary>
        COLLAPSE_ALL_TREE_VIEW_ITEMS = 18,

        /// <summary>
        /// Сообщение о том что изменился глобальный размер шрифта
        /// </summary>
        FONT_SIZE_CHANGED = 19,

        /// <summary>
        /// Запрос на определение объекта, следующее за текущим в дереве проекта
        /// </summary>
        GET_NEXT_OBJECT_IN_TREE_VIEW = 20,
        /// <summary>
        /// Проект открыт и настроен
        /// </summary>
        PROJECT_OPEN_FINISHED = 21,
        /// <summary>
        /// Начато сохранение проекта
        /// </summary>
        PROJECT_SAVE_STARTED = 22,
        /// <summary>
        /// Сохранение проекта завершено
        /// </summary>
        PROJECT_SAVE_FINISHED = 23,
        /// <summary>
        /// Выполнение функции выделенного инструмента
        /// </summary>
        EXECUTE_INSTRUMENT_FUNCTION = 24,
        /// <summary>
        /// Запрос на отображение прогресса длительной операции
        /// </summary>
        SHOW_PROGRESS = 25,
        /// <summary>
        /// Запрос на отмену текущей длительной операции
        /// </summary>
        CANCEL_CURRENT_OPERATION = 26,
        /// <summary>
        /// Сообщение о ходе длительной операции
        /// </summary>
        LONG_OPERATION_LIVE_MESSAGE = 27,
        /// <summary>
        /// Сообщение журналу ПК "ОПМ"
        /// </summary>
        LOG_VIEW_MESSAGE = 28,
        /// <summary>
        /// Последняя строка сообщения журналу ПК "ОПМ"
        /// </summary>
        LOG_LAST_STRING_MESSAGE = 29,
        /// <summary>
        /// Команда журналу ПК "ОПМ"
        /// </summary>
        LOG_VIEW_COMMAND = 30,
        /// <summary>
        /// Запрос на обновление дерева инцидентов
        /// </summary>
        UPDATE_INCIDENTS_TREE_VIEW = 31,
        /// <summary>
        /// Реакция на полную очистку модели
        /// </summary>
        ON_AFTER_MODEL_CLEAR = 32,
        /// <summary>
        /// Запрос на установку из механизма undo-redo
        /// </summary>
        SET_MEMENTO = 33,
        /// <summary>
        /// Снять выделение в таблице объектов
        /// </summary>
        TABLE_CLEAR_SELECTION = 34,
        /// <summary>
        /// Обновить строки таблицы для объекта
        /// </summary>
        TABLE_UPDATE_ROWS_FOR = 35,
        /// <summary>
        /// Снять фокус ввода, чтобы редакторы приняли значения
        /// </summary>
        FOCUS_CLEAR = 36,
        /// <summary>
        /// Сохранение объекта разрешено
        /// </summary>
        OBJECT_SAVE_ALLOWED = 37,
        /// <summary>
        /// Показать курсор ожидания на время длительной операции
        /// </summary>
        SHOW_WAIT_PROCESS_CURSOR = 38,
        /// <summary>
        /// Сохранить состояние приложения после изменения геометрии объекта
        /// </summary>
        APP_SAVE_STATE = 39,
    }
}
