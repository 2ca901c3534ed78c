namespace telrara.Info
{
    /// <summary>
    /// Код запроса
    /// </summary>
    public enum QueryCode
    {
        /// <summary>
        ///создать объект выделенных типов и вернуть его в качестве результата
        /// </summary>
        CREATE_OBJECT = 1,

        /// <summary>
        /// Новый проект
        /// </summary>
        NEW_PROJECT = 2,

        /// <summary>
        ///очистить модель
        /// </summary>
        CLEAR_MODEL = 3,

        /// <summary>
        ///создать объекты по умолчанию
        /// </summary>
        CREATE_DEFAULT_OBJECTS = 4,

        /// <summary>
        ///получить компонент по имени
        /// </summary>
        GET_COMPONENT_BY_NAME = 5,

        /// <summary>
        ///зарегистрировать запись данных
        /// </summary>
        ADD_DATA_RECORD = 6,

        /// <summary>
        ///зарегистрировать записи данных
        /// </summary>
        ADD_DATA_RECORDS = 7,

        /// <summary>
        ///получить записи данных
        /// </summary>
        GET_RECORDS = 8,

        /// <summary>
        ///удалить все записи данных
        /// </summary>
        REMOVE_ALL_RECORDS = 9,
        /// <summary>
        ///установить текущий объект в модели
        /// </summary>
        SET_CURRENT_OBJECT = 10,

        /// <summary>
        ///получить текущий объект модели
        /// </summary>
        GET_CURRENT_OBJECT = 11,

        /// <summary>
        ///перейти к ближайшему корректному объекту модели
        /// </summary>
        SET_CURSOR_TO_VALID_OBJECT = 12,

        /// <summary>
        ///удалить объект из модели
        /// </summary>
        DELETE_OBJECT = 13,

        /// <summary>
        ///упорядочить объекты модели
        /// </summary>
        RESET_OBJECTS_ORDER = 14,

        /// <summary>
        ///сохранить проект
        /// </summary>
        SAVE_PROJECT = 15,

        /// <summary>
        ///сохранить проект в выбранный файл
        /// </summary>
        SAVE_AS_PROJECT = 16,

        /// <summary>
        ///открыть проект из файла
        /// </summary>
        OPEN_PROJECT = 17,

        /// <summary>
        ///восстановить связи между объектами
        /// </summary>
        RESTORE_POINTERS = 18,

        /// <summary>
        ///получить объекты с относительным временем записи данных больше указанного
        /// </summary>
        GET_RELATIVE_TIME_VALUE_GREATER = 19,

        /// <summary>
        ///получить объекты с относительным временем записи данных меньше чем указанное
        /// </summary>
        GET_RELATIVE_TIME_VALUE_LOWER = 20,

        /// <summary>
        ///Команда на локализацию текущего окна ПК ОПМ
        /// </summary>
        LOCALIZE_WINDOW = 21,

        /// <summary>
        ///Команда на добавление менеджера ресурсов 
        /// </summary>
        ADD_RESOURCE_MANAGER = 22,

        /// <summary>
        ///Команда на вызов afterLoad у всех объектов модели
        /// </summary>
        EXECUTE_AFTER_LOAD = 23,

        /// <summary>
        ///Проверка, что последние изменения в модели были сохранены
        /// </summary>
        CHECK_MODEL_CHANGES_SAVED = 24,

        /// <summary>
        ///Выдать все данные 
        /// </summary>
        GET_ALL_DATA = 25,

        /// <summary>
        ///Восстановление всех данных
        /// </summary>
        SET_ALL_DATA = 26,

        /// <summary>
        ///Команда на копирование раздела данных SourceSectionId в раздел DestinationSectionId
        /// </summary>
        DUBLICATE_DATA_SECTION = 27,

        /// <summary>
        ///перейти к дефолтному объекту модели
        /// </summary>
        SET_CURSOR_TO_DEFAULT_OBJECT = 28,

        /// <summary>
        ///удалить записи данных раздела SectionId с меткой Tag
        /// </summary>
        REMOVE_RECORDS = 29,

        /// <summary>
        ///Команда начала длительной операции: главное окно недоступно до её окончания
        /// </summary>
        SET_LONG_OPERATION_START = 30,

        /// <summary>
        /// Команда окончания длительной операции
        /// </summary>
        SET_LONG_OPERATION_END = 31,

        /// <summary>
        /// Запрос на проверку обновлений
        /// </summary>
        CHECK_UPDATES = 32,

        /// <summary>
        /// Перейти к объекту (или группе объектов) в представлениях
        /// </summary>
        FOCUS_OBJECT = 33,

        /// <summary>
        /// открыть выбранный файл
        /// </summary>
        OPEN_FILE = 34,

        /// <summary>
        /// Undo transaction
        /// </summary>
        UNDO = 35,

        /// <summary>
        /// Redo counterpart of UNDO. Queries travel as plain ints, because CQuery is built from
        /// (int)QueryCode, so every member keeps an explicit number. Renumbering or reusing a value
        /// sends a query to whatever handler matches that int.
        /// </summary>
        REDO = 36,

        /// <summary>
        /// Codes 35 to 38 form the undo/redo group. A new code takes the next free number after the
        /// highest one, 39, and does not slot in between, since existing senders and handlers
        /// compare raw numbers.
        /// </summary>
        GET_UNDO_LIST = 37,

        /// <summary>
        /// Like every other member, this one is compared only by its numeric value, so the number
        /// matters more than the name.
        /// </summary>
        GET_REDO_LIST = 38,

        /// <summary>
        ///выделить объект в дереве объектов
        /// </summary>
        SET_SELECTED_TREE_VIEW_ITEM = 39

    }
}
