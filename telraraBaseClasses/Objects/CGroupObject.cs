/*
 * Presents several objects as one editable object by building a set of shared properties from its
 * members. UpdateProperties collects the properties that every member has and clones the first of
 * each. It blanks a clone when the members disagree and hooks change handlers to the clones. An
 * edit on a clone runs OnChangeProperty, which copies the value into each member and records which
 * members took it. OnChangePropertyByUser then notifies those members and rebuilds the shared set,
 * and adding or removing members also rebuilds it and posts a selection-clearing message on the
 * bus.
 */
using telrara.Buses;
using telrara.Executors;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace telrara.Objects
{
    public class CGroupObject : CObject
    {
        /// <summary>
        /// Members of the group; created in initialize, so initialize must run before any member is
        /// added.
        /// </summary>
        protected List<IObject> _objects;

        /// <summary>
        /// Members that took the last value copied by OnChangeProperty; OnChangePropertyByUser
        /// reads this list and then empties it.
        /// </summary>
        protected List<IObject> _changed_objects = new List<IObject>();

        public CGroupObject()
        {
            initialize();
        }

        public CGroupObject( IEnumerable<IObject> objects )
        {
            _name = "Group";
            initialize();
            // Members are added here without the null and duplicate checks of addObject, then the
            // shared properties are built once.
            _objects.AddRange(objects);
            UpdateProperties();
        }

        public override void initialize()
        {
            base.initialize();
            // Recreated on every call, so calling initialize again drops the current members.
            _objects = new List<IObject>();
        }

        /// <summary>
        /// Приводит к родительскому классу
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override IObject castToParent(IObject obj)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Возвращает имя по умолчанию
        /// </summary>
        /// <returns>Имя по умолчанию</returns>
        public override string getDefaultName()
        {
            return "GroupObject";
        }
        /// <summary>
        /// Добавляет объект в группу.
        /// </summary>
        /// <param name="obj">Объект</param>
        public void addObject(IObject obj, bool is_update = true)
        {
            // Null and already present objects are ignored; passing is_update as false lets a
            // caller add many members and call Update once at the end.
            if (obj == null)
                return;

            if (_objects.Contains(obj))
                return;

            _objects.Add(obj);

            if ( is_update )
                Update();
        }

        /// <summary>
        /// Обновляет объект
        /// </summary>
        public void Update()
        {
            UpdateProperties();
            MessageBus.sendMessage((int)Info.MessageCode.TABLE_CLEAR_SELECTION, this);
        }

        /// <summary>
        /// Удаляет объект из группы
        /// </summary>
        /// <param name="obj">Объект для удаления</param>
        public void removeObject(IObject obj)
        {
            if (obj == null)
                return;

            if (!_objects.Contains(obj))
                return;

            _objects.Remove(obj);

            UpdateProperties();
            // Unlike Update, the selection-clearing message carries the removed member rather than
            // the group.
            MessageBus.sendMessage((int)Info.MessageCode.TABLE_CLEAR_SELECTION, obj);

        }

        public void clear()
        {
            // Only empties the member list; the shared properties stay as they were until
            // UpdateProperties runs again.
            _objects.Clear();
        }

        /// <summary>
        /// Получить объекты
        /// </summary>
        /// <returns>Объекты</returns>
        public IObject[] getObjects()
        {
            return _objects.ToArray();
        }


        public override T getObjectCast<T>()
        {
            // With no members the group answers as a plain object; otherwise the cast is delegated
            // to the first member only.
            if (_objects.Count == 0)
                return base.getObjectCast<T>();

            IObject first_element = _objects.First();
            if (first_element != null)
                return first_element.getObjectCast<T>();
            else
                return default(T);
        }

        private void OnChangeProperty(object x)
        {
            _changed_objects.Clear();
            IProperty prop_from_self = x as IProperty;

            // Name belongs to the group alone and is never copied to members.
            if (prop_from_self.Name == "Name")
                return;

            // оповещение объектов
            foreach (var o in _objects)
            {
                // For file-list combo properties, a value outside the static values is checked as
                // a path under the property's folder; if the filter rejects it, that member keeps
                // its value and is not recorded.
                CComboBoxFileListProperty cbx = o.getProperty(prop_from_self.Name) as CComboBoxFileListProperty;
                if (cbx != null)
                {
                    if( !cbx.StaticValues.Contains(prop_from_self.getValueAsObject()))
                    {
                        if ( cbx.SpecificFilter != null && !cbx.SpecificFilter.Invoke(Path.Combine(cbx.Path, prop_from_self.getValueAsObject().ToString())))
                            continue;
                    }
                }


                bool bNotify = o.IsChangeNotificationEnabled; 

                // Notifications are turned off while the value is set and then restored to the
                // member's earlier setting, so the member's own handlers do not fire for the copy.
                o.IsChangeNotificationEnabled = false;
                o.setPropertyValue(prop_from_self.Name, prop_from_self.getValueAsObject());
                o.IsChangeNotificationEnabled = bNotify;

                _changed_objects.Add( o );
            }
        }

        private void OnChangePropertyByUser( object x )
        {
            IProperty prop_from_self = x as IProperty;

            if (prop_from_self.Name == "Name")
                return;

            // Only members that took the value in the last OnChangeProperty call receive the
            // user-change notification.
            foreach (var o in _changed_objects)
            {
                o.getProperty(prop_from_self.Name).onValueChangedByUser();
            }
            _changed_objects.Clear();

            // В случае изменения одного из параметров объекта, может измениться группа  групповых свойств
            // (например - появится выбор уровня, а не карт данных - из-за этого появится возможность выбора
            // уровня в групповом свойстве
            UpdateProperties();

        }

        protected virtual void UpdateProperties()
        {
            // обязательно - иначе плодятся watcher-ы по кругу
            IProperty nameProp = getProperty("Name");

            // Name is kept aside before the old properties are destroyed and is put back hidden,
            // so the group keeps its name across rebuilds.
            DestroyProperties();
            _properties.Clear();

            addProperty(nameProp);

            nameProp.IsVisible = false;

            Dictionary<string, List<IProperty>> props = new Dictionary<string, List<IProperty>>();

            // собираем в кучу одинаковые свойства
            foreach (var o in _objects)
            {
                // A nested group stops the rebuild here, leaving only the hidden Name property and
                // sending no update message.
                if (o is CGroupObject)
                    return;

                foreach (var p in o.getProperties())
                {


                    if (!props.ContainsKey(p.Name))
                        props.Add(p.Name, new List<IProperty>());

                    props[p.Name].Add(p);
                    
                }
            }

            List<IProperty> arrGroupedProperty = new List<IProperty>();

            // Notifications are off while the clones are built and set, so their values do not
            // trigger changes on the group.
            IsChangeNotificationEnabled = false;
            
            foreach (var p in props)
            {
                // A property is shared only if its name is found as many times as there are
                // members; with three members and Width found in two, Width is left out.
                if (p.Value.Count != _objects.Count)
                    continue;


                if (p.Value[0].IsReadOnly)
                    continue;

                if ( p.Value[0].IsVisibleForGroupObject == false )
                    continue;

                bool bIsReadOnly = false;
                bool bIsValueSame = true;

                string valuestring = p.Value[0].ToString();
                string formattedvaluestring = p.Value[0].ToFormattedString();

                foreach (var v in p.Value)
                {
                    if ( v.IsReadOnly)
                    {
                        bIsReadOnly = true;
                        break;
                    }


                    // A member's value counts as different only when both its raw and its
                    // formatted strings differ from the first member's.
                    if (valuestring != v.ToString() && formattedvaluestring != v.ToFormattedString() )
                    {
                        bIsValueSame = false;
                        break;
                    }


                }

                // В списке свойств не отображать те, что в readonly
                if (bIsReadOnly)
                    continue;

                // The clone of the first member's property becomes the group property; it is
                // linked to the group but takes the first member's model, and gets that member's
                // value by parsing its string.
                IProperty prop = (IProperty)p.Value[0].Clone();
                arrGroupedProperty.Add(prop);

                prop.LinkedObject = this;


                prop.LinkedObject.Model = p.Value[0].LinkedObject.Model;

                prop.parse( p.Value[0].ToString() );

                // When members disagree, for example Width 10 and 20, the group property is shown
                // empty and marked undefined.
                if (!bIsValueSame)
                {
                    prop.setValue( string.Empty );

                    prop.IsUndefinedState = true;
                }
            }

            IsChangeNotificationEnabled = true;

            foreach (var p in arrGroupedProperty)
            {
                // Handlers are attached only after notifications are back on, so an edit of a
                // shared property flows to the members through OnChangeProperty and
                // OnChangePropertyByUser.
                p.setOnChange(OnChangeProperty);
                p.setOnChangedByUser(OnChangePropertyByUser);

                //несмотря на то, что при создании объекта название свойства не может быть Name, это
                //значение устанавливается при чтении из переменной. => объект может быть создан с именем Name
                if (p.Name == "Name")
                {
                    // A clone named Name is still hooked up but not added, since the hidden Name
                    // property already holds that key.
                    continue;
                }

                _properties.Add(p.Name, p);
            }

            // Tells the table to refresh the rows for this group after the rebuild.
            MessageBus.sendMessage((int)Info.MessageCode.TABLE_UPDATE_ROWS_FOR, this);
        }
    }
}
