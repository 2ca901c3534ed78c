using System;
using System.Collections.Generic;
using System.Windows;
using telrara.Model;
using telrara.Info;

namespace telrara.Objects
{
    /// <summary>
    /// Базовый интерфейс для классов объектов комплекса ЭЧД
    /// </summary>
    public interface IObject : ICloneable
    {
        /// <summary>
        /// Initalize properties and object after creation event
        /// Инициализировать свойства и объект после события создания в фабрике
        /// </summary>
        void initialize();

        /// <summary>
        /// Уничтожить
        /// </summary>
        void Destroy();

        /// <summary>
        /// Получить имя объекта по умолчанию
        /// </summary>
        /// <returns></returns>
        string getDefaultName();

        /// <summary>
        /// Получить имя объекта
        /// </summary>
        /// <returns></returns>
        string getName();

        /// <summary>
        /// Установить имя объекта
        /// </summary>
        /// <param name="name"></param>
        void setName(string name);

        /// <summary>
        /// Name of the object, stored in the project file
        /// Имя объекта, сохраняемое в файле проекта
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Name of the object as shown to the user
        /// Имя объекта, показываемое пользователю
        /// </summary>
        string ObviousName { get; }

        /// <summary>
        /// Получить идентификатор объекта
        /// </summary>
        /// <returns></returns>
        string getId();

        /// <summary>
        /// Установить идентификатор объекта
        /// </summary>
        /// <param name="id"></param>
        void setId(string id);

        /// <summary>
        /// Получить родительский объект
        /// </summary>
        /// <returns>Родительский объект</returns>
        IObject getParent();

        /// <summary>
        /// Получить цепочку родительских объектов
        /// </summary>
        /// <returns>Цепочка родительских объектов</returns>
        IEnumerable<IObject> GetParentObjectsChain();

        /// <summary>
        /// Установить ID родительского объекта
        /// </summary>
        /// <param name="parentId">id родительского объекта</param>
        void setParentId(string parentId);

        /// <summary>
        /// Получить родительский ID объекта
        /// </summary>
        /// <returns>id родительского объекта</returns>
        string getParentId();

        /// <summary>
        /// Установить родителя
        /// </summary>
        /// <param name="parent">Родительский объект или null, если объект не является дочерним</param>
        void setParent(IObject parent);

        /// <summary>
        /// Установить дочерний объект
        /// </summary>
        /// <param name="child">Дочерний объект</param>
        void addChild(IObject child);

        /// <summary>
        /// Удалить дочерний объект
        /// </summary>
        /// <param name="child">Дочерний объект</param>
        void removeChild(IObject child);

        /// <summary>
        /// Получить значение свойства по имени свойства
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого значения</typeparam>
        /// <param name="propertyName">Имя свойства</param>
        /// <returns>Значение свойства</returns>
        T getPropertyValue<T>(string propertyName);
        /// <summary>
        /// Получить свойство по имени свойства
        /// </summary>
        /// <param name="propertyName">Имя свойства</param>
        /// <returns>Свойство</returns>
        IProperty getProperty(string propertyName);
        /// <summary>
        /// Получить свойство по типу свойства
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого значения</typeparam>
        /// <returns>Свойство</returns>
        T getProperty<T>();
        /// <summary>
        /// Получить все свойства заданного типа
        /// </summary>
        /// <typeparam name="T">Тип возвращаемых свойств</typeparam>
        /// <returns>Массив свойств</returns>
        T[] getProperties<T>();

        /// <summary>
        /// Установить значение свойства объекта по имени свойства
        /// </summary>
        /// <param name="propertyName">Имя свойства</param>
        /// <param name="value">Значение свойства</param>
        bool setPropertyValue(string propertyName, object value);
        /// <summary>
        /// Получить свойства объекта
        /// </summary>
        /// <returns>Свойства</returns>
        IProperty[] getProperties();

        /// <summary>
        /// Callers that leave out the argument get bWithChilds = false. C# compiles a default value
        /// into each call site, and calls made through this interface use this default rather than
        /// any default an implementation declares. Changing it here therefore affects only callers
        /// built after the change.
        /// </summary>
        void UpdatePropertiesCondition(bool bWithChilds = false);


        /// <summary>
        /// Привести объект к родительскому типу
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        IObject castToParent(IObject obj);

        /// <summary>
        /// Получить объект заданного типа
        /// </summary>
        /// <typeparam name="T">Тип требуемого объекта</typeparam>
        /// <returns>Этот объект, если он типа T, или его "родитель" этого типа</returns>
        IObject getObject<T>();

