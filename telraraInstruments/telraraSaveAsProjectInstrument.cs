/*
 * Sends SAVE_AS_PROJECT from a button or menu and then announces OBJECT_SAVE_ALLOWED; its
 * component names and tooltip are registered only when IsSaveProjectAllowed is true or absent.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;

namespace telrara.Instruments
{
    public class telraraSaveAsProjectInstrument : CPushButtonInstrument
    {
        // ==========
        //   События
        // ==========
        // =============
        //   Константы
        // =============
        // =============
        //   Переменные
        // =============
        // ===============================
        //   Открытые методы и свойства
        // ===============================
        public override void initialize()
        {
            base.initialize();

            // разрешено сохранять проект
            if (!ParameterBus.getParameter<bool>("IsSaveProjectAllowed", true))
            {
                // With saving disabled, the instrument gets no component names or tooltip; unlike
                // Save, it never sets a hotkey hint.
                return;
            }

            addComponentName("btnSaveAsProject");
            addComponentName("mnuSaveAsProject");
            setToolTip("SaveAs");
        }

        public override void select()
        {
            base.select();

            // No unsaved-changes check precedes this query.
            MessageBus.sendQuery((int)Info.QueryCode.SAVE_AS_PROJECT);

            // предполагаем, что будет сохранение объекта
            MessageBus.sendMessage((int)Info.MessageCode.OBJECT_SAVE_ALLOWED, null);
        }
    }
}
