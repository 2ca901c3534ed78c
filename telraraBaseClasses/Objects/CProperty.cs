/*
 * Generic property wrapper that mirrors one field of a linked object through reflection and adds
 * display metadata, parsing, change notification and cloning. Binding happens in
 * setAssociatedField. From then on, readers call synchronizeField to pull the field into _value,
 * and setValue(T) pushes a new value back into the field. A write runs in a fixed order:
 * BeforeSetValue keeps the previous value in _lastValue, the field is updated, and then
 * onValueChanged runs OnChange, posts OBJECT_PROPERTY_CHANGED and sets IsModelChanged. The object
 * overload of setValue, parseWithCheck and doClone all go through the virtual parse, ToString and
 * setValue, so subclass overrides apply everywhere.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Helpers;
using telrara.Model;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace telrara.Objects
{
    /// <summary>
    /// Атрибуты свойства этого объекта и методы управления им.
    /// </summary>
    public class CProperty<T> : IProperty
    {
        /// <summary>
        /// Written atomically through Interlocked.Exchange in the Tag setter and read without
        /// synchronisation.
        /// </summary>
        private int _Tag;
        private int _order;

        /// <summary>
        /// Cached copy of the bound field. It can be stale until synchronizeField runs, and
        /// setValue compares against this cached copy.
        /// </summary>
        protected T _value;
        /// <summary>
        /// Value held before the most recent write. BeforeSetValue disposes the earlier one, if it
        /// is IDisposable, before replacing it.
        /// </summary>
        protected T _lastValue;

        protected IObject _linkedObject;

        /// <summary>
        /// Null when no object is bound or the field name was not found; every reflection read and
        /// write then does nothing, and the property works on _value alone.
        /// </summary>
        private FieldInfo _fieldInfo;
        private Action<Object> _onChange;
        private Action<Object> _onValueChangedByUser;
        private bool _isReadOnly;
        private bool _AcceptsReturn;

        protected string _measureUnit;
        protected bool _isInReport;
        protected bool _isAffectsTheResult;
        /// <summary>
        /// Optional validator consulted only by SetValueWithCheck and parseWithCheck; plain
        /// setValue and parse ignore it.
        /// </summary>
        public IProperyValueChecker ProperyValueChecker;

        /// <summary>
        /// Virtual so that link-type subclasses can force it to false.
        /// </summary>
        public virtual bool IsVisibleForGroupObject { get; set; } = true;

        /// <summary>
        /// When false, parseWithCheckSetMemento skips recording a memento before parsing.
        /// </summary>
        public bool IsMementoEnabled { get; set; } = true;

        private string _name = string.Empty;
        private string _displayName = string.Empty;
        private string _category = string.Empty;
        private bool _isVisible = true;

        protected string _toolTip = string.Empty;
        protected string _toolTipEx = string.Empty;

        private TextWrapping _TextWrapping = TextWrapping.NoWrap;
        /// <summary>
        /// doClone uses this constructor through Activator.CreateInstance, so each subclass needs a
        /// public parameterless constructor. It leaves the property unbound with edit width -1.
        /// </summary>
        public CProperty()
        {
            this.EditorType = null;
            this.WidthEditField = -1;
            this.MinWidthEditField = 50;
        }

        /// <summary>
        /// Binds to the named field at once, so _value starts as whatever the field holds at
        /// construction time.
        /// </summary>
        public CProperty(string name, IObject linkedObject, string fieldName)
        {
            this._name = name;
            setAssociatedField(linkedObject, fieldName);
            this.WidthEditField = 100;
            this.MinWidthEditField = 50;
        }

        /// <summary>
        /// Disposes both the previous and the current value when they implement IDisposable.
        /// </summary>
        public virtual void Destroy()
        {
            (_lastValue as IDisposable)?.Dispose();
            (_value as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Записывает значение без связи с представлением.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool setValue(object value)
        {
            // null maps to default(T), for example 0 for int, and goes through the typed overload.
            if (value == null)
                return setValue(default(T));

            // Exact type matches go straight to the virtual typed overload, so range checks in
            // overrides still apply.
            if (value is T)
            {
                return setValue((T)value);
            }
            return parse(value.ToString()); // значение другого типа: разбираем его строку
        }

        /// <summary>
        /// A rejected value returns false and leaves the property untouched; the message can then
        /// be read from GetParseError.
        /// </summary>
        public bool SetValueWithCheck(object value)
        {
            if (ProperyValueChecker != null)
                if (!ProperyValueChecker.IsCorrectValue(value))
                    return false;

            return setValue(value);
        }

        /// <summary>
        /// Записывает значение без связи с представлением.
        /// Переопределяется в CLimitedProperty с добавлением проверки.
        /// </summary>
        public virtual bool setValue(T value)
        {
            // Both values being null counts as no change, and notifications are skipped.
            if (value == null && _value == null)
                return true;
            // An equal value is ignored unless IsUndefinedState is set. In that state the same
            // value is written again, which clears the flag and notifies listeners.
            if (value != null && !IsUndefinedState && value.Equals(_value))
                return true;

            // Must run before _value is replaced so that the outgoing value is kept in _lastValue.
            BeforeSetValue();

            _value = value;
            IsUndefinedState = false;
            // The field is written before the notifications, so handlers that read the bound
            // object already see the new value.
            setValueInFieldInfo(value);

            onValueChanged();
            return true;
        }

        /// <summary>
        /// Hook called before each actual write. Disposing the old _lastValue first keeps at most
        /// one previous value alive.
        /// </summary>
        public virtual void BeforeSetValue()
        {
            (_lastValue as IDisposable)?.Dispose();
            _lastValue = _value;
        }

        /// <summary>
        /// Получить значение.
        /// </summary>
        /// <returns></returns>
        public object getValueAsObject()
        {
            // Refreshes from the bound field first, so the result reflects direct writes to the
            // field.
            synchronizeField();
            return _value;
        }
        /// <summary>
        /// Получить значение.
        /// </summary>
        /// <returns></returns>
        public virtual object getCopyValueAsObject()
        {
            synchronizeField();

            // ICloneable values are cloned. Anything else is returned as is, which for reference
            // types means the caller shares the instance.
            var valueClonable = _value as ICloneable;
            if (valueClonable != null)
                return valueClonable.Clone();

            return _value;
        }
        /// <summary>
        /// Получить значение.
        /// </summary>
        /// <returns></returns>
        public T getValue()
        {
            synchronizeField();
            return _value;
        }

        /// <summary>
        /// Указываем, какой объект с какой переменной связан. FieldName должен остаться константным.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="fieldName"></param>
        public void setAssociatedField(IObject obj, string fieldName)
        {
            // A null object leaves any earlier binding in place.
            if (obj == null)
                return;
            _linkedObject = obj;
            // Looks up an instance field, public or not, on the object's runtime type. If none is
            // found, _fieldInfo becomes null and the property stops mirroring any field.
            _fieldInfo = obj.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // Pulls in the field's current value at once.
            synchronizeField();
        }

        /// <summary>
        /// Событие, оповещающее, что свойство объекта изменилось.
        /// ВНИМАНИЕ! ОНО СРАБАТЫВАЕТ ПЕРВЫМ и стоит перед onValueChanged()
        /// </summary>
        /// <param name="onChange"></param>
        public void setOnChange(Action<Object> onChange)
        {
            _onChange = onChange;
        }
        public Action<Object> OnChange
        {
            get { return _onChange; }
            set { _onChange = value; }
        }

        /// <summary>
        /// Событие, оповещающее, что свойство объекта изменилось.
        /// Срабатывает после onValueChanged, когда все параметры уже пересчитаны
        /// </summary>
        /// <param name="onChange"></param>
        public void setOnChangedByUser(Action<Object> onChange)
        {
            _onValueChangedByUser = onChange;
        }

        /// <summary>
        /// Событие, оповещающее, что свойство объекта изменилось.
        /// Срабатывает после onValueChanged, когда все параметры уже пересчитаны
        /// </summary>
        public Action<Object> OnChangedByUser
        {
            get { return _onValueChangedByUser; }
            set { _onValueChangedByUser = value; }
        }

        /// <summary>
        /// Парсит значение из строки, если результат неудачен, то TryParse возвращает false.
        /// В подклассах переопределять будем только его.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public virtual bool parse(string str)
        {
            // Starts from the raw string: string has no Parse(string), so for T = string the text
            // itself becomes the value.
            object val = str;
            {
                try
                {
                    // Looks for a public static Parse(string) on T, such as int.Parse. Exceptions
                    // it throws arrive wrapped by Invoke and are caught below as a false result.
                    MethodInfo method = typeof(T).GetMethod("Parse", new Type[] { typeof(string) });
                    if (method != null)
                        val = method.Invoke(null, new object[] { str });
                }
                catch
                {
                    return false;
                }
            }

            if (val != null && !(val is T))
                return false; // у типа нет своего Parse(string): строку не преобразовать

            // A null input reaches this point as null and becomes default(T).
            return setValue(val);
        }

        public virtual bool parseWithCheckSetMemento(string str)
        {
            // The memento is recorded before parsing, even when the parse then fails.
            if (IsMementoEnabled)
                CPropertyHelper.SetMemento(this);
            return parseWithCheck(str);
        }

        public virtual bool parseWithCheck(string str)
        {
            // Without a checker this is exactly parse, including any subclass override.
            if (ProperyValueChecker == null)
                return parse(str);

            object val = str;
            try
            {
                // Uses the same Parse lookup as parse, so the checker sees the typed value, for
                // example an int rather than its text.
                MethodInfo method = typeof(T).GetMethod("Parse", new Type[] { typeof(string) });
                if (method != null)
                    val = method.Invoke(null, new object[] { str });
            }
            catch
            {
                return false;
            }

            // If no Parse was found, the string goes to setValue(object), which falls back to the
            // virtual parse once the checker has passed.
            return SetValueWithCheck(val);
        }


        public string GetParseError()
        {
            if (ProperyValueChecker == null)
                return string.Empty;

            return ProperyValueChecker.GetErrorString();
        }

        /// <summary>
        /// Синхронизировать значения переменной класса с переменной объекта.
        /// </summary>
        protected void synchronizeField()
        {
            // An unbound property keeps whatever was last stored in _value.
            if (_fieldInfo == null)
                return;
            // The bound field must hold a T, or null for reference types; the cast enforces this.
            _value = (T)_fieldInfo.GetValue(_linkedObject);
        }

        protected void setValueInFieldInfo(T value)
        {
            // Does nothing when unbound.
            _fieldInfo?.SetValue(_linkedObject, value);
        }

        public void onValueChanged()
        {
            // OnChange runs before the bus message, and IsModelChanged is set last on every write,
            // whether the property is bound or not.
            _onChange?.Invoke(this);
            // The bus message is suppressed while the linked object has change notification
            // switched off.
            if (_linkedObject != null && _linkedObject.IsChangeNotificationEnabled)
                MessageBus.sendMessage((int)Info.MessageCode.OBJECT_PROPERTY_CHANGED, this);

            ParameterBus.setParameter("IsModelChanged", true);
        }

        /// <summary>
        /// Never called from setValue; the user-facing edit path has to call it itself.
        /// </summary>
        public void onValueChangedByUser()
        {
            _onValueChangedByUser?.Invoke(this);
        }

        /// <summary>
        /// Преобразовать значение в строку.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            synchronizeField();

            if (_value == null)
                return string.Empty;

            return _value.ToString();
        }

        /// <summary>
        /// Subclasses override this for display text; by default it equals the serialised form.
        /// </summary>
        public virtual string ToFormattedString()
        {
            return ToString();
        }

        /// <summary>
        /// ОБЯЗАТЕЛЬНО НУЖНО ПЕРЕОПРЕДЕЛИТЬ В ПРОИЗВОДНЫХ КЛАССАХ.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return doClone();
        }

        /// <summary>
        /// ОБЯЗАТЕЛЬНО НУЖНО ПЕРЕОПРЕДЕЛИТЬ В ПРОИЗВОДНЫХ КЛАССАХ.
        /// </summary>
        /// <returns></returns>
        protected virtual object doClone()
        {
            // Builds the copy through the runtime type's parameterless constructor, so the copy is
            // unbound: it has no linked object, field, callbacks or checker.
            IProperty propCopy = (IProperty)Activator.CreateInstance(GetType());
            propCopy.Name = this.Name;
            propCopy.DisplayName = this.DisplayName;
            propCopy.Category = this.Category;
            propCopy.Order = this.Order;
            propCopy.IsReadOnly = this.IsReadOnly;
            propCopy.IsVisible = this.IsVisible;
            propCopy.WidthEditField = this.WidthEditField;
            propCopy.MinWidthEditField = this.MinWidthEditField;
            propCopy.EditorType = this.EditorType;
            propCopy.ToolTip = this.ToolTip;
            // These optional members are copied by name when the copy's type has a property with
            // that name. MinValue and MaxValue are copied before the value, so a range-checked
            // copy validates against the source's limits.
            string[] arrProps = new string[] { "MinValue", "MaxValue", "Format", "MeasureUnit", "Items" };
            foreach (string strProp in arrProps)
            {
                if (propCopy.GetType().GetProperty(strProp) == null)
                    continue;

                // Source and copy have the same runtime type, so a property found on the copy also
                // exists on the source.
                object val = this.GetType().InvokeMember(
                    strProp,
                    BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public,
                    null,
                    this,
                    null);
                // Null values are skipped, so the copy keeps its constructor defaults; for
                // example, Items stays null.
                if (val != null)
                {
                    propCopy.GetType().InvokeMember(
                        strProp,
                        BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.Public,
                        null,
                        propCopy,
                        new object[] { val });
                }
            }
            // The value is transferred as text: ToString on this property, then parse on the copy.
            // A type whose parse needs a linked object, such as CLinkProperty, ends up with null
            // in the copy because the copy has none.
            propCopy.parse(this.ToString());
            return propCopy;
        }

        /// <summary>
        /// Имя свойства.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string EditorType { get; set; }

        /// <summary>
        /// Отображаемое имя свойства.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        /// <summary>
        /// Категория свойства.
        /// </summary>
        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }
        /// <summary>
        /// Порядок свойства. Для отображения.
        /// </summary>
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// Объект к которому привязано свойство.
        /// </summary>
        public IObject LinkedObject
        {
            get { return _linkedObject; }
            set { _linkedObject = value; }
        }

        // Полный путь для использования в свойствах текста слоя
        public string GetFullPathDisplayName()
        {
            // Joins the ObviousName of each object in the order GetParentObjectsChain returns them
            // with '. ' and appends DisplayName. For example, a chain [Unit, Pump] with
            // DisplayName Width gives 'Unit. Pump. Width'. Needs a linked object.
            return string.Join(". ", _linkedObject.GetParentObjectsChain().Select(o => o.ObviousName)) + ". " + DisplayName;
        }

        /// <summary>
        /// Тип значения свойства.
        /// </summary>
        public Type ValueType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// Привелегия только для чтения.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }

        /// <summary>
        /// Привелегия видимости.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        /// <summary>
        /// Признак того, что информацию о значении следует проигнорировать.
        /// </summary>
        public bool IsUndefinedState { get; set; }

        public string MeasureUnit
        {
            get { return _measureUnit; }
            set { _measureUnit = value; }
        }

        public string ToolTip
        {
            get { return _toolTip; }
            set { _toolTip = value; }
        }

        public string ToolTipEx
        {
            get { return _toolTipEx; }
            set { _toolTipEx = value; }
        }

        public bool isInReport
        {
            get { return _isInReport; }
            set { _isInReport = value; }
        }

        public bool isAffectsTheResult
        {
            get { return _isAffectsTheResult; }
            set { _isAffectsTheResult = value; }
        }

        public int Tag
        {
            get
            {
                return _Tag;
            }

            set
            {
                // The write is atomic; the getter does a plain read.
                System.Threading.Interlocked.Exchange(ref this._Tag, value);
            }
        }


        /// <summary>
        /// -1 for properties made with the parameterless constructor and 100 for bound ones, unless
        /// set later.
        /// </summary>
        public double WidthEditField { get; set; }

        public double MinWidthEditField { get; set; }

        public TextWrapping TextWrapping
        {
            get
            {
                return _TextWrapping;
            }

            set
            {
                _TextWrapping = value;
            }
        }

        public bool AcceptsReturn
        {
            get
            {
                return _AcceptsReturn;
            }

            set
            {
                _AcceptsReturn = value;
            }
        }
    }
}
