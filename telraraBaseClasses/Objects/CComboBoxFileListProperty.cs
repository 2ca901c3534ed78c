/*
 * String property whose choices are meant to come from files. Path and SearchPattern say where to
 * look and which names match, with "*" by default. StaticValues holds extra fixed entries and
 * SpecificFilter is an optional per-name predicate; doClone copies the path, the pattern and the
 * static entries.
 */
using System;
using System.Collections.Generic;

namespace telrara.Objects
{
    public class CComboBoxFileListProperty : CProperty<string>
    {
        public CComboBoxFileListProperty(){ }
        public CComboBoxFileListProperty(String name, IObject linkedObject, String fieldName) : base(name, linkedObject, fieldName) { }
        public string Path { get; set; } = String.Empty;
        public string SearchPattern { get; set; } = "*";
        public List<string> StaticValues { get; set; } = new List<string>();

        protected override object doClone()
        {
            var clone =(CComboBoxFileListProperty) base.doClone();
            clone.Path = this.Path;
            clone.SearchPattern = this.SearchPattern;
            clone.StaticValues.AddRange(this.StaticValues);
            return clone;
        }

        public Func<string, bool> SpecificFilter;
    }
}
