/*
 * Responds to the geometry-change query in three steps. It clears the model's first IFactory,
 * passes the query's "scale" value to ChangeScale on every graphic object, and then asks all views
 * to redraw.
 */
using System.Collections.Generic;
using welravo.BaseClasses;

namespace welravo.Executors
{
    public class CGeometryChangeExecutor : telrara.Executors.CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)Info.WelraVoQueryCode.GEOMETRY_CHANGE);
        }

        public override void execute(telrara.Executors.IQuery query)
        {
            if (query == null)
                return;

            if (query.OperationCode == (int)Info.WelraVoQueryCode.GEOMETRY_CHANGE)
                OnScaleChanged(query);
        }

        private void OnScaleChanged(telrara.Executors.IQuery query)
        {
            // The model must contain an IFactory here, because the result is used without a null
            // check.
            _model.getFirstObject<IFactory>().Clear();
            List<IGraphicObject> list = _model.getObjectsCast<IGraphicObject>();
            foreach (IGraphicObject obj in list)
            {
                // The scale is read once per object, but every object gets the same value. An
                // empty list means no scaling, while the clear and redraw still happen.
                double scale = query.getParameter<double>("scale");
                obj.ChangeScale(scale);
            }
            telrara.Buses.MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_ALL_VIEWS, null);
        }
    }
}
