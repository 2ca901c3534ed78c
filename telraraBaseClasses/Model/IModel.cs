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
        /// <param name="updateParameters">Задать ли объекту уникальное имя по умолчанию</param>
        void addObject(IObject obj, bool updateParameters);

        /// <summary>
        /// Обновить параметры нового объекта: задать ему уникальное имя по умолчанию
        /// </summary>
        /// <param name="obj">Объект обновления</param>
        void updateObjectParameters(IObject obj);

        /// <summary>
        /// Обновить параметры новой копии заданного объекта: задать ей уникальное имя на основе имени исходного объекта
        /// (только свойства - без добавления в модель, это происходит в вызывающем методе)
        /// </summary>
        /// <param name="obj">Объект обновления</param>
        void updateCopyObjectParameters(IObject obj);

        /// <summary>
        /// Удалить объект из модели
        /// </summary>
        /// <param name="obj">Удаляемый объект</param>
        void removeObject(IObject obj);

        /// <summary>
        /// Получить список удаляемых объектов вместе с дочерними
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
        /// Получить объекты заданного класса
        /// </summary>
        /// <typeparam name="T">Тип возвращаемых объектов</typeparam>
        /// <returns>Отсортированный список объектов</returns>
        List<T> getObjectsCastSorted<T>() where T : IObject;

        /// <summary>
        /// Получить первый объект модели заданного класса или null, если в модели нет такого объекта
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T getFirstObject<T>() where T : class, IObject;

        /// <summary>
        /// Добавить к удаляемым объектам владельцев ссылок, удаляемых вместе со связанным объектом (ссылки не разрываются)
        /// </summary>
        /// <param name="removingObjects"></param>
        void getObjectsLinkPropertyLinks(List<IObject> removingObjects);

        /// <summary>
        /// Получить все объекты модели
        /// </summary>
        /// <returns>Список всех объектов</returns>
        List<IObject> getAllObjects();

        /// <summary>
        /// Восстановить ссылки на дочерние объекты и свойства-ссылки (LinkProperty)
        /// Вызывается после загрузки всех объектов
        /// </summary>
        void restorePointers();

        /// <summary>
        /// Получить объект по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор объекта</param>
        /// <returns>Объект модели</returns>
        IObject getObjectByIdCached(string id);

        /// <summary>
        /// Очистить кэш идентификаторов
        /// </summary>
        void clearObjectIdCache();

        /// <summary>
        /// Получить объект по имени
        /// </summary>
        /// <param name="name">Имя объекта</param>
        /// <returns>Объект</returns>
        IObject getObjectByName(string name);

        /// <summary>
        /// Получить объект модели по имени
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого значения</typeparam>
        /// <param name="name">Имя объекта</param>
        /// <returns>Объект</returns>
        T getObjectByNameCast<T>(string name);

        /// <summary>
        /// Вызвать afterLoad у всех объектов модели
        /// </summary>
        void executeAfterLoad();

        /// <summary>
        /// Получить объект модели по предикату
        /// </summary>
        /// <param name="predicate">Проверяемый предикат</param>
        /// <returns>Объект модели</returns>
        IObject getObjectPredicate(Func<IObject, bool> predicate);

        /// <summary>
        /// Получить первый свободный NumericID для заданного объекта
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        int getFreeNumericID(IObject obj);

        /// <summary>
        /// Sets the project autosave interval in minutes.
        /// </summary>
        void SetTimeAutoSaveProject(int minutes);
        /// <summary>
        /// Counterpart of ResumeTimeAutoSaveProject.
        /// </summary>
        void PauseTimeAutoSaveProject();
        void ResumeTimeAutoSaveProject();

        /// <summary>
        /// Защитить объекты от удаления. Защита снимается при уничтожении возвращённого IDisposable
        /// Защита снимается только с объектов, защищённых этим вызовом
        /// </summary>
        /// <param name="objects">Объекты, защищаемые от удаления</param>
        /// <returns>Объект, уничтожение которого снимает защиту от удаления</returns>
        IDisposable ObjectsDeleteProtect(List<IObject> objects);

        /// <summary>
        /// Курсор
        /// </summary>
        ICursor Cursor { get; set; }
    }
}
