/*
 * Switches off the current object and everything beneath it that can be disabled. A group is
 * treated as its members, and any other object is wrapped in a one-element array. Children are
 * disabled even when their parent is not deactivatable.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Instruments;
using telrara.Model;
using welravo.BaseClasses.Protection;
using welravo.BaseClasses;
using welravo;

using telrara.Controls.Dialogs;
using telrara.Controls;
using telrara.Objects;

namespace welravo.Instruments
{
    public class DeactivateAllInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("mnuDeactivateAll");
            setCheckCursor(false);
        }

        public override void select()
        {
           base.select();

            var obj = getCurrentObject();
            var group = obj as CGroupObject;

            foreach (var selectedObject in group?.getObjects() ?? new IObject[] { obj })
            {
                var deactivatable = selectedObject as IDeactivatableObject;
                if (deactivatable != null)
                    deactivatable.IsEnabled = false;

                // Every descendant implementing IDeactivatableObject is disabled, not only direct
                // children.
                selectedObject.GetAllChildsCast<IDeactivatableObject>().ForEach((o) => { o.IsEnabled = false; });
            }
        }
    }
}
