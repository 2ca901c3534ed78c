using System.Collections.Generic;
using welravo.BaseClasses;

namespace welravo.Executors
{
    public class CGeometryChangeExecutor : telrara.Executors.CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode(4115);
        }

        public override void execute(telrara.Executors.IQuery query)
        {
            if (query == null)
                return;

            if (query.OperationCode == 4115)
                OnScaleChanged(query);
        }

        private void OnScaleChanged(telrara.Executors.IQuery query)
        {
            _model.getFirstObject<BaseClasses.IFactory>().Clear();
            List<BaseClasses.IGraphicObject> list = _model.getObjectsCast<BaseClasses.IGraphicObject>();
            foreach (BaseClasses.IGraphicObject obj in list)
            {
                double scale = query.getParameter<double>("scale");
                obj.ChangeScale(scale);
            }
            telrara.Buses.MessageBus.sendMessage(2, null);
        }
    }
}
