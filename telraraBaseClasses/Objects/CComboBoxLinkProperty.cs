/*
 * Link property whose choices come from a caller-supplied GetItemsFunction returning
 * display-name/object pairs; getObjectsList returns null when no function is set, so callers must
 * handle a null list.
 */
using System;
using System.Collections.Generic;

namespace telrara.Objects
{
    public class CComboBoxLinkProperty : CLinkProperty
    {
        public CComboBoxLinkProperty(){ }
        public CComboBoxLinkProperty(String name, IObject linkedObject, String fieldName) : base(name, linkedObject, fieldName) { }

        public Func<List<KeyValuePair<string, object>>> GetItemsFunction;
        public List<KeyValuePair<string, object>> getObjectsList()
        {
            if (GetItemsFunction == null)
                return null;
            return GetItemsFunction();
        }
    }
}
