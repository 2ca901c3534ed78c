/*
 * Runs after a memento is applied. Each changed graphic object updates its geometry, and every
 * object gets a property view update. All views and the selected entity are then refreshed before
 * the base handling runs, and the first changed object is reported as geometry-changed.
 */
using System.Collections.Generic;
using telrara.Buses;
using telrara.Info;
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
                IGraphicObject graphicObject = obj as IGraphicObject;

                if (graphicObject != null)
                {
                    graphicObject.OnGeometryChange();
                }
                {
                    MessageBus.sendMessage((int)MessageCode.UPDATE_PROPERTY_VIEW, obj);
                }
            }
            MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS);
            MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_UPDATE_SELECTED_ENTITY);

            base.AfterSetMemento(changed_objects);


            // Only the first changed object is reported, and only when the list is not empty.
            if (changed_objects.Count>0)
            {
                MessageBus.sendMessage((int)Info.WelraVoMessageCode.OBJECT_GEOMETRY_CHANGED, changed_objects[0]);
            }

           
        }
    }
}
