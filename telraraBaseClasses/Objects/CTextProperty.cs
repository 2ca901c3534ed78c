/*
 * String property subtype that adds no behaviour to CStringProperty.
 */
namespace telrara.Objects
{
    public class CTextProperty : CStringProperty
    {
        public CTextProperty()
        {

        }

        public CTextProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
        }
    }
}
