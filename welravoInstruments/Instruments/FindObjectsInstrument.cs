/*
 * Opens a modal search dialog over the model, owned by the main window. It lists only ordered
 * objects, buildings, tanks and spark protectors, and makes the picked object current.
 */
using System.Windows;

using telrara;
using telrara.Controls.Dialogs;
using telrara.Instruments;
using telrara.Buses;

using welravo.BaseClasses;
using welravo.BaseClasses.Protection;

using telrara.Executors;
using telrara.Model;
using telrara.Objects;

namespace welravo.Instruments
{
    public class FindObjectsInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();
            
            addComponentName("btnFindObjects");
            addComponentName("mnuFindObjects");
            setToolTip("Find");
            setHotKeyToolTip("Ctrl+F");
            setCheckCursor(false);
        }

        public override void select()
        {
            base.select();

            ShowFindObjectsDialog();
        }

        protected void ShowFindObjectsDialog()
        {
            // The filter limits which objects the dialog offers. Choosing a result sends
            // SET_CURRENT_OBJECT, so the selection changes through the message bus rather than
            // directly.
            var dialog = new FindObjectsDialog(_model)
            {
                Owner = ParameterBus.getParameter<System.Windows.Window>("MainWindow"),
                Filter = (obj) => obj is IOrderedObject || obj is IBuilding || obj is ITank || obj is ISparkProtector,                
                SelectObjectAction = (obj) => { MessageBus.sendQuery((int)telrara.Info.QueryCode.SET_CURRENT_OBJECT, "Object", obj); }
            };

            
            dialog.ShowDialog();
        }
    }
}
