/*
 * Opens a project from a button or menu after checking for unsaved model changes, and registers
 * its controls only when the IsSaveProjectAllowed parameter is true or absent. A cancelled check
 * stops the open. A save still in progress sets a flag, so the PROJECT_SAVE_FINISHED handler sends
 * OPEN_PROJECT later on the main thread. OPEN_PROJECT is sent here without a file name.
 */
using System.Windows.Controls;
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;

namespace telrara.Instruments
{
    public class telraraOpenProjectInstrument : CPushButtonInstrument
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
        private bool _isOpenAfterProjectSave = false;

        // ===============================
        //   Открытые методы и свойства
        // ===============================
        public override void initialize()
        {
            base.initialize();

            // разрешено сохранять проект
            if (!ParameterBus.getParameter<bool>("IsSaveProjectAllowed", true))
            {
                // With saving disabled, no component names, tooltips or save-finished subscription
                // are registered.
                return;
            }

            addComponentName("btnOpenProject");
            addComponentName("mnuOpenProject");
            setToolTip("Open");
            setHotKeyToolTip("Ctrl+O");

            // подписываемся на уведомления
            MessageBus.subscribeToMessage((int)Info.MessageCode.PROJECT_SAVE_FINISHED, onProjectSaveFinished);
        }

        public override void select()
        {
            base.select();

            // Unlike the new-project instrument, this check does not read IsSaveProjectAllowed,
            // which initialize has already gated.
            IQuery query = new CQuery((int)Info.QueryCode.CHECK_MODEL_CHANGES_SAVED);
            MessageBus.sendQuery(query);

            if (query.getParameter<bool>("IsOperationCancelled"))
            {
                return;
            }
            else if (query.getParameter<bool>("WaitSaveFinished"))
            {
                _isOpenAfterProjectSave = true;
                return;
            }

            // A fresh query is built, so parameters from the check query are not carried into
            // OPEN_PROJECT.
            query = new CQuery((int)Info.QueryCode.OPEN_PROJECT);
            MessageBus.sendQuery(query);
        }

        private void onProjectSaveFinished(object arg)
        {
            if (_isOpenAfterProjectSave) {
                // Cleared before sending, so one save completion opens at most one project.
                _isOpenAfterProjectSave = false;
                MessageBus.sendQueryInMainThread(new CQuery((int)Info.QueryCode.OPEN_PROJECT));
            }
        }

        // ======================
        //   Закрытые методы и свойства
        // ======================
    }
}
