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
        /// Name of a unique code for the object defined in the project file
        /// (unlike FIOData.xml "current" / "")
        /// Имя уникального кода объекта, определяемого в файле проекта
        /// (в отличие от FIOData.xml "текущий" / "")
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// a unique id code of object added to the model
        /// уникальный id кода объекта, добавленных в модель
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
        /// Set parent ID and restore in model
        /// Установить родительский ID и восстановить в модель
        /// </summary>
        /// <param name="parentId">id родительского объекта
        /// id родительского объекта</param>
        void setParentId(string parentId);

        /// <summary>
        /// Получить родительский ID объекта
        /// </summary>
        /// <returns>id родительского объекта
        /// id родительского объекта</returns>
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
        /// Remove child from Model
        /// Удалить дочерние объект из модели
        /// </summary>
        /// <param name="child">child child object
        /// дочерний объект</param>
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
        /// <typeparam name="T">Class type of the requested object type
        /// необходимый тип объекта type class</typeparam>
        /// <returns>IObject object cast from another object with type of this or his "parents"
        /// IObject объект, прошедший cast из другого объекта с типом его или его "родителей"</returns>
        IObject getObject<T>();

        /// <summary>
        /// Get an object, the predicate of which returns true
        /// Получить объект, settlement of which is true 
        /// </summary>
        /// <param name="match">preducate to identify an object
        /// предикат для распознавания объекта</param>
        /// <returns>found object
        /// объект, найденный - true or null</returns>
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
        /// <param name="predicate">Determine the need to add to the collection, as well as subsidents
        /// Определение необходимости добавления в коллекцию, а также сабсидентов</param>
        void getAllChildsCast<T>(List<T> objects, Func<T, bool> predicate);

        /// <summary>
        /// Получить первый дочерний объект типа T
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого объекта</typeparam>
        /// <returns>IObject  object cast from another object with type of this or his "parents"
        /// Объект IObject, приведённый к этому типу: сам объект или его "родитель"</returns>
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
        /// отсюда - для расчетов процессорного времени
        /// </summary>
        void afterLoad();

        /// <summary>
        /// Перед удалением объект
        /// activity before object deletion
        /// </summary>
        /// <param name="removingObjects">The collection of objects to be deleted 
        /// коллекция удаляемых объектов</param>
        void beforeRemove(List<IObject> removingObjects);

        /// <summary>
        /// Получить object copy of self
        /// Получить копию объекта по себе
        /// </summary>

        object cloneSelf();

        /// <summary>
        /// Подготовка чистого clone - не добавляется в объект модели автоматически
        /// </summary>
        /// <returns>Копия объекта</returns>
        IObject CloneWithoutAddingToModel();

        /// <summary>
        /// Заменить в клонированном объекте ссылки ClonePrototype с исходного объекта на клоны
        /// </summary>
        void replaceClonePrototypeLinks();

        /// <summary>
        /// Часть фабрики
        /// Если объект не добавляется в model по умолчанию, возвращается bool false, и вернется в качестве результата выполнения
        /// </summary>
        /// <returns>If the default object, it returns bool true
        /// Если это объект по умолчанию, возвращает bool true</returns>
        bool isDefaultSelectedObject();

        /// <summary>
        /// Восстановить объект до определенного состояния - part фабрика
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
        /// определить, этот эффект собственности на сэкономить и нагрузка текст формата
        /// </summary>
        /// <param name="property">Это признакt
        /// проверяемая собственность</param>
        /// <returns>Включается ли данный признак 
        /// включено</returns>
        bool isPropertySerializable(IProperty property);

        /// <summary>
        /// Получить видимость объекта
        /// </summary>
        /// <returns>Виден ли объект</returns>
        bool isVisible();

        /// <summary>
        /// Флаг отправки уведомлений об изменениях
        /// Флаг отправки Change уведомлений
        /// </summary>
        bool IsChangeNotificationEnabled { get; set; }

        /// <summary>
        /// Получить модель этого объекта
        /// Получаем модель этого объекта
        /// </summary>
        IModel Model { get; set; }

        /// <summary>
        /// Check before assigning a new name
        /// Проверка перед присвоением нового имени
        /// </summary>
        bool IsNameIndexEnabled { get; set; }

        /// <summary>
        /// Сlone method, the prototype is used
        /// метод Сlone, используется прототип
        /// </summary>
        IObject ClonePrototypeObject { get; set; }

        /// <summary>
        /// Числовой идентификатор объекта, по которому модель объектов находит объект
        /// <p>для этой цели
        /// <p>это поле используется и в методе модели GetObjectbyId
        /// </p>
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
