/*
 * Creates a horizontal section under the results manager as soon as the instrument is selected,
 * with no mouse input. If no results manager exists, one is created through the model's factory.
 * Each new section gets a height stacked above the highest existing one.
 */
using telrara.Buses;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using welravo.BaseClasses;
using welravo.BaseClasses.Results;
using welravo.Properties;
using System.Linq;
using static welravo.Utils;

namespace welravo.Instruments
{
    public class AddHorizontalSectionInstrument : CCreateObjectInstrument
    {
        private const string HEIGHT_PROPERTY = "Height";
        private const double HEIGHT_STEP = 2;

        public override void initialize()
        {
            base.initialize();

            addClassName("CHorizontalSection");

            addComponentName("btnAddHorizontalSection");
            addComponentName("mnuAddHorizontalSection");

            setToolTip("AddHorizontalSection");

            setCheckCursor(false);
        }

        protected override IObject castToParent(IObject obj)
        {
            IObject resultsManager = _model.getFirstObject<IResultsManager>();
            // A missing manager is created on demand so that the new section always has a parent.
            if (resultsManager is null) resultsManager = CreateObject("CResultsManager", _model.getFirstObject<IFactory>());
            return resultsManager;
        }

        protected override IObject findParent()
        {
            return castToParent(null);
        }

        protected override void afterObjectCreate(IObject obj)
        {
            base.afterObjectCreate(obj);

            // Collects the Height values of every other section that are stored as doubles; the
            // new section is excluded so its own default does not count.
            var all_heights = _model.getFirstObject<IResultsManager>()?
                .GetAllChildsCast<ISection>()
                .Where(section => section != obj)
                .Select(section => section.getProperty(HEIGHT_PROPERTY)?.getValueAsObject())
                .OfType<double>()
                .ToList();
            // With no other sections, or no results manager, the height set by the base creation
            // is kept.
            if (all_heights?.Any() != true) return;

            if (!(obj.getProperty(HEIGHT_PROPERTY) is CLimitedProperty<double> heightProperty)) return;

            // The new height is the highest existing one plus HEIGHT_STEP, capped at the
            // property's MaxValue. Heights 3 and 7 with a MaxValue of 10 give min(9, 10) = 9,
            // while a highest height of 9 gives min(11, 10) = 10.
            heightProperty.setValue(System.Math.Min(all_heights.Max() + HEIGHT_STEP, heightProperty.MaxValue));
        }

        public override void select()
        {
            // Creation happens only for a transactional model, so the memento is recorded inside
            // one transaction.
            if (!(_model is ITransactionModel model)) return;

            using (var transaction = CStartTransactionModel.Transaction(model))
            {
                var created_objects = CreateObjects();
                model.SetMemento(created_objects);
            }
        }
    }
}
