/*
 * Holds the project's objects in a list guarded by a lock on that list, with lookups by id, name,
 * type and predicate. Adding assigns a unique name and a per-type numeric id. Removal widens the
 * request to dependent children and link owners, runs removal callbacks, detaches parents and
 * destroys the objects. After loading, restorePointers resolves references through a temporary id
 * cache and executeAfterLoad runs each object's hook. Adding, removing and clearing publish
 * IsModelChanged on ParameterBus, and a one-shot timer triggers periodic auto-save on the main
 * thread.
 */
using System;
using System.Collections.Generic;
using telrara.Buses;
using telrara.Common;
using telrara.Executors;
using telrara.Helpers;
using telrara.Objects;

namespace telrara.Model
{
    public class CModel : IModel
    {
        protected List<IObject> _objects = new List<IObject>();
        /// <summary>
        /// Id-to-object map filled for restorePointers and consulted by getObjectByIdCached; it is
        /// cleared afterwards and on clear.
        /// </summary>
        private Dictionary<string, IObject> _objectIdCache = new Dictionary<string, IObject>();
        /// <summary>
        /// Static, so registered names are shared by all models; blank names are skipped and
        /// duplicates are kept.
        /// </summary>
        private static List<string> _defaultObjectClassNames = new List<string>();
        private ICursor _cursor = new CCursor();

        private System.Timers.Timer _timerAutoSaveProject = null;

        /// <summary>
        /// True only while the auto-save timer stands stopped by PauseTimeAutoSaveProject, so
        /// Resume restarts only a timer it paused.
        /// </summary>
        private bool _is_paused = false;
        private Dictionary<string, int> _maxNumericIDTable = new Dictionary<string, int>();

        protected virtual void BeforeClear()
        {
        }

        /// <summary>
        /// Objects are destroyed from a copy of the list, so the loop is not disturbed if _objects
        /// changes during Destroy. The clear message is sent after the lock is released.
        /// </summary>
        public virtual void clear()
        {
            lock (_objects)
            {
                BeforeClear();

                //
                // Зачем очищать курсор
                //
                // ^без этого при показе контекстного меню объекта, связанного с блоком раскладки,
                // возникало исключение. Такое же исключение возникало и в других блоках.
                //
                _cursor.Object = null;

                List<IObject> objs = new List<IObject>(_objects);
                objs.ForEach(o => { o.Destroy(); });
                _objects.Clear();
            }

            clearObjectIdCache();
            setModelChanged(true);
            _maxNumericIDTable.Clear();
            
           System.GC.Collect();

            MessageBus.sendMessage((int)Info.MessageCode.ON_AFTER_MODEL_CLEAR, null);
        }

        /// <summary>
        /// When updateParameters is true, the name is chosen before the object joins the list, so
        /// its own current name cannot count as a clash. getFreeNumericID re-enters the lock on
        /// _objects, which a Monitor allows on the same thread.
        /// </summary>
        public void addObject(IObject obj, bool updateParameters)
        {
            if (obj == null)
                return;

            lock (_objects)
            {
                if (updateParameters)
                    updateObjectParameters(obj);

                _objects.Add(obj);
                obj.Model = this;

                // Only objects that use numeric ids and still have a negative one get a new id;
                // for example, if objects of the same type hold 3 and 7, this object gets 8.
                if (obj.IsUseNumericID && obj.NumericID < 0)
                {
                    int id = getFreeNumericID(obj);
                    obj.NumericID = id;
                }
            }
            setModelChanged(true);
        }

        public void removeObject(IObject obj)
        {
            if (obj == null)
                return;

            List<IObject> objects = new List<IObject>();
            objects.Add(obj);
            removeObjects(objects);
        }

