/*
 * String property carrying an extra Filter string, empty by default, which this class stores and
 * exposes but never reads.
 */
namespace telrara.Objects
{
    public class CFilePathProperty : CProperty<string>
    {
        private string _filter = string.Empty;

        public CFilePathProperty()
        {
        }

        public CFilePathProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
        }

        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }
    }
}