        /// <summary>
        /// Получить объект, для которого предикат возвращает true
        /// </summary>
        /// <param name="match">Предикат для распознавания объекта</param>
        /// <returns>Найденный объект или null</returns>
        IObject getObject(Func<IObject, bool> match);

        /// <summary>
        /// Получить объект, приведённый к требуемому классу
        /// </summary>
        /// <typeparam name="T">Тип требуемого класса объекта</typeparam>
        /// <returns>Объект, приведённый к типу T: этот объект, если он такого типа, или его "родитель" этого типа</returns>
        T getObjectCast<T>();

        /// <summary>
        /// Получить всех потомков
        /// </summary>
        /// <param name="objects">List of objects for filling
        /// Список объектов для заполнения</param>
        void getAllChilds(List<IObject> objects);

        /// <summary>
        /// Получить потомков с поиском по условию
        /// </summary>
        /// <param name="objects">Список найденных объектов</param>
        /// <param name="predicate">Условие поиска объектов (если условие возвращает true, поиск продолжается по дочерним)</param>
        /// <param name="continueSearching">Продолжать ли поиск: проверять ли дочерние объекты после объекта, удовлетворившего условию</param>
        void getAllChilds(List<IObject> objects, Func<IObject, bool> predicate, bool continueSearching = true);

        /// <summary>
        /// Получить всех потомков заданного типа
        /// </summary>
        /// <typeparam name="T">Тип возвращаемых объектов</typeparam>
        /// <param name="objects">Список возвращаемых объектов</param>
        void getAllChildsCast<T>(List<T> objects);

        /// <summary>
        /// Получить всех потомков заданного типа
        /// </summary>
        /// <typeparam name="T">Тип возвращаемых объектов</typeparam>
        /// <returns>Список возвращаемых объектов</returns>
        List<T> GetAllChildsCast<T>();

        /// <summary>
        /// Получить всех потомков с заданными именами классов
        /// </summary>
        /// <param name="classNames">Имена классов, которым должны соответствовать потомки</param>
        /// <param name="continueSearching">Продолжать ли поиск после найденного потомка</param>
        /// <returns></returns>
        List<IObject> getAllChildsByClassNames(IEnumerable<string> classNames, bool continueSearching);

        /// <summary>
        /// Получить все дочерние объекты указанного типа кроме тех, у которых предикат возвращает false
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого объекта</typeparam>
        /// <param name="objects">Список объектов для заполнения</param>
        /// <param name="predicate">Условие добавления объекта в коллекцию</param>
        void getAllChildsCast<T>(List<T> objects, Func<T, bool> predicate);

        /// <summary>
        /// Получить первый дочерний объект типа T
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого объекта</typeparam>
        /// <returns>Первый потомок типа T или null</returns>
        IObject getChild<T>();

        /// <summary>
        /// Получить первый дочерний объект заданного класса или null, если такой объект отсутствует
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого объекта</typeparam>
        /// <returns>Первый дочерний объект заданного класса или null, если такой объект отсутствует</returns>
        T getChildCast<T>();

        /// <summary>
        /// Получить первый непосредственный дочерний объект класса T или null
        /// </summary>
        /// <typeparam name="T">Тип возвращаемых объектов</typeparam>
        /// <returns>Первый непосредственный дочерний объект класса T или null, если такого объекта нет</returns>
        T getDirectChildCast<T>();

        /// <summary>
        /// Получить первый дочерний объект заданного класса или null, если такой объект отсутствует
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого объекта</typeparam>
        /// <returns>Первый дочерний объект заданного класса или null, если такой объект отсутствует</returns>
        T getChildCast<T>(Func<T, bool> predicate);

        /// <summary>
        /// Получить bool, если объект может быть удален из модели
        /// </summary>
        /// <returns></returns>
        bool isCanBeDeleted();
        /// <summary>
        /// Задать bool для флага взможности удаления из модели
        /// </summary>
        /// <param name="isCanBeDeleted"></param>
        void setCanBeDeleted(bool isCanBeDeleted);
        /// <summary>
        /// Может ли объект быть удалён пользователем
        /// Например, удалён из дерева объектов проекта
        /// </summary>
        /// <returns>true, если объект можно удалить в интерфейсе пользователя</returns>
        bool isCanBeDeletedByUser();