        /// <summary>
        /// Возвращает список объектов, которые удаляет (может удалить) пользователь, вместе с зависимыми объектами, удаляемыми с ними
        /// 
        /// Внимание: в местах вызова результат может не совпадать с результатом removeObjects,
        ///       например, из-за сброса idCache
        /// </summary>
        /// <param name="objects"></param>
        /// <returns></returns>
        public List<IObject> GetRemovingObjects(List<IObject> objects)
        {
            // Requested objects that are null, not in the model or not deletable are skipped; each
            // of the rest is added once, together with all its descendants.
            List<IObject> removingObjects = new List<IObject>();
            for (int i = 0; i < objects.Count; ++i)
            {
                IObject obj = objects[i];
                if (obj == null)
                    continue;

                if (!_objects.Contains(obj))
                    continue;

                if (!obj.isCanBeDeleted())
                    continue;

                if (!removingObjects.Contains(obj))
                    removingObjects.Add(obj);

                List<IObject> childs = new List<IObject>();
                obj.getAllChilds(childs);

                // Iterates a copy because childs is changed inside the loop.
                foreach (IObject child in new List<IObject>(childs))
                {
                    if (!child.isCanBeDeleted())
                    {
                        // Если недоступен и родитель родителя, считается недоступным дочерним объектом
                        var parent = obj.getParent();
                        // For a child that cannot be deleted, ancestors are walked up from obj's
                        // parent while the child still accepts them through castToParent. If an
                        // ancestor the child rejects is found, the child is dropped from the list;
                        // reaching the top keeps it.
                        while (parent != null && child.castToParent(parent) != null)
                        {
                            parent = parent.getParent();
                        }

                        if (parent != null)
                        {
                            childs.Remove(child);
                        }
                    }
                }

                childs.ForEach(o =>
                {
                    if (!removingObjects.Contains(o))
                        removingObjects.Add(o);
                });
            }
            return removingObjects;
        }

        /// <summary>
        /// The order matters. The set is widened by link owners before anything changes, and ids
        /// leave the cache. Every object then gets beforeRemove with the full list while parent
        /// links still exist. Only after that are parents detached and objects destroyed and
        /// removed.
        /// </summary>
        public void removeObjects(List<IObject> objects)
        {
            if (objects == null)
                return;

            lock (_objects)
            {
                List<IObject> removingObjects = GetRemovingObjects(objects);
                breakLinkPropertyLinks(removingObjects);

                for (int i = 0; i < removingObjects.Count; ++i)
                {
                    IObject obj = removingObjects[i];

                    removeObjectFromIdCache(obj.getId());
                }

                for (int i = 0; i < removingObjects.Count; ++i)
                {
                    IObject obj = removingObjects[i];
                    if (obj != null)
                    {
                        obj.beforeRemove(removingObjects);
                    }
                }

                breakHierarchicalLinks(removingObjects);

                for (int i = 0; i < removingObjects.Count; ++i)
                {
                    IObject obj = removingObjects[i];
                    // The list can hold the same object twice after link owners are added, but the
                    // Contains check destroys each object once.
                    if (_objects.Contains(obj))
                    {
                        obj.Destroy();
                        _objects.Remove(obj);
                    }
                }
            }

            setModelChanged(true);
        }

