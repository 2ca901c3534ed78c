/*
 * Resets the application to a fresh project on the main thread and waits until that is done. It
 * clears the stored file name, empties the model and data tables through bus queries, creates the
 * default objects and points the cursor at the first one. It then sends the same finishing message
 * and after-load query that opening a project file sends.
 */
using System;
using System.Windows;
using telrara.Objects;

namespace telrara.Executors
{
    public class telraraNewProjectExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            this.addOperationCode((int)Info.QueryCode.NEW_PROJECT);
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            Helpers.ThreadHelper.RunInMainThreadWait(() =>
            {

                // An empty file name makes a later SAVE_PROJECT go through the Save As dialog
                // instead of overwriting a file.
                Buses.ParameterBus.setParameter("ProjectFileName", string.Empty);
                Buses.ParameterBus.setParameter("ProjectName", Properties.Resources.NewProject);

                //Закрываем проект
                IQuery closeProjectQuery = new CQuery((int)Info.QueryCode.CLEAR_MODEL);
                Buses.MessageBus.sendMessage((int)Info.MessageCode.QUERY, closeProjectQuery);

                //Очищаем данные
                IQuery clearTablesQuery = new CQuery((int)Info.QueryCode.REMOVE_ALL_RECORDS);
                Buses.MessageBus.sendMessage((int)Info.MessageCode.QUERY, clearTablesQuery);

                IQuery removeAllObjectsQuery = new CQuery((int)Info.QueryCode.CLEAR_MODEL);
                Buses.MessageBus.sendMessage((int)Info.MessageCode.QUERY, removeAllObjectsQuery);
                Buses.MessageBus.sendQuery((int)Info.QueryCode.CREATE_DEFAULT_OBJECTS);

                // This runs after CREATE_DEFAULT_OBJECTS, so the cursor lands on one of the newly
                // created default objects.
                this._model.Cursor.Object = this._model.getFirstObject<IObject>();

                //Выполняем все сервисные операции
                Buses.MessageBus.sendMessage((int)Info.MessageCode.PROJECT_OPEN_FINISHED);
                // The flag is cleared after the open-finished message, so closing an untouched new
                // project does not prompt to save it.
                Buses.ParameterBus.setParameter("IsModelChanged", false);

                //Обновляем заголовок
                Buses.MessageBus.sendMessage((int)Info.MessageCode.UPDATE_ALL_VIEWS);

                Buses.MessageBus.sendQuery((int)Info.QueryCode.EXECUTE_AFTER_LOAD);

            });
        }
    }
}
