/*
 * Applies per-class colours from the query's "ObjectColors" to every model object whose class name
 * matches an entry's ColorName. The colour is written to "Color" as an ARGB integer, and then the
 * Eyeshot viewport is asked to regenerate field points and redraw.
 */
using telrara.Executors;
using telrara.Helpers;
using telrara.Data;
using telrara.Objects;
using welravo.BaseClasses;
using System.Collections.Generic;
using System.Windows.Media;

namespace welravo.Executors
{
    public class SetObjectColorsExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)Info.WelraVoQueryCode.APPLY_OBJECT_COLORS_TO_ALL_OBJECTS);
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            IEnumerable<ColorInfo> objectColors = query.getParameter<IEnumerable<ColorInfo>>(
                "ObjectColors");
            if (objectColors is null)
                return;

            foreach (ColorInfo objectColor in objectColors)
            {
                // Entries are applied in order, so a later entry with the same class name
                // overwrites an earlier colour.
                List<IObject> objects = _model.getObjectsByClassNames(new List<string> { objectColor.ColorName });
                int argb = ColorHelper.ToArgb(objectColor.Color);

                foreach (IObject obj in objects)
                {
                    // Change notification is off only around this one property set. The viewport
                    // is refreshed once by the two messages after the loop.
                    obj.IsChangeNotificationEnabled = false;
                    obj.setPropertyValue("Color", argb);
                    obj.IsChangeNotificationEnabled = true;
                }
            }

            telrara.Buses.MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_REGEN_FIELDPOINTS, null);
            telrara.Buses.MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null);
        }
    }
}
