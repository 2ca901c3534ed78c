using System;
using System.Collections.Generic;
using telrara.Objects;

namespace telrara.Model
{
    /// <summary>
    /// Интерфейс модели комплекса ЭЧД
    /// </summary>
    public interface IModel
    {
        /// <summary>
        /// Очистить модель
        /// </summary>
        void clear();



        /// <summary>
        /// Добавить объект в модель
        /// </summary>
        /// <param name="obj">Добавляемый объект</param>
        /// <param name="updateParameters">Необходимо ли обновление User интерфейса</param>
        void addObject(IObject obj, bool updateParameters);

        /// <summary>
        /// Обновить параметры новой копии заданного объекта
        /// </summary>
        /// <param name="obj">Объект обновления</param>
        void updateObjectParameters(IObject obj);

        /// <summary>
        /// Обновить new copy of a given object parameters (only properties - without update Model, happens it in the calling method)
        /// This version of the method copyPropertyValues() 
        /// avoids assignment to read-only procedures in calling classes ObjectRectangle, ObjectEllipse, ObjectLink
        /// which leads to exceptions after cloning
        /// Обновить параметры новой копии заданного объекта (только Свойства - без обновления Model, это происходит в вызывающем методе)
        /// Эта версия метода copyPropertyValues ()
        /// избегает назначения методам чтения в вызывающих классах ObjectRectangle, ObjectEllipse, ObjectLink
        /// что приводит к исключениям после клонирования
        /// </summary>
        /// <param name="obj">Объект обновления</param>
        void updateCopyObjectParameters(IObject obj);

        /// <summary>
        /// Удалить объект из модели
        /// </summary>
        /// <param name="obj">Удаляемый объект</param>
        void removeObject(IObject obj);

        /// <summary>
        /// 获取要删除的对象列表，包括Childs。用于danonBaseui.cs和BuildingmachinexceptJetgine.cs的“RemoveObject”
        /// </summary>
        /// <param name="objects"></param>
        /// <returns></returns>
        List<IObject> GetRemovingObjects(List<IObject> objects);

        /// <summary>
        /// Удалить коллекцию объектов
        /// </summary>
        /// <param name="objects">Коллекция объектов</param>
        void removeObjects(List<IObject> objects);

        /// <summary>
        /// Получить объект модели по идентификатору
        /// </summary>
        /// <param name="id">Строковый идентификатор объекта модели</param>
        /// <returns>Объект модели</returns>
        IObject getObjectById(string id);

        /// <summary>
        /// Получить коллекцию объектов по имени класса
        /// </summary>
        /// <param name="classNames">Список имен класса</param>
        /// <returns>Список объектов модели с заданным классом</returns>
        List<IObject> getObjectsByClassNames(List<string> classNames);

        /// <summary>
        /// Получить первый объект заданного класса или null, если такой объект отсутствует
        /// </summary>
        /// <param name="className">Имя класса искомого объекта</param>
        /// <returns>Объект заданного класса или null</returns>
        IObject getFirstObjectByClassName(string className);

        /// <summary>
        /// Получить объекты с заданым классом
        /// </summary>
        /// <typeparam name="T">Тип возвращаемых объектов</typeparam>
        /// <returns>Список объектов</returns>
        List<T> getObjectsCast<T>();

        /// <summary>
        /// 获取带有指定类的对象
        /// </summary>
        /// <typeparam name="T">返回对象类型</typeparam>
        /// <returns>经过排序的对象列表</returns>
        List<T> getObjectsCastSorted<T>() where T : IObject;

        /// <summary>
        /// 获取模型中属于指定类的第一个对象，或者如果模型不包含这样的对象则获取null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T getFirstObject<T>() where T : class, IObject;

        /// <summary>
        /// 搜索要删除对象上的链接进行宽接链接
        /// </summary>
        /// <param name="removingObjects"></param>
        void getObjectsLinkPropertyLinks(List<IObject> removingObjects);

        /// <summary>
        /// 获得模型的所有对象
        /// </summary>
        /// <returns>返回的所有对象的列表</returns>
        List<IObject> getAllObjects();

        /// <summary>
        /// 恢复Childs和LinkProperty的链接
        /// 在所有对象的移位后发送
        /// </summary>
        void restorePointers();

        /// <summary>
        /// 获取带有ID的对象
        /// </summary>
        /// <param name="id">对象标识</param>
        /// <returns>对象模型</returns>
        IObject getObjectByIdCached(string id);

        /// <summary>
        /// 清除ID的缓存
        /// </summary>
        void clearObjectIdCache();

        /// <summary>
        /// 获取由名称确定的对象
        /// </summary>
        /// <param name="name">对象名称</param>
        /// <returns>对象</returns>
        IObject getObjectByName(string name);

        /// <summary>
        /// Получить объект модели по имени
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого значения</typeparam>
        /// <param name="name">Имя объекта</param>
        /// <returns>Объект</returns>
        T getObjectByNameCast<T>(string name);

        /// <summary>
        /// Выполнить все объекты, наследующие интерфейс IAfterLoad
        /// </summary>
        void executeAfterLoad();

        /// <summary>
        /// Получить объект модели по предикату
        /// </summary>
        /// <param name="predicate">Проверяемый предикат</param>
        /// <returns>Объект модели</returns>
        IObject getObjectPredicate(Func<IObject, bool> predicate);

        /// <summary>
        /// 为给定的对象获得第一个空闲的NumericID
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        int getFreeNumericID(IObject obj);

        void SetTimeAutoSaveProject(int minutes);
        void PauseTimeAutoSaveProject();
        void ResumeTimeAutoSaveProject();

        /// <summary>
        /// 防止删除保护。当IDisposable被销毁时，删除保护将被移除
        /// 对于要删除的对象,还在其处受保护的对象会被删除保护移除
        /// </summary>
        /// <param name="objects">需要保护不被删除的对象</param>
        /// <returns>删除保护对象的销毁将移除删除保护</returns>
        IDisposable ObjectsDeleteProtect(List<IObject> objects);

        /// <summary>
        /// Курсор
        /// </summary>
        ICursor Cursor { get; set; }
    }
}
