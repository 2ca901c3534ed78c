/*
 * Switches on the current object, and every object under it, that can be enabled or disabled. If
 * the current object is a group, each of its members is handled the same way. For any other
 * object, it is wrapped in a one-element array so the same loop covers both cases.
 */
using telrara;
using telrara.Buses;
using telrara.Executors;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using System.Windows;

namespace welravo.Instruments
{
    public class ActivateAllInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("mnuActivateAll");
            setCheckCursor(false);
        }
        public override void select()
        {
            base.select();

            var obj = getCurrentObject();
            var group = obj as telrara.Objects.CGroupObject;
            
            foreach (var selectedObject in group?.getObjects() ?? new IObject[] {obj})
            {
                var deactivatable = selectedObject as telrara.Objects.IDeactivatableObject;
                if(deactivatable!=null)
                    deactivatable.IsEnabled = true;

                // Children are switched on even when the object itself is not deactivatable, so a
                // plain container still enables everything below it.
                selectedObject.GetAllChildsCast<IDeactivatableObject>().ForEach((o) => { o.IsEnabled = true; });
            }
        }
    }
}
