using System;
using telrara.Objects;

namespace telrara.Objects
{
    public class CColorProperty : CProperty<int>
    {
        public CColorProperty() { }
        public CColorProperty(String name, IObject linkedObject, String fieldName) : base(name, linkedObject, fieldName) { }

        public override string ToString()
        {
            synchronizeField();
            return _value.ToString("X4");
        }
        
        public override Boolean parse(String str)
        {
            if(string.IsNullOrWhiteSpace(str) || str.Length < 7)
            {
                return false;
            }

            var val = int.Parse(str, System.Globalization.NumberStyles.HexNumber);
            return setValue(val);
        }
    }
}
