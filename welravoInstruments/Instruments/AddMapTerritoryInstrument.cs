/*
 * Creates a map territory under the map territory manager as soon as the instrument is selected;
 * nothing is drawn and no mouse input is used. Creation runs only for a transactional model,
 * inside one transaction that also records the memento.
 */
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using welravo.BaseClasses;
using welravo.Properties;

namespace welravo.Instruments
{
    public class AddMapTerritoryInstrument : CCreateObjectInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addClassName("CMapTerritory");

            addComponentName("btnAddMapTerritory");
            addComponentName("mnuAddMapTerritory");

            setToolTip("AddMapTerritory");

            setCheckCursor(false);
        }

        protected override IObject castToParent(IObject obj)
        {
            // A null object has no manager to cast to, so no parent is returned.
            if (obj == null)
                return null;

            return obj.getObjectCast<IMapTerritoryManager>();
        }

        protected override IObject findParent()
        {
            // The default parent is the model's first map territory manager.
            return _model.getFirstObject<IMapTerritoryManager>();
        }

        public override void select()
        {
            if (!(_model is ITransactionModel model)) return;

            using (var transaction = CStartTransactionModel.Transaction(model))
            {
                var created_objects = CreateObjects();
                model.SetMemento(created_objects);
            }
        }
    }
}
