using System.Collections.Generic;
using telrara.Buses;
using telrara.Common;
using telrara.Executors;
using telrara.Model;
using telrara.Objects;
using telrara.Properties;
using welravo.BaseClasses;
namespace welravo.Model
{
    public class CWelraVoTransactionModel : CTransactionModel
    {
        public override void AfterSetMemento(List<IObject> changed_objects)
        {
            foreach (IObject obj in changed_objects)
            {
                IGraphicObject gr = obj as IGraphicObject;

                if (gr != null)
                {
                    gr.OnGeometryChange();
                }
                {
                    MessageBus.sendQuery((int)CommonQueues.qUpdatePropertyGrid, "Object", obj);
                }
            }
            MessageBus.sendMessage((int)CommonMessages.mRefresh);
            MessageBus.sendMessage((int)CommonMessages.mSelectionChanged);

            base.AfterSetMemento(changed_objects);


            if (changed_objects.Count>0)
            {
                MessageBus.sendMessage((int)CommonMessages.mGeometryChanged, changed_objects[0]);
            }

           
        }
    }
}
