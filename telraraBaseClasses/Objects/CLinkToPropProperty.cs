/*
 * Property whose value is a property of another object. It is serialised as two &quot;-delimited
 * fields: the target object id and the target property name. parse resolves the object through the
 * model's cached lookup and then finds the named property on it; any missing piece leaves the
 * value null. The display text is the target property's own formatted value, and the link is never
 * shown for group objects.
 */
using telrara.Model;
using System;
using System.Text.RegularExpressions;

namespace telrara.Objects
{
    public class CLinkToPropProperty : CProperty<IProperty>
    {
        public CLinkToPropProperty()
        {
        }

        public CLinkToPropProperty(string name, IObject linkedObject, string fieldName)
            : base(name, linkedObject, fieldName)
        {
        }

        /// <summary>
        /// входная строка вида TargetObject="46e8e4c0-b368-477e-bf9a-da948f2acb46"TargetPropertyName="AngleOfBladeRotation"
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public override bool parse(string str)
        {
            IProperty prop = null;
            if (!String.IsNullOrEmpty(str))
            {
                // The lazy match stops at the first closing marker after 'TargetObject=', so it
                // captures just the id.
                Regex rObjId = new Regex(@"(&quot;TargetObject=)(?<objId>.*?)(&quot;)");
                var mObj = rObjId.Match(str);
                if (mObj.Success && _linkedObject != null)
                {
                    var model = _linkedObject.Model;
                    if (model != null)
                    {
                        var id = mObj.Groups["objId"].Value;
                        // Always uses the cached lookup, unlike CLinkToPropertyProperty.
                        var obj = model.getObjectByIdCached(id);
                        if (obj != null)
                        {
                            Regex rPropName = new Regex(@"(&quot;TargetPropertyName=)(?<propName>.*?)(&quot;)");
                            var mProp = rPropName.Match(str);
                            if (mProp.Success)
                            {
                                var propName = mProp.Groups["propName"].Value;
                                // The property name is looked up only once the object has been
                                // found.
                                var prp = obj.getProperty(propName);
                                if (prp != null)
                                    prop = prp;
                            }
                        }
                    }
                }
            }

            // Empty input, no model, an unknown id or an unknown property name all arrive here
            // with null. That still notifies listeners if the old value was not null.
            return setValue(prop);
        }

        public override string ToString()
        {
            synchronizeField();

            if (_value == null)
                return string.Empty;

            // Produces the exact form that parse expects, so ToString and parse round-trip while
            // the target exists.
            return "&quot;TargetObject=" + _value.LinkedObject.getId() + "&quot;" +
                "&quot;TargetPropertyName=" + _value.Name + "&quot;";
        }

        public override string ToFormattedString()
        {
            if (_value != null)
                return _value.ToFormattedString();

            return string.Empty;
        }

        public override bool IsVisibleForGroupObject
        {
            get
            {
                return false;
            }
        }

    }
}
