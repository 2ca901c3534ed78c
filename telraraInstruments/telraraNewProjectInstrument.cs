/*
 * Starts a new project from a button or menu, first checking for unsaved model changes when
 * project saving is allowed. If that check is cancelled, nothing happens. If it reports that a
 * save is still running, the request is deferred with a flag, and the PROJECT_SAVE_FINISHED
 * handler later sends NEW_PROJECT on the main thread. Otherwise NEW_PROJECT is sent at once,
 * followed by the save-allowed message.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;

namespace telrara.Instruments
{
    public class telraraNewProjectInstrument : CPushButtonInstrument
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
        private bool _isSelectAfterProjectSave = false;

        // ===============================
        //   Открытые методы и свойства
        // ===============================
        public override void initialize()
        {
            base.initialize();

            addComponentName("btnNewProject");
            addComponentName("mnuNewProject");
            setToolTip("New");
            setHotKeyToolTip("Ctrl+N");

            // подписываемся на уведомления
            MessageBus.subscribeToMessage((int)Info.MessageCode.PROJECT_SAVE_FINISHED, onProjectSaveFinished);
        }

        public override void select()
        {
            base.select();

            // разрешено сохранять проект
            if (ParameterBus.getParameter<bool>("IsSaveProjectAllowed", true))
            {
                IQuery query = new CQuery((int)Info.QueryCode.CHECK_MODEL_CHANGES_SAVED);
                MessageBus.sendQuery(query);

                // The check query returns its outcome through its own parameters, which are read
                // after sendQuery; cancellation takes precedence over a pending save.
                if (query.getParameter<bool>("IsOperationCancelled"))
                {
                    return;
                }
                else if (query.getParameter<bool>("WaitSaveFinished"))
                {
                    // Only a flag is kept, so several deferred clicks collapse into one new
                    // project once saving finishes.
                    _isSelectAfterProjectSave = true;
                    return;
                }
            }

            // предполагаем, что проект корректно сохранён или не сохранялся
            MessageBus.sendQuery((int)Info.QueryCode.NEW_PROJECT);

            // предполагаем, что будет сохранение объекта
            MessageBus.sendMessage((int)Info.MessageCode.OBJECT_SAVE_ALLOWED, null);
        }

        private void onProjectSaveFinished(object arg)
        {
            if (_isSelectAfterProjectSave)
            {
                // The flag is reset before sending, so a later save-finished notification does not
                // start a second new project.
                _isSelectAfterProjectSave = false;
                MessageBus.sendQueryInMainThread(new CQuery((int)Info.QueryCode.NEW_PROJECT));
            }
        }
    }
}