        /// <summary>
        /// Scans every property of every object for CLinkProperty values that point into the
        /// removal list. An owner whose link demands removal is appended with its descendants.
        /// Otherwise, if the link is marked IsRemoveLinkedObject, the link is cleared with change
        /// notification off. With onlyCollectOwners, only owners are appended and no link is
        /// cleared.
        /// </summary>
        private void breakLinkPropertyLinks(List<IObject> removingObjects, bool onlyCollectOwners = false)
        {
            if (removingObjects.Count == 0)
                return;

            for (int i = 0; i < _objects.Count; ++i)
            {
                IObject src = _objects[i];
                if (src == null)
                    continue;

                foreach (IProperty iprop in src.getProperties())
                {
                    if (!(iprop is CLinkProperty))
                        continue;

                    CLinkProperty prop = iprop as CLinkProperty;
                    var lobj = prop.getValue();
                    if (removingObjects.Contains(lobj))
                    {
                        if (prop.isRemoveOwnerWithLinkedObject)
                        {
                            removingObjects.Add(src);
                            if (!onlyCollectOwners)
                                src.getAllChilds(removingObjects);
                        }
                        else if(!onlyCollectOwners && prop.IsRemoveLinkedObject)
                        {
                            src.IsChangeNotificationEnabled = false;
							prop.LinkedObject = null;
                            src.IsChangeNotificationEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets a caller see which link owners a removal would pull in, without descendants and
        /// without changing any link.
        /// </summary>
        public void getObjectsLinkPropertyLinks(List<IObject> removingObjects)
        {
            breakLinkPropertyLinks(removingObjects,true);
        }

        /// <summary>
        /// Parents are cleared after beforeRemove has run and before Destroy.
        /// </summary>
        private void breakHierarchicalLinks(List<IObject> objects)
        {
            //
            // Вызывается прямо из removeObjects,
            // поэтому для наглядности parent проверяется на null
            //
            if (objects == null)
                return;

            for (int i = 0; i < objects.Count; ++i)
            {
                IObject obj = objects[i];
                if (obj != null)
                    obj.setParent(null);
            }
        }

        //Медленный: внутри restorePointers следует использовать getObjectByIdCached.
        public IObject getObjectById(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                return null;

            IObject obj = null;

            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; ++i)
                {
                    IObject o = _objects[i];
                    if (o != null && o.getId() == id)
                    {
                        obj = o;
                        break;
                    }
                }
            }

            return obj;
        }

        /// <summary>
        /// When the object allows index suffixes, the name comes from getUniqueName; otherwise the
        /// default name is taken as is, even if another object already has it. Change notification
        /// is off during the rename.
        /// </summary>
        public void updateObjectParameters(IObject obj)
        {
            if (obj == null)
                return;

            obj.IsChangeNotificationEnabled = false;
            string name;
            if(obj.IsNameIndexEnabled)
            {
                name = getUniqueName(obj, string.Empty, "_{0:00}", false);
            }
            else
            {
                name = obj.getDefaultName();
            }
            obj.setName(name);
            obj.IsChangeNotificationEnabled = true;

        }

        /// <summary>
        /// A copy named "Pump" becomes "Pump_" plus the Replica resource text plus "_01", or "_02"
        /// and so on if that is taken; an unnamed copy gets a fresh name as if it were new.
        /// </summary>
        public void updateCopyObjectParameters(IObject obj)
        {
            if (obj == null)
                return;

            string name = obj.getName();
            if (string.IsNullOrEmpty(name))
            {
                updateObjectParameters(obj);
                return;
            }

            obj.IsChangeNotificationEnabled = false;
            name = name + "_" + Properties.Resources.Replica;
            name = getUniqueName(obj, name, "_{0:00}", true);
            obj.setName(name);
            obj.IsChangeNotificationEnabled = true;
        }

        public static void addDefaultObjectClassName(string className)
        {
            if (string.IsNullOrWhiteSpace(className))
                return;

            _defaultObjectClassNames.Add(className);
        }

        public static string[] getDefaultObjectClassNames()
        {
            return _defaultObjectClassNames.ToArray();
        }

        /// <summary>
        /// Compares the runtime type's short name exactly, so a derived class does not match its
        /// base class name, and same-named types from different namespaces both match.
        /// </summary>
        public IObject getFirstObjectByClassName(string className)
        {
            lock (_objects)
            {
                foreach (IObject obj in _objects)
                {
                    if (obj.GetType().Name.Equals(className))
                        return obj;
                }
            }

            return null;
        }

        public List<IObject> getObjectsByClassNames(List<string> classNames)
        {
            List<IObject> objects = new List<IObject>();

            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; ++i)
                {
                    IObject obj = _objects[i];
                    if (obj != null && classNames.Contains(obj.GetType().Name))
                        objects.Add(obj);
                }
            }

            return objects;
        }

        /// <summary>
        /// Unlike the class-name lookups, the is T test also matches derived types and implemented
        /// interfaces.
        /// </summary>
        public List<T> getObjectsCast<T>()
        {
            List<T> objects = new List<T>();

            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; ++i)
                {
                    IObject obj = _objects[i];
                    if (obj is T)
                        objects.Add((T)obj);
                }
            }

            return objects;
        }

        // Сейчас используется для сохранения порядка нескольких блоков, включая выбранный,
        //поэтому реализация рассчитана на блоки, но может применяться и в общем случае.
        public virtual List<T> getObjectsCastSorted<T>() where T: IObject
        {
            // Sorts a new list, so the model's own order is unchanged.
            List<T> ret = getObjectsCast<T>();

            ret.Sort(new CCommonFunctions.DefaultOrderedObjectsComparer<T>());

            return ret;
        }