        /// <summary>
        /// Восстановить ссылки на дочерние объекты и свойства-ссылки (LinkProperty)
        /// </summary>
        /// <param name="getObjectByIdFunc">Функция получения объекта по id</param>
        void restorePointers(Func<string, IObject> getObjectByIdFunc);

        /// <summary>
        /// Выполнить после загрузки
        /// </summary>
        void afterLoad();

        /// <summary>
        /// Выполнить перед удалением объекта
        /// </summary>
        /// <param name="removingObjects">Коллекция удаляемых объектов</param>
        void beforeRemove(List<IObject> removingObjects);

        /// <summary>
        /// Создать копию самого объекта, без дочерних
        /// </summary>

        object cloneSelf();

        /// <summary>
        /// Создать копию объекта с дочерними, не добавляя её в модель
        /// </summary>
        /// <returns>Копия объекта</returns>
        IObject CloneWithoutAddingToModel();

        /// <summary>
        /// Заменить в клонированном объекте ссылки ClonePrototype с исходного объекта на клоны
        /// </summary>
        void replaceClonePrototypeLinks();

        /// <summary>
        /// Выбирается ли объект по умолчанию после загрузки проекта
        /// </summary>
        /// <returns>true, если это объект, выбираемый по умолчанию</returns>
        bool isDefaultSelectedObject();

        /// <summary>
        /// Выполнить после установки родителя
        /// </summary>
        void afterSetParent();

        /// <summary>
        /// Получить количество дочерних объектов
        /// </summary>
        int getChildCount();

        /// <summary>
        /// Получить все дочерние объекты типа T
        /// </summary>
        /// <typeparam name="T">Тип объектов возвращаемого списка</typeparam>
        /// <returns>Список всех дочерних объектов типа T</returns>
        List<T> getChildsCast<T>();

        /// <summary>
        /// Получить все дочерние объекты типа T в виде отсортированного списка
        /// </summary>
        /// <typeparam name="T">Тип объектов возвращаемого списка</typeparam>
        /// <returns>Отсортированный список всех дочерних объектов типа T</returns>
        List<T> getChildsCastSorted<T>();

        /// <summary>
        /// Отсортировать дочерние объекты
        /// </summary>
        /// <param name="comparition">Метод сравнения дочерних объектов</param>
        void sortChild(Comparison<IObject> comparition);

        /// <summary>
        /// Определить, включается ли это свойство в текстовый формат сохранения и загрузки
        /// </summary>
        /// <param name="property">Проверяемое свойство</param>
        /// <returns>Включается ли данное свойство</returns>
        bool isPropertySerializable(IProperty property);

        /// <summary>
        /// Получить видимость объекта
        /// </summary>
        /// <returns>Виден ли объект</returns>
        bool isVisible();

        /// <summary>
        /// Флаг отправки уведомлений об изменениях
        /// </summary>
        bool IsChangeNotificationEnabled { get; set; }

        /// <summary>
        /// Модель этого объекта
        /// </summary>
        IModel Model { get; set; }

        /// <summary>
        /// Add a unique index to the default name
        /// Добавлять ли к имени по умолчанию уникальный индекс
        /// </summary>
        bool IsNameIndexEnabled { get; set; }

        /// <summary>
        /// The object this object was cloned from
        /// Объект, копией которого является этот объект
        /// </summary>
        IObject ClonePrototypeObject { get; set; }

        /// <summary>
        /// Числовой идентификатор объекта, уникальный среди объектов его класса
        /// </summary>
        int NumericID { get; set; }

        /// <summary>
        ///Используется ли NumericID
        /// </summary>
        bool IsUseNumericID { get; set; }

        /// <summary>
        ///is tree view node should be expanded by default
        ///Раскрыт ли узел дерева объектов по умолчанию
        /// </summary>
        bool IsTreeNodeExpandByDefault { get; }

        /// <summary>
        /// Скопировать значения свойств исходного объекта в свойства заданного объекта
        /// </summary>
        /// <param name="cloneObject">Объект - получатель свойст</param>
        void copyPropertyValues(IObject cloneObject);
        /// <summary>
        /// Скопировать значения свойств объекта в заданный объект, кроме свойств с именами из ignoreNames
        /// </summary>
        /// <param name="copyObject">Объект - получатель свойств</param>
        /// <param name="ignoreNames">Имена свойств, которые не требуется копировать</param>
        void copyPropertyValues(IObject copyObject, string[] ignoreNames);
    }
}
