/*
 * Carries the old and new Eyeshot entities for an entity replacement, both null by default.
 */
using devDept.Eyeshot.Entities;

namespace welravo.MessageArgs
    {
    public class EyeshotEntityReplaceArgs
        {
        public Entity OldEntity = null;
        public Entity NewEntity = null;

        public EyeshotEntityReplaceArgs()
            {
            }
        }
    }
