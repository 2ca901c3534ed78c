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
        /// Получить описание ошибки, возникшей при проверке свойства на соответствии всем ограничениям
        /// получить описание ошибки, произошедшей во время проверки свойства, соответствует ли объекты 
        /// </summary>
        /// <returns>описание ошибки, полученной при проверке недвижимости
        /// описание ошибки, полученной при проверке объекта недвижимости</returns>
        string GetParseError();

        /// <summary>
        /// Получить точное значение свойства у которoго задана точность optional, и округлить остальною часть
        /// получите точное значение свойства, которая может быть указана в качестве дополнительного и итожить все остальные вещи
        /// </summary>
        /// <returns> возвращает null, если точное значение свойства имеет округленную точность недополнительных случае
        /// Возвращаемое значение null, если точное значение свойства имеет округленную точность недополнительных случае</returns>
        string ToFormattedString();

        /// <summary>
        /// Провести операции при изменении значения свойства
        /// провести операцию, когда изменения собственности
        /// </summary>
        void onValueChanged();

        /// <summary>
        /// Провести операции при изменении значения свойства пользователем объектов
        /// провести операции при изменении значения свойства объекта, от пользователя
        /// </summary>
        void onValueChangedByUser();

        /// <summary>
        /// Установить событие, происходящее при любом
        /// установить событие, как и любые изменения кроме как пользователем редактирования интерфейса
        /// </summary>
        /// <param name="onChange">the event that occurs when you change the value of a property 
        /// событие, происходящее при изменении значения свойства
        /// не вызывается при установке значения через пользовательский интерфейс</param>
        void setOnChange(Action<object> onChange);
        /// <summary>
        /// Событие измененеия значения свойcтва при любом изменении, кроме как при изменении значения пользователем через интерфейс
        /// Событие, которое изменяет значения свойства в процессе любых изменений, но пользователь может изменить их только с помощью интерфейса
        /// </summary>
        Action<object> OnChange { get; set; }

        /// <summary>
        /// Установить событие вызывавемое при изменении значения свойства пользователем
        /// </summary>
        /// <param name="onChange">событие которое происходит при изменении значения свойства
        /// событие, которое происходит при изменении значения свойства</param>
        void setOnChangedByUser(Action<object> onChange);
        /// <summary>
        /// Событие измененеия значения свойcтва при изменении значения пользователем через интерфейс
        /// Событие, которое происходит, когда вы меняете значения пользователем через интерфейс
        /// </summary>
        Action<object> OnChangedByUser { get; set; }

        
        /// <summary>
        /// получить или установить категорию редактирования (WPF control у которого установленны property editor)
        /// получить или установит категорию редактор (элемент управления configure hey)
        /// </summary>
        /// <returns></returns>
        string EditorType { get; set; }

        /// <summary>
        /// Имя свойства (category представления в электронной таблицы), которое совпадает с тем, когда название класса. Имя свойства не должно содержать пробелов в имени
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
        /// Keep the value of the object property 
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
        System.Type ValueType { get; }

        /// <summary>
        ///determine whether or not to allow editing property values
        ///определить, может ли иметь значения недвижимости редактировались
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        ///определить, необходимо ли отображать значения свойств в списке свойств
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Объект является объединением по нескольким объектам
        /// </summary>
        bool IsVisibleForGroupObject { get; }

        /// <summary>
        ///определяет, должна ли стоимость недвижимости быть неопределенной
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
        ///значения, которые предстоит показать во время процесса
        /// </summary>
        string ToolTip { get; set; }

        /// <summary>
        ///значение, которое допускается на всплывающей подсказке
        /// </summary>
        string ToolTipEx { get; set; }

        /// <summary>
        /// Единица измерения
        /// </summary>
        string MeasureUnit { get; set; }

        /// <summary>
        ///Этот признак, которым отображается данное значения
        /// </summary>
        bool isInReport { get; set; }

        /// <summary>
        ///включить свойство в сравнении результатов
        /// </summary>
        bool isAffectsTheResult { get; set; }

        /// <summary>
        ///Бирка для связи с представлением, содержащим это свойство
        ///значения - это значения перечисления см. настройки карта Настройка - список свойств
        /// </summary>
        int Tag { get; set; }

        ///<summary>
        ///перенос текста в таблице
        /// </summary>
        TextWrapping TextWrapping { get; set; }

        ///<summary>
        ///включить режим прокрутки строки автоматически при включенном перенос текста
        /// </summary>
        bool AcceptsReturn { get; set; }

        ///<summary>
        ///Отключить создание снэпшотов для Undo-Redo, если изменяется это свойство
        /// </summary>
        bool IsMementoEnabled { get; set; }
    }
}