        public virtual T getFirstObject<T>() where T: class, IObject
        {
            T ret = null;
            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; ++i)
                {
                    IObject obj = _objects[i];
                    if (obj is T)
                    {
                        ret = obj as T;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns a copy taken under the lock, so the caller can iterate while the model changes.
        /// </summary>
        public List<IObject> getAllObjects()
        {
            List<IObject> objects = new List<IObject>();

            lock (_objects)
            {
                objects.AddRange(_objects);
            }

            return objects;
        }

        /// <summary>
        /// The cache is built once before resolving, so each object's id lookups are dictionary
        /// hits rather than scans; it is cleared afterwards so no entries outlive the call.
        /// </summary>
        public void restorePointers()
        {
            lock (_objects)
            {
                updateObjectIdCache();
                _objects.ForEach(o => { o.IsChangeNotificationEnabled = false; });    //для ускорения

                for (int i = 0; i < _objects.Count; ++i)
                {
                    IObject obj = _objects[i];
                    if (obj == null)
                        return;

                    obj.restorePointers(this.getObjectByIdCached);
                }

                _objects.ForEach(o => { o.IsChangeNotificationEnabled = true; });    //для ускорения
                clearObjectIdCache();
            }
        }

        /// <summary>
        /// Hits come from the cache. A miss falls back to the linear scan and caches only an object
        /// it finds, so unknown ids are scanned again each time.
        /// </summary>
        public IObject getObjectByIdCached(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                return null;

            IObject obj = null;

            lock (_objectIdCache)
            {
                if (_objectIdCache.ContainsKey(id))
                    return _objectIdCache[id];

                obj = getObjectById(id);
                if (obj != null)
                    _objectIdCache.Add(id, obj);
            }

            return obj;
        }

        public void clearObjectIdCache()
        {
            _objectIdCache.Clear();
        }

        /// <summary>
        /// If two objects share an id, the first one in list order is kept.
        /// </summary>
        public void updateObjectIdCache()
        {
            _objectIdCache.Clear();

            for (int i = 0; i < _objects.Count; ++i)
            {
                IObject obj = _objects[i];
                string id = obj.getId();
                if (!_objectIdCache.ContainsKey(id))
                    _objectIdCache.Add(id, obj);
            }
        }

        private void removeObjectFromIdCache(string id)
        {
            lock (_objectIdCache)
            {
                if (_objectIdCache.ContainsKey(id))
                    _objectIdCache.Remove(id);
            }
        }

        /// <summary>
        /// Appends a formatted index until no object has the resulting name. With an empty name,
        /// default name "Block" and format "_{0:00}", this gives "Block_01", then "Block_02" if
        /// that exists. A given name is tried bare first unless isFirstObjectIndexed is set. With
        /// neither a name nor a default name, the result is empty.
        /// </summary>
        private string getUniqueName(IObject obj, string name, string nameIndexFormat, bool isFirstObjectIndexed = false)
        {
            int index = 1;
            string result;
            string defaultName = obj.getDefaultName();
            if (string.IsNullOrWhiteSpace(name))
            {
                if (string.IsNullOrWhiteSpace(defaultName))
                    return string.Empty;

                name = defaultName;
                result = name + string.Format(nameIndexFormat, index);
            }
            else if (isFirstObjectIndexed)
                result = name + string.Format(nameIndexFormat, index);
            else
                result = name;

            IObject nameObj = null;
            do
            {
                nameObj = getObjectByName(result);
                if (nameObj != null)
                {
                    ++index;
                    result = name + string.Format(nameIndexFormat, index);
                }
            }
            while (nameObj != null);
            return result;
        }

        /// <summary>
        /// Exact, case-sensitive comparison; the first match wins.
        /// </summary>
        public IObject getObjectByName(string name)
        {
            IObject obj = null;

            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; ++i)
                {
                    IObject o = _objects[i];
                    if (o.getName() == name)
                    {
                        obj = o;
                        break;
                    }
                }
            }

            return obj;
        }

