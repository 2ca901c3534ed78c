/*
 * Abstract module base that keeps no state; each subclass must supply initialize.
 */
using telrara.Executors;
using telrara.Model;

namespace telrara.Modules
{
    public abstract class CTelraraModule : ITelraraModule
    {

        public abstract void initialize();
    }
}
