/*
 * Base of the object tree. Each object has a GUID id, a parent reference with a stored parent id,
 * a child list and a name-keyed dictionary of properties bound to its own fields. initialize must
 * run before other members, since it creates the child list and property dictionary and registers
 * Name and NumericID. setParent keeps both ends of a link paired by calling removeChild on the old
 * parent and addChild on the new one. After loading, restorePointers rebuilds parent and link
 * references from stored ids; cloning makes a new instance, copies property values into it and
 * clones the children recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using telrara.Common;
using telrara.Executors;
using telrara.Model;
using System.Runtime.CompilerServices;
using telrara.Buses;

namespace telrara.Objects
{
    public abstract class CObject : IObject, ICloneable
    {
        private string _id = string.Empty;
        protected string _name = string.Empty;
        /// <summary>
        /// Keeps the parent's id so restorePointers can find the parent again; setParent(null)
        /// leaves it unchanged.
        /// </summary>
        private string _parentId = string.Empty;
        protected IObject _parent;
        private List<IObject> _childs;
        protected Dictionary<string, IProperty> _properties;
        protected IModel _model;
        private Boolean _isCanBeDeleted = true;
        private Boolean _isCanBeDeletedByUser = true;
        /// <summary>
        /// cloneSelf switches this off while property values are copied and back on afterwards.
        /// </summary>
        private Boolean _isChangeNotificationEnabled = true;
        protected Boolean _isNameIndexEnabled = true;

        /// <summary>
        /// Starts at -1; copyPropertyValues skips NumericID, so a copy keeps its own number.
        /// </summary>
        protected int _numericID = -1;
        protected bool _isUseNumericID = false;


        public CObject()
        {

        }

        public override string ToString()
        {
            return base.ToString() + " Name: " + getName();
        }

        virtual public void initialize()
        {
            // Each initialize makes a fresh GUID, so a new or cloned object does not share its
            // source's id unless setId is called.
            _id = Guid.NewGuid().ToString();
            _childs = new List<IObject>();
            _properties = new Dictionary<string, IProperty>();

            // The Name property is bound by field name to _name; setName writes through this
            // property instead of touching the field.
            var nameProperty = new CStringProperty("Name", this, "_name")
            {
                Category = "00_Identification",
                DisplayName = telrara.Properties.Resources.Name,
            };
            nameProperty.MinWidthEditField = 200;
            // addProperty uses Dictionary.Add, so a second property with an existing name throws.
            // Overrides of initialize must call the base first, because _properties does not exist
            // before that.
            addProperty(nameProperty);

            var numericIDProperty = new CIntProperty("NumericID", this, "_numericID")
            {
                Category = "00_Identification",
                DisplayName = "NumericID",
                IsVisible = false
            };

            addProperty(numericIDProperty);
        }

        public virtual void Destroy()
        {
            DestroyProperties();
        }

        /// <summary>
        /// Only properties are destroyed; children are left untouched.
        /// </summary>
        protected virtual void DestroyProperties()
        {
            foreach (IProperty prop in _properties.Values)
            {
                prop.Destroy();
            }
        }

        public string getName()
        {
            return _name;
        }

        public string Name
        {
            get
            {
                return getName();
            }
            set
            {
                setName(value);
            }
        }

        public virtual string ObviousName => _name;

        public void setName(string name)
        {
            setPropertyValue("Name", name);
        }

        public string getId()
        {
            return _id;
        }

        public void setId(string id)
        {
            _id = id;
        }

        public IObject getParent()
        {
            return this._parent;
        }

        /// <summary>
        /// Collects this object and each ancestor, then reverses, so for root→A→B a call on B
        /// yields [root, A, B].
        /// </summary>
        public IEnumerable<IObject> GetParentObjectsChain()
        {
            var retVal = new List<IObject>();

            for (IObject obj = this; obj != null; obj = obj.getParent())
            {
                retVal.Add(obj);
            }
            retVal.Reverse();

            return retVal;
        }

        public void setParent(IObject parent)
        {
            // Re-setting the same parent returns early, so no re-adding happens and afterSetParent
            // does not fire.
            if (_parent == parent)
            {
                return;
            }

            if (_parent != null)
            {
                // The object is detached first so it is not left listed under the old parent.
                _parent.removeChild(this);
            }
            _parent = parent;

            if (_parent != null)
            {
                // addChild changes only the parent's list; the child's own reference is set here,
                // so attaching through setParent keeps both sides in step.
                _parent.addChild(this);
                _parentId = _parent.getId();
            }

            afterSetParent();
        }

        public void setParentId(string parentId)
        {
            this._parentId = parentId;
        }

        public string getParentId()
        {
            return this._parentId;
        }

        public void addChild(IObject child)
        {
            if (child == null)
            {
                return;
            }

            // Null and duplicate children are ignored, so afterAddChild fires only for a real
            // addition.
            if (_childs.Contains(child))
            {
                return;
            }

            _childs.Add(child);

            afterAddChild(child);
        }

        public void removeChild(IObject child)
        {
            if (child == null)
            {
                return;
            }

            if (!_childs.Contains(child))
            {
                return;
            }

            _childs.Remove(child);

            afterRemoveChild();
        }

        public T getPropertyValue<T>(String propertyName)
        {
            // The "as" cast needs CProperty<T> for exactly this T; asking for int on a double
            // property gives 0, as does a missing name.
            CProperty<T> property = this.getProperty(propertyName) as CProperty<T>;
            if (property == null)
            {
                return default(T);
            }
            else
            {
                return property.getValue();
            }
        }

        public bool setPropertyValue(String propertyName, object value)
        {
            IProperty property = this.getProperty(propertyName);
            if (property == null)
            {
                return false;
            }

            return property.setValue(value);
        }

        /// <summary>
        /// Meant for property setters. CallerMemberName supplies the caller's name, so the setter
        /// of Foo updates property "Foo". Equal values return early, and the field is assigned even
        /// if setPropertyValue returned false.
        /// </summary>
        public void setPropertyValue<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value))
            {
                return;
            }
            setPropertyValue(propertyName, value);
            storage = value;
        }

        public void setPropertyVisible(String propertyName, bool isVisible)
        {
            IProperty property = this.getProperty(propertyName);
            if (property == null)
            {
                return;
            }

            property.IsVisible = isVisible;
        }

        public void setPropertyReadOnly(String propertyName, bool isReadOnly)
        {
            IProperty property = this.getProperty(propertyName);
            if (property == null)
            {
                return;
            }

            property.IsReadOnly = isReadOnly;
        }

        public virtual IObject castToParent(IObject obj)
        {
            return null;
        }

        public virtual IObject getObject<T>()
        {
            // Checks this object first, then walks up the parents, returning the nearest object of
            // type T or null past the root.
            if (this is T)
            {
                return this;
            }

            if (_parent != null)
            {
                return _parent.getObject<T>();
            }

            return null;
        }

        /// <summary>
        /// Ищет объект начиная от данного в сторону родителей. Возвращает первый найденый объект.
        /// </summary>
        /// <param name="match">Способ сравнения</param>
        /// <returns>Найденый объект</returns>
        public IObject getObject(Func<IObject, bool> match)
        {
            if (match(this))
            {
                return this;
            }

            if (_parent != null)
            {
                return _parent.getObject(match);
            }

            return null;
        }

        public virtual T getObjectCast<T>()
        {
            // getObject<T> already returns a T or null, so this only casts, giving default(T) when
            // nothing matches.
            var retVal = getObject<T>();

            if (retVal is T)
            {
                return (T)retVal;
            }

            return default(T);
        }

        public IProperty getProperty(String propertyName)
        {
            // A missing name returns null rather than throwing.
            if (!_properties.ContainsKey(propertyName))
            {
                return null;
            }

            return _properties[propertyName];
        }

        public T getProperty<T>()
        {
            T retVal = default(T);

            // Every match overwrites retVal, so the result is the last matching property in
            // dictionary order, not the first.
            foreach (KeyValuePair<string, IProperty> prop in _properties)
            {
                if (prop.Value is T)
                {
                    retVal = (T)prop.Value;
                }
            }

            return retVal;
        }

        public T[] getProperties<T>()
        {
            List<T> retVal = null;

            foreach (KeyValuePair<string, IProperty> prop in _properties)
            {
                if (prop.Value is T)
                {
                    if (retVal == null)
                    {
                        retVal = new List<T>();
                    }
                    retVal.Add((T)prop.Value);
                }
            }

            // When nothing matches the result is null, not an empty array.
            return retVal?.ToArray();
        }

        protected void addProperty(IProperty property)
        {
            if (property == null)
            {
                return;
            }

            _properties.Add(property.Name, property);
        }

        protected bool removeProperty(string name)
        {
            return _properties.Remove(name);
        }

        public virtual IProperty[] getProperties()
        {
            return _properties.Values.ToArray();
        }

        /// <summary>
        ///     Обновляет доступность свойств
        /// </summary>
        public virtual void UpdatePropertiesCondition(bool bWithChilds = false)
        {
            if (bWithChilds)
            {
                foreach (var child in this.getChildsCast<CObject>())
                {
                    child.UpdatePropertiesCondition(bWithChilds);
                }
            }
        }

        /// <summary>
        /// Depth-first pre-order: each child is added before its descendants; null entries are
        /// skipped.
        /// </summary>
        public void getAllChilds(List<IObject> objects)
        {
            if (objects == null)
            {
                return;
            }
            for (int i = 0; i < _childs.Count; i++)
            {
                IObject child = _childs[i];

                if (child != null)
                {
                    objects.Add(child);
                    child.getAllChilds(objects);
                }
            }
        }

        /// <summary>
        /// A matching child is added and its subtree searched. A non-matching child's subtree is
        /// searched only if continueSearching holds, and recursive calls pass true, so false
        /// affects only the direct children. With root→A→B where only B matches, false misses B and
        /// true finds it.
        /// </summary>
        public void getAllChilds(List<IObject> objects, Func<IObject, bool> predicate, bool continueSearching = true)
        {
            if (objects == null)
            {
                return;
            }
            for (int i = 0; i < _childs.Count; i++)
            {
                IObject child = _childs[i];

                if (child != null)
                {
                    if (predicate(child))
                    {
                        objects.Add(child);
                        child.getAllChilds(objects, predicate, true); //-- Искать в глубину
                    }
                    else
                    {
                        if (continueSearching)//-- Идти в ширину?
                        {
                            child.getAllChilds(objects, predicate, true);
                        }
                    }
                }
            }
        }

        public void getAllChildsCast<T>(List<T> objects)
        {
            if (objects == null)
            {
                return;
            }
            for (int i = 0; i < _childs.Count; i++)
            {
                IObject child = _childs[i];

                if (child != null)
                {
                    if (child is T)
                    {
                        objects.Add((T)child);
                    }
                    child.getAllChildsCast(objects);
                }
            }
        }

        public List<T> GetAllChildsCast<T>()
        {
            var objects = new List<T>();
            getAllChildsCast(objects);
            return objects;
        }

        public void getAllChildsCast<T>(List<T> objects, Func<T, bool> predicate)
        {
            if (objects == null)
            {
                return;
            }
            if (predicate == null)
            {
                return;
            }
            for (int i = 0; i < _childs.Count; i++)
            {
                IObject child = _childs[i];

                if (child != null)
                {
                    if (child is T && predicate((T)child))
                    {
                        objects.Add((T)child);
                    }
                    child.getAllChildsCast(objects, predicate);
                }
            }
        }

        public List<IObject> getAllChildsByClassNames(IEnumerable<string> classNames, Boolean continueSearching)
        {
            var retVal = new List<IObject>();

            // Matches the short type name from GetType().Name, without namespace.
            getAllChilds(retVal, (obj => classNames.Contains(obj.GetType().Name)), continueSearching);

            return retVal;
        }

        /// <summary>
        /// Depth-first: a child's whole subtree is searched before its later siblings, and the
        /// first match ends the search.
        /// </summary>
        public IObject getChild<T>()
        {
            IObject retVal = null;

            for (int i = 0; i < _childs.Count; i++)
            {
                IObject child = _childs[i];

                if (child != null)
                {
                    if (child is T)
                    {
                        retVal = child;
                        break;
                    }
                    else
                    {
                        retVal = child.getChild<T>();
                        if (retVal != null)
                        {
                            break;
                        }
                    }
                }
            }

            return retVal;
        }

        public T getChildCast<T>()
        {
            IObject child = this.getChild<T>();
            if (child is T)
            {
                return (T)child;
            }
            else
            {
                return default(T);
            }
        }

        public T getDirectChildCast<T>()
        {
            // Looks only at direct children, with no recursion.
            return (T)(object)_childs.FirstOrDefault(ch => ch is T);
        }

        /// <summary>
        /// Searches in the same order as getChild&lt;T&gt;, but a child of type T counts only if
        /// the predicate accepts it.
        /// </summary>
        public T getChildCast<T>(Func<T, bool> predicate)
        {
            T retVal = default(T);

            for (int i = 0; i < _childs.Count; i++)
            {
                IObject child = _childs[i];

                if (child != null)
                {
                    if (child is T && predicate((T)child))
                    {
                        retVal = (T)child;
                        break;
                    }
                    else
                    {
                        retVal = child.getChildCast<T>(predicate);
                        if (retVal != null)
                        {
                            break;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Direct children only, in list order.
        /// </summary>
        public List<T> getChildsCast<T>()
        {
            List<T> retVal = new List<T>();

            for (int i = 0; i < _childs.Count; i++)
            {
                IObject child = _childs[i];
                if (child is T)
                {
                    retVal.Add((T)child);
                }
            }

            return retVal;
        }

        public List<T> getChildsCastSorted<T>()
        {
            // Sorts a new list, so the order of _childs is unchanged.
            var retVal = this.getChildsCast<T>();

            retVal.Sort(new CCommonFunctions.DefaultOrderedObjectsComparer<T>());

            return retVal;
        }

        public Boolean isCanBeDeleted()
        {
            return _isCanBeDeleted;
        }

        public void setCanBeDeleted(Boolean isCanBeDeleted)
        {
            _isCanBeDeleted = isCanBeDeleted;
        }

        public bool isCanBeDeletedByUser()
        {
            return this._isCanBeDeletedByUser;
        }

        protected void setCanBeDeletedByUser(bool isCanBeDeleted)
        {
            this._isCanBeDeletedByUser = isCanBeDeleted;
        }

        public virtual void restorePointers(Func<string, IObject> getObjectByIdFunc)
        {
            if (getObjectByIdFunc == null)
            {
                return;
            }

            // The lookup result is passed to setParent even when null, which detaches an object
            // whose parent id cannot be resolved.
            var parent = getObjectByIdFunc(_parentId);
            setParent(parent);

            foreach (var prop in _properties)
            {
                var linkProp = prop.Value as CLinkProperty;
                if (linkProp == null)
                {
                    continue;
                }

                // Links that already hold an object are kept; only empty links with a stored
                // LastParsedValueObjectID are resolved.
                if (linkProp.getValue() != null)
                {
                    continue;
                }

                var linkedObjId = linkProp.LastParsedValueObjectID;
                if (string.IsNullOrWhiteSpace(linkedObjId))
                {
                    continue;
                }
                var linkedObj = getObjectByIdFunc(linkedObjId);
                if (linkedObj != null)
                {
                    linkProp.setValue(linkedObj);
                }
            }
            /*-- Парсим CLinkToPropertyProperty в конце восстановления, т.к. ссылка могла  
                быть слинкована на другой объект и нужно, чтобы все объекты были загружены -*/
            foreach (var prop in _properties)
            {
                var linkToProp = prop.Value as CLinkToPropertyProperty;
                if (linkToProp != null)
                {
                    linkToProp.parse(linkToProp.LastParsedStr);
                }
            }

        }

        public virtual void afterLoad()
        {
        }

        public virtual void beforeRemove(List<IObject> removingObjects)
        {
        }

        #region КЛОНИРОВАНИЕ

        /// <summary>
        /// cloneSelf makes this object's copy; each non-null child then clones itself recursively
        /// and is attached through setParent.
        /// </summary>
        public virtual object Clone()
        {
            var retVal = cloneSelf() as IObject;
            for (int i = 0; i < _childs.Count; i++)
            {
                var child = _childs[i];
                if (child != null)
                {
                    var childClone = child.Clone() as IObject;
                    childClone.setParent(retVal);
                }
            }

            return retVal;
        }
        public virtual IObject CloneWithoutAddingToModel()
        {
            // Needs a public parameterless constructor. ClonePrototypeObject is set before
            // initialize runs, and unlike cloneSelf, change notifications stay on while values are
            // copied.
            var retVal = (IObject)Activator.CreateInstance(this.GetType());

            retVal.ClonePrototypeObject = this;
            retVal.initialize();
            copyPropertyValues(retVal);

            foreach (var child in getChildsCast<IObject>())
            {
                var childClone = child.CloneWithoutAddingToModel();
                childClone.setParent(retVal);
            }

            return retVal;
        }

        public virtual object cloneSelf()
        {
            // The instance is requested through a CREATE_OBJECT query on the message bus, carrying
            // the class name; the result is read from the "Object" parameter and is null if none
            // was supplied.
            CQuery query = new CQuery((int)Info.QueryCode.CREATE_OBJECT);
            query.setParameter("ClassName", this.GetType().Name);
            MessageBus.sendQuery(query);
            IObject retVal = query.getParameter<IObject>("Object");

            if (retVal != null)
            {
                retVal.ClonePrototypeObject = this;
                retVal.IsChangeNotificationEnabled = false;
                copyPropertyValues(retVal);
                retVal.IsChangeNotificationEnabled = true;
            }

            return retVal;
        }

        /// <summary>
        /// Рекурсивно заменяет ссылки у объекта и всех вложенных атрибутов
        /// </summary>
        public virtual void replaceClonePrototypeLinks()
        {
            // The base version only forwards the call to each non-null child.
            for (int i = 0; i < _childs.Count; i++)
            {
                IObject child = _childs[i];

                if (child != null)
                {
                    child.replaceClonePrototypeLinks();
                }
            }
        }

        public virtual Boolean isDefaultSelectedObject()
        {
            return false;
        }

        #endregion

        public virtual void afterSetParent()
        {
        }

        protected virtual void afterAddChild(IObject child)
        {
        }

        public virtual void afterRemoveChild()
        {
        }

        public int getChildCount()
        {
            return this._childs.Count;
        }

        public void sortChild(Comparison<IObject> comparition)
        {
            if (comparition == null)
            {
                return;
            }
            // Sorts the child list in place; a null comparison is ignored.
            this._childs.Sort(comparition);
        }

        public virtual Boolean isPropertySerializable(IProperty property)
        {
            return true;
        }

        public virtual Boolean isVisible()
        {
            return true;
        }

        public Boolean IsChangeNotificationEnabled
        {
            get
            {
                return _isChangeNotificationEnabled;
            }
            set
            {
                _isChangeNotificationEnabled = value;
            }
        }

        public virtual IModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
            }
        }

        public Boolean IsNameIndexEnabled
        {
            get
            {
                return _isNameIndexEnabled;
            }
            set
            {
                _isNameIndexEnabled = value;
            }
        }

        public IObject ClonePrototypeObject
        {
            get;
            set;
        }

        public int NumericID
        {
            get
            {
                return _numericID;
            }
            set
            {
                // The field is assigned directly and again through the NumericID property, so both
                // stay in step.
                _numericID = value;
                setPropertyValue("NumericID", value);
            }
        }

        /// <summary>
        /// Если установлено, то объект нумеруется: модель выдаёт ему NumericID, уникальный среди объектов его класса
        /// </summary>
        public bool IsUseNumericID
        {
            get
            {
                return _isUseNumericID;
            }
            set
            {
                _isUseNumericID = value;
            }
        }

        public abstract String getDefaultName();

        public virtual Boolean IsTreeNodeExpandByDefault
        {
            get;
            protected set;
        }

        public virtual void copyPropertyValues(IObject copyObject)
        {
            copyPropertyValues(copyObject, null);
        }

        public virtual void copyPropertyValues(IObject copyObject, string[] ignoreNames)
        {
            // Copies every property by name except NumericID and any ignoreNames. Limited
            // properties get setValueWithoutCheck, so range checks are bypassed. The target must
            // have a property of each copied name.
            var properties = this.getProperties();
            foreach (var prp in properties)
            {
                if (prp.Name.Equals("NumericID"))
                {
                    continue;
                }

                if (ignoreNames != null && ignoreNames.Contains(prp.Name))
                {
                    continue;
                }

                var val = prp.getValueAsObject();

                var property = copyObject.getProperty(prp.Name);
                var limitedProperty = property as ILimitedProperty;
                if (limitedProperty != null)
                {
                    limitedProperty.setValueWithoutCheck(val);
                }
                else
                {
                    property.setValue(val);
                }
            }
        }
    }
}
