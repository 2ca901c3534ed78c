/*
 * Color stored as an int in a linked field, written as hexadecimal text and parsed back from hex.
 */
using System;

namespace telrara.Objects
{
    public class CColorProperty : CProperty<int>
    {
        public CColorProperty() { }
        public CColorProperty(String name, IObject linkedObject, String fieldName) : base(name, linkedObject, fieldName) { }

        public override string ToString()
        {
            synchronizeField();
            // "X4" pads to at least four uppercase hex digits, and larger values print in full, so
            // 0xFF00FF becomes "FF00FF".
            return _value.ToString("X4");
        }
        
        public override Boolean parse(String str)
        {
            // Text under seven characters is refused before hex parsing; HexNumber accepts no "0x"
            // or "#" prefix, so such text fails TryParse.
            if(string.IsNullOrWhiteSpace(str) || str.Length < 7)
            {
                return false;
            }

            int val;
            if (!int.TryParse(str, System.Globalization.NumberStyles.HexNumber, null, out val))
                return false;
            return setValue(val);
        }
    }
}
