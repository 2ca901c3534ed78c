/*
 * A progress view that always reports itself as creatable.
 */
using telrara.Views;

namespace welravo.Views
{
    internal class CProgressWelraVoView : CProgressView
    {
        public override bool isCreatable()
        {
            return true;
        }
    }
}
