/*
 * Plain string property; the base parse stores input text unchanged because string has no Parse
 * method.
 */
namespace telrara.Objects
{
    public class CStringProperty : CProperty<string>
    {
        public CStringProperty()
        {

        }

        public CStringProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
        }
    }
}
