/*
 * Property whose value is another model object, stored as the text 'id,name' and resolved back by
 * id through the linked object's model. parse remembers the last id and name it read, whether or
 * not an object was found. It can use the model's cached lookup instead of the plain one. The
 * property is never shown for group objects, and its two removal flags are only stored here.
 */
using telrara.Model;
using System;

namespace telrara.Objects
{
    /// <summary>
    /// Свойство ссылка на другой объект
    /// </summary>
    public class CLinkProperty : CProperty<IObject>
    {
        private bool _isUseCachedValues;

        private bool _isRemoveOwnerWithLinkedObject;
        public bool IsRemoveLinkedObject { get; set; } = true;

        private string _lastParsedValueObjectID = String.Empty;
        private string _lastParsedValueObjectName = String.Empty;

        public CLinkProperty()
        {
        }

        public CLinkProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
        }

        public override bool parse(string str)
        {
            IObject obj = null;

            if (_linkedObject != null)
            {
                IModel model = _linkedObject.Model;
                if (model != null)
                {
                    // Splits at the first comma only, so names may contain commas: '12,Pump, main'
                    // gives id '12' and name 'Pump, main'. Without a comma the name is empty.
                    var strs = str.Split(new char[] { ',' }, 2);
                    {
                        _lastParsedValueObjectID = strs[0];
                        _lastParsedValueObjectName = strs.Length > 1 ? strs[1] : String.Empty;

                        // IsUseCachedValues chooses between the cached and the plain lookup.
                        if (_isUseCachedValues)
                            obj = model.getObjectByIdCached(_lastParsedValueObjectID);
                        else
                            obj = model.getObjectById(_lastParsedValueObjectID);
                    }
                }
            }

            // The value becomes null when there is no linked object, no model, or no object with
            // that id.
            return setValue(obj);
        }

        public override string ToString()
        {
            if (_value == null)
                return string.Empty;

            return _value.getId() + "," + _value.ObviousName;
        }

        public override string ToFormattedString()
        {
            if (_value == null)
                return string.Empty;

            // A blank name falls back to the id.
            var val = _value.ObviousName;
            if (!String.IsNullOrWhiteSpace(val))
                return val;

            return _value.getId();
        }

        public override bool IsVisibleForGroupObject
        {
            get
            {
                return false;
            }
        }

        public bool IsUseCachedValues
        {
            get { return _isUseCachedValues; }
            set { _isUseCachedValues = value; }
        }

        public bool isRemoveOwnerWithLinkedObject
        {
            get { return _isRemoveOwnerWithLinkedObject; }
            set { _isRemoveOwnerWithLinkedObject = value; }
        }

        public string LastParsedValueObjectID
        {
            get { return _lastParsedValueObjectID; }
            set { _lastParsedValueObjectID = value; }
        }

        public string LastParsedValueObjectName
        {
            get { return _lastParsedValueObjectName; }
            set { _lastParsedValueObjectName = value; }
        }
    }
}
