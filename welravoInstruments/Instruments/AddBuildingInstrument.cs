/*
 * Instrument that creates a building object under the model's first IZonesManager, running the
 * collected outline through GetUniqPoints before the inherited creation handling runs; both parent
 * lookups return that same manager.
 */
using telrara.Buses;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using welravo.BaseClasses;
using welravo.BaseClasses.Graphic;
using welravo.Properties;

namespace welravo.Instruments
{
    public class AddBuildingInstrument : CWelraVoLoopCCWCreateObjectInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addClassName("CBuilding");

            addComponentName("btnAddBuilding");
            addComponentName("mnuAddBuilding");

            setToolTip("AddBuilding");
        }

        protected override void afterObjectCreate(IObject obj)
        {
            // The list is replaced before base.afterObjectCreate, so the base handler works on the
            // GetUniqPoints result rather than on the raw clicks.
            _vertices = _vertices.GetUniqPoints();
            base.afterObjectCreate(obj);
        }
      
        protected override IObject castToParent(IObject obj)
        {
            return findParent();
        }

        protected override IObject findParent()
        {
            return _model.getFirstObject<IZonesManager>();
        }
    }
}
