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
            var objects = obj as telrara.Objects.CGroupObject;
            
            foreach (var ObjectI in objects?.getObjects() ?? new IObject[] {obj})
            {
                var objectI = ObjectI as telrara.Objects.IDeactivatableObject;
                if(objectI!=null)
                    objectI.IsEnabled = true;

                ObjectI.GetAllChildsCast<IDeactivatableObject>().ForEach((o) => { o.IsEnabled = true; });
            }
        }
    }
}
