/*
 * Link to a property of another object in the plain 'objId,propertyName' form, resolved through
 * the model's uncached lookup. The raw input is kept in LastParsedStr even when resolution fails.
 */
using telrara.Model;
using System;

namespace telrara.Objects
{
    public class CLinkToPropertyProperty : CProperty<IProperty>
    {
        public string LastParsedStr { get; set; } = String.Empty;

        public CLinkToPropertyProperty()
        {
        }

        public CLinkToPropertyProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
        }

        /// <summary>
        /// Преобразование из строки вида "objId,propertyName" в свойство.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public override bool parse(string str)
        {
            LastParsedStr = str;
            IProperty prop = null;
            if (_linkedObject != null)
            {
                IModel model = _linkedObject.Model;
                if (model != null)
                {
                    string[] strs = str.Split(',');

                    // Exactly one comma is required: '7,Width' resolves, while '7' or '7,a,b'
                    // leave the value null.
                    if (strs.Length == 2)
                    {
                        string objId = strs[0];
                        string propName = strs[1];
                        IObject obj = model.getObjectById(objId);
                        if (obj != null)
                            prop = obj.getProperty(propName);
                    }
                }
            }

            return setValue(prop);
        }

        public override string ToString()
        {
            if (_value == null)
                return string.Empty;

            // Mirrors the parse format and does not refresh from the bound field first.
            return _value.LinkedObject.getId() + "," + _value.Name;
        }
    }
}
