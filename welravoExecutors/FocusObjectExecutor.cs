/*
 * Extends the base focus executor so that, after the cursor is set, a graphic object with an
 * Eyeshot entity is also brought into view by posting a look-at message. Other objects get only
 * the base behaviour.
 */
using telrara.Objects;
using welravo.BaseClasses;
using telrara.Executors;
using telrara.Model;
using telrara.Info;

namespace welravo.Executors
{
    public class FocusObjectExecutor : telrara.Executors.telraraFocusObjectExecutor
    {
        protected override void AfterSetCursor(IObject obj)
        {
            base.AfterSetCursor(obj);

            IGraphicObject graphicObject = obj as IGraphicObject;
            if (graphicObject is null)
                return;

            devDept.Eyeshot.Entities.Entity entity = graphicObject.GetEntity();
            if (entity is null)
                return;

            telrara.Buses.MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_LOOK_AT_ENTITY, entity);
        }
    }
}