        /// <summary>
        /// Returns default(T) when nothing matches, which is null for reference types.
        /// </summary>
        public T getObjectByNameCast<T>(string name) 
        {
            T obj = default(T);

            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; ++i)
                {
                    IObject o = _objects[i];
                    if (o is T && o.getName() == name)
                    {
                        obj = (T)o;
                        break;
                    }
                }
            }

            return obj;
        }

        public virtual void executeAfterLoad()
        {
            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; ++i)
                {
                    IObject obj = _objects[i];
                    if (obj != null)
                        obj.afterLoad();
                }
            }

        }

        public ICursor Cursor
        {
            get { return _cursor; }
            set { _cursor = value; }
        }

        /// <summary>
        /// clear, addObject and removeObjects each pass true; the flag is published on ParameterBus
        /// for other components to read.
        /// </summary>
        private void setModelChanged(bool isChanged)
        {
            ParameterBus.setParameter("IsModelChanged", isChanged);
        }

        /// <summary>
        /// The predicate runs while the list is locked; the first object it accepts is returned, or
        /// null.
        /// </summary>
        public IObject getObjectPredicate(Func<IObject, bool> predicate)
        {
            IObject value = null;

            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; ++i)
                {
                    if (predicate.Invoke(_objects[i]))
                    {
                        value = _objects[i];
                        break;
                    }
                }
            }
            return value;
        }
        /// <summary>
        /// Takes the largest NumericID among objects of exactly the same runtime type and adds one,
        /// so with none present the result is 1. Negative ids are ignored because the maximum
        /// starts at 0, and a null object gives 0.
        /// </summary>
        public int getFreeNumericID(IObject obj)
        {
            if (obj == null)
                return 0;

            Type t = obj.GetType();

            int maxNumericID = 0;
            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; ++i)
                {
                    IObject o = _objects[i];

                    if (o.GetType() != t)
                        continue;

                    int n = o.NumericID;
                    if(n > maxNumericID)
                        maxNumericID = n;
                }
            }

            maxNumericID += 1;
            return maxNumericID;
        }

        /// <summary>
        /// The timer is one-shot and AutoSaveProject restarts it after each save, so a new save is
        /// not timed until the previous one ends. A running timer with the same interval is left
        /// alone; otherwise it is stopped. For a positive time it restarts with at least a
        /// 60-second interval, so 5 minutes gives 300000 ms. Zero or negative minutes leave it
        /// stopped.
        /// </summary>
        public void SetTimeAutoSaveProject(int minutes)
        {
            double time_milliseconds = 60 * 1000d * minutes;

            if (_timerAutoSaveProject?.Enabled == true)
            {
                // Если интервал тот же, таймер не перезапускается (обновляются только настройки)
                if (_timerAutoSaveProject.Enabled && Math.Abs(_timerAutoSaveProject.Interval - time_milliseconds) < 0.1)
                {
                    return;
                }

                // Остановить таймер
                _timerAutoSaveProject.Stop();
            }

            // 0 - без автосохранения
            if (time_milliseconds > 0)
            {
                // Инициализация
                if (_timerAutoSaveProject == null)
                {
                    _timerAutoSaveProject = new System.Timers.Timer();
                    // Интервал события Elapsed (меньше 60 секунд недопустимо и исправляется), в миллисекундах (1 с = 1000 мс)
                    _timerAutoSaveProject.Elapsed += AutoSaveProject;
                    _timerAutoSaveProject.AutoReset = false;
                }

                _timerAutoSaveProject.Interval = Math.Max(60 * 1000, time_milliseconds);

                // Запуск таймера
                _timerAutoSaveProject.Start();
            }
            else
                _is_paused = false;
        }

        public void PauseTimeAutoSaveProject()
        {
            // Если таймер запущен
            if (_timerAutoSaveProject?.Enabled == true)
            {
                // Остановить таймер
                _timerAutoSaveProject.Stop();
                _is_paused = true;
            }
        }

        /// <summary>
        /// _is_paused is set only after a timer existed and was running, so the timer is non-null
        /// here.
        /// </summary>
        public void ResumeTimeAutoSaveProject()
        {
            // Если таймер был остановлен
            if (_is_paused)
            {
                _timerAutoSaveProject.Start();
                _is_paused = false;
            }
        }

        /// <summary>
        /// Elapsed fires on a thread-pool thread, so the work is passed to the main thread and
        /// waited for. Nothing is saved until a project file name is set, but the timer is
        /// restarted either way.
        /// </summary>
        private void AutoSaveProject(object sender, System.Timers.ElapsedEventArgs e)
        {
            ThreadHelper.RunInMainThreadWait(() =>
            {
                // Если файл проекта уже задан
                if (!string.IsNullOrWhiteSpace(ParameterBus.getParameter<string>("ProjectFileName", string.Empty)))
                {
                    CQuery query = new CQuery((int)Info.QueryCode.SAVE_PROJECT);
                    query.setParameter("IsAutoSaveProject", true);
                    MessageBus.sendQuery(query);
                }


                // Запустить после окончания сохранения
                _timerAutoSaveProject.Start();
            });
        }

        /// <summary>
        /// While the returned helper lives, the listed objects report that they cannot be deleted;
        /// disposing it restores their deletability.
        /// </summary>
        public IDisposable ObjectsDeleteProtect(List<IObject> objects)
        {
            return new CObjectDeleteProtectHelper(objects);
        }
    }

    public class CObjectDeleteProtectHelper : IDisposable
    {
        private List<IObject> _revert_values = new List<IObject>();

        /// <summary>
        /// Only objects that were deletable are recorded and protected, so Dispose re-enables
        /// exactly those and leaves objects that were already protected unchanged.
        /// </summary>
        public CObjectDeleteProtectHelper(List<IObject> objects)
        {
            foreach(var item in objects)
            {
                if (item.isCanBeDeleted())
                {
                    _revert_values.Add(item);

                    item.setCanBeDeleted(false);
                }
            }
        }

        public void Dispose()
        {
            foreach (var item in _revert_values)
            {
                item.setCanBeDeleted(true);
            }
        }
    }
}
