/*
 * Makes the inherited file-name view creatable by always returning true.
 */
using telrara.Info;
using telrara.Views;
using welravo.BaseClasses;

namespace welravo.Views
{
    internal class CFileNameWelraVoView : CFileNameView
    {
        public override bool isCreatable()
        {
            return true;
        }
    }
}
