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
        /// 從工廠創建事件後初始化屬性和對象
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
        /// 获得父对象链
        /// </summary>
        /// <returns>父对象链</returns>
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
        /// 获得对象类型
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
        /// 获得对象的类要求
        /// </summary>
        /// <typeparam name="T">需要的对象类的type类</typeparam>
        /// <returns>IObject对象是从另一个对象，如果它的类型或强制转换而来的父” IObject的类。对象，所传递的cast，还是它从另一个对象的“父母”.</returns>
        T getObjectCast<T>();

        /// <summary>
        /// 获取所有的孩子
        /// </summary>
        /// <param name="objects">List of objects for filling
        /// Список объектов для заполнения</param>
        void getAllChilds(List<IObject> objects);

        /// <summary>
        /// 使用搜索实现GetAllChilds方法
        /// </summary>
        /// <param name="objects">输出对象的列表</param>
        /// <param name="predicate">用于搜索对象的谓词（如果谓词返回true，则继续搜索子项）</param>
        /// <param name="continueSearching">是否继续搜索，在条件为真并满足搜索条件之后是否继续检查下一个孩子</param>
        void getAllChilds(List<IObject> objects, Func<IObject, bool> predicate, bool continueSearching = true);

        /// <summary>
        /// 获取特定类型的所有子级
        /// </summary>
        /// <typeparam name="T">返回对象类型</typeparam>
        /// <param name="objects">返回对象列表</param>
        void getAllChildsCast<T>(List<T> objects);

        /// <summary>
        /// 获取特定类型的所有子级
        /// </summary>
        /// <typeparam name="T">返回对象类型</typeparam>
        /// <returns>返回对象列表</returns>
        List<T> GetAllChildsCast<T>();

        /// <summary>
        /// 获得满足类名的所有孩子
        /// </summary>
        /// <param name="classNames">孩子的类名必须满足这些名称。</param>
        /// <param name="continueSearching">遇到孩子后是否继续搜索</param>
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
        /// 获取类型为T的第一个子
        /// </summary>
        /// <typeparam name="T">返回object类型</typeparam>
        /// <returns>IObject  object cast from another object with type of this or his "parents"
        /// IObject对象是从另一个对象，如果它的类型或强制转换而来的父母。IObject”的类对象，所使用的cast，还是它从另一个对象的“父母”</returns>
        IObject getChild<T>();

        /// <summary>
        /// Получить первый дочерний объект заданного класса или null, если такой объект отсутствует
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого объекта</typeparam>
        /// <returns>Первый дочерний объект заданного класса или null, если такой объект отсутствует</returns>
        T getChildCast<T>();

        /// <summary>
        /// 直接子对象获得服务对象或null类的第一
        /// </summary>
        /// <typeparam name="T">返回对象类型</typeparam>
        /// <returns>服务对象第一直接孩子类或如果没有此类对象是null</returns>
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
        /// 返回此对象是否可以被用户删除
        /// 它被用户删除的例子如项目树查看器清除
        /// </summary>
        /// <returns>如果对象可以在用户界面中销毁，true</returns>
        bool isCanBeDeletedByUser();


        /// <summary>
        /// 恢复Childs和LinkProperty的链接
        /// </summary>
        /// <param name="getObjectByIdFunc">需要获取的对象的函数id</param>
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
        /// 在克隆对象上替换ClonePrototype链接从原始克隆更新对象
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
        /// 获得所有不同类型的孩子
        /// </summary>
        /// <typeparam name="T">返回列表的对象类型</typeparam>
        /// <returns>所有类型为T的子对象列表</returns>
        List<T> getChildsCast<T>();

        /// <summary>
        /// 以排序的列表形式获得所有不同类型的孩子
        /// </summary>
        /// <typeparam name="T">返回列表的对象类型</typeparam>
        /// <returns>所有类型为T的排序子对象列表</returns>
        List<T> getChildsCastSorted<T>();

        /// <summary>
        /// 对子项进行排序
        /// </summary>
        /// <param name="comparition">排序子项的方法</param>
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
        /// 获取对象的可见性
        /// </summary>
        /// <returns>对象是否可见</returns>
        bool isVisible();

        /// <summary>
        /// 改变发送应验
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
        /// 表示数字,包括用于提取对象的NumericID方法对象模型
        /// <p >为此目的
        /// <p>在对象模型的方法GetObjectbyId中也使用了这个字段
        /// </p>
        /// </summary>
        int NumericID { get; set; }

        /// <summary>
        ///是否使用NumericID
        /// </summary>
        bool IsUseNumericID { get; set; }

        /// <summary>
        ///is tree view node should be expanded by default
        ///树视图节点是否默认扩展
        /// </summary>
        bool IsTreeNodeExpandByDefault { get; }

        /// <summary>
        /// Скопировать значения свойств исходного объекта в свойства заданного объекта
        /// </summary>
        /// <param name="cloneObject">Объект - получатель свойст</param>
        void copyPropertyValues(IObject cloneObject);
        /// <summary>
        /// 将对象从源对象复制到对象中，除了ignorenames中的名称
        /// </summary>
        /// <param name="copyObject">给定的对象</param>
        /// <param name="ignoreNames">Имена свойств, которые не требуется копировать</param>
        void copyPropertyValues(IObject copyObject, string[] ignoreNames);
    }
}
