using System;
using System.Windows;

namespace telrara.Objects
{
    /// <summary>
    /// Свойство ПК "ОПМ"
    /// </summary>
    public interface IProperty : ICloneable
    {

        /// <summary>
        /// Уничтожить
        /// </summary>
        void Destroy();

        /// <summary>
        /// Установить значение свойства объекта
        /// </summary>
        /// <param name="value">Значение, которое должно принять свойство</param>
        bool setValue(object value);

        /// <summary>
        /// Применить к переданному значению ограничения, заданные для свойства, и установить его
        /// </summary>
        /// <param name="value">Проверяемое и устанавливаемое значение</param>
        /// <returns>true, если значение установлено</returns>
        bool SetValueWithCheck(object value);

        /// <summary>
        /// Получить значение как object
        /// </summary>
        /// <returns></returns>
        object getValueAsObject();

        /// <summary>
        /// Получить копию значения как object (для строкового свойства с пустым значением - пустую строку)
        /// </summary>
        /// <returns>Значение свойства</returns>
        object getCopyValueAsObject();

        /// <summary>
        /// Разобрать строку str в значение свойства
        /// </summary>
        /// <param name="str">Разбираемый текст</param>
        /// <returns>true, если разбор удался; false, если при разборе возникло исключение System.FormatException</returns>
        bool parse(string str);

        /// <summary>
        /// Разобрать строку str в значение свойства
        /// </summary>
        /// <param name="str">Разбираемый текст</param>
        /// <returns>true, если значение удалось разобрать для этого свойства, иначе false</returns>
        bool parseWithCheck(string str);

        /// <summary>
        /// Разобрать строку str в значение свойства
        /// </summary>
        /// <param name="str">Разбираемый текст</param>
        /// <returns>true, если значение удалось разобрать для этого свойства, иначе false</returns>
        bool parseWithCheckSetMemento(string str);

        /// <summary>
        /// Получить описание ошибки, возникшей при проверке свойства на соответствие всем ограничениям
        /// </summary>
        /// <returns>Описание ошибки, полученной при проверке свойства</returns>
        string GetParseError();

        /// <summary>
        /// Получить значение свойства в виде строки для показа (числовое - с единицей измерения)
        /// </summary>
        /// <returns>Строка со значением свойства</returns>
        string ToFormattedString();

        /// <summary>
        /// Провести операции при изменении значения свойства
        /// </summary>
        void onValueChanged();

        /// <summary>
        /// Провести операции при изменении значения свойства пользователем
        /// </summary>
        void onValueChangedByUser();

        /// <summary>
        /// Установить событие, происходящее при любом изменении значения свойства, кроме изменения пользователем через интерфейс
        /// </summary>
        /// <param name="onChange">Событие, происходящее при изменении значения свойства</param>
        void setOnChange(Action<object> onChange);
        /// <summary>
        /// Событие изменения значения свойства при любом изменении, кроме изменения значения пользователем через интерфейс
        /// </summary>
        Action<object> OnChange { get; set; }

        /// <summary>
        /// Установить событие, вызываемое при изменении значения свойства пользователем
        /// </summary>
        /// <param name="onChange">Событие, которое происходит при изменении значения свойства</param>
        void setOnChangedByUser(Action<object> onChange);
        /// <summary>
        /// Событие изменения значения свойства при изменении значения пользователем через интерфейс
        /// </summary>
        Action<object> OnChangedByUser { get; set; }

        
        /// <summary>
        /// Имя класса редактора свойства (элемента управления WPF), если свойству нужен особый редактор
        /// </summary>
        /// <returns></returns>
        string EditorType { get; set; }

        /// <summary>
        /// Имя свойства, под которым его значение сохраняется в файле проекта. Имя свойства не должно содержать пробелов
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Видимое при просмотре имя свойства
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Категория свойства для упорядочивания свойств в окне свойства
        /// </summary>
        string Category { get; set; }

        /// <summary>
        /// Порядок свойства в соответствующей категории
        /// </summary>
        int Order { get; set; }

        /// <summary>
        /// Объект, которому принадлежит свойство
        /// </summary>
        IObject LinkedObject { get; set; }

        /// <summary>
        /// Return DisplayName by hierarchy (property, category, object)
        /// Возвращяет DisplayName по иерархии (свойство, категория, объект)
        /// </summary>
        /// <returns></returns>
        string GetFullPathDisplayName();

        /// <summary>
        /// Тип значения свойства
        /// </summary>
        Type ValueType { get; }

        /// <summary>
        ///определить, запрещено ли редактировать значение свойства
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        ///определить, необходимо ли отображать значения свойств в списке свойств
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Показывать ли свойство, когда выбрана группа из нескольких объектов
        /// </summary>
        bool IsVisibleForGroupObject { get; }

        /// <summary>
        ///определяет, является ли значение свойства неопределённым
        /// </summary>
        bool IsUndefinedState { get; set; }

        /// <summary>
        ///Задание ширины редактора
        /// </summary>
        double WidthEditField { get; set; }

        /// <summary>
        ///Задание минимальной ширины редактора
        /// </summary>
        double MinWidthEditField { get; set; }

        /// <summary>
        ///всплывающая подсказка к свойству
        /// </summary>
        string ToolTip { get; set; }

        /// <summary>
        ///дополнительный текст всплывающей подсказки
        /// </summary>
        string ToolTipEx { get; set; }

        /// <summary>
        /// Единица измерения
        /// </summary>
        string MeasureUnit { get; set; }

        /// <summary>
        ///включать ли значение свойства в отчёт
        /// </summary>
        bool isInReport { get; set; }

        /// <summary>
        ///влияет ли свойство на результат расчёта
        /// </summary>
        bool isAffectsTheResult { get; set; }

        /// <summary>
        ///Бирка для связи с представлением, содержащим это свойство
        /// </summary>
        int Tag { get; set; }

        ///<summary>
        ///перенос текста в таблице
        /// </summary>
        TextWrapping TextWrapping { get; set; }

        ///<summary>
        ///разрешить ввод нескольких строк в редакторе свойства
        /// </summary>
        bool AcceptsReturn { get; set; }

        ///<summary>
        ///Отключить создание снэпшотов для Undo-Redo, если изменяется это свойство
        /// </summary>
        bool IsMementoEnabled { get; set; }
    }
}
