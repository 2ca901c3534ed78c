using System;
using System.Windows;
using telrara.Objects;

namespace telrara.Executors
{
    public class telraraNewProjectExecutor : CExecutor
    {
        private const int NEW_PROJECT_OPERATION = 2;
        private const int EXECUTE_QUERY_MESSAGE = 1;

        public override void initialize()
        {
            base.initialize();
            this.addOperationCode(NEW_PROJECT_OPERATION);
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            Helpers.ThreadHelper.RunInMainThreadWait(() =>
            {

                Buses.ParameterBus.setParameter("ProjectFileName", string.Empty);
                Buses.ParameterBus.setParameter("ProjectName", Properties.Resources.NewProject);

                //Закрываем проект
                IQuery closeProjectQuery = new CQuery((int)Info.QueryCode.CLEAR_MODEL);
                Buses.MessageBus.sendMessage(EXECUTE_QUERY_MESSAGE, closeProjectQuery);

                //Очищаем данные
                IQuery clearTablesQuery = new CQuery((int)Info.QueryCode.REMOVE_ALL_RECORDS);
                Buses.MessageBus.sendMessage(EXECUTE_QUERY_MESSAGE, clearTablesQuery);

                IQuery removeAllObjectsQuery = new CQuery((int)Info.QueryCode.CLEAR_MODEL);
                Buses.MessageBus.sendMessage(EXECUTE_QUERY_MESSAGE, removeAllObjectsQuery);
                Buses.MessageBus.sendQuery((int)Info.QueryCode.CREATE_DEFAULT_OBJECTS);

                this._model.Cursor.Object = this._model.getFirstObject<IObject>();

                //Выполняем все сервисные операции
                Buses.MessageBus.sendMessage((int)Info.MessageCode.PROJECT_OPEN_FINISHED);
                Buses.ParameterBus.setParameter("IsModelChanged", false);

                //Обновляем заголовок
                Buses.MessageBus.sendMessage((int)Info.MessageCode.UPDATE_ALL_VIEWS);

                Buses.MessageBus.sendQuery((int)Info.QueryCode.EXECUTE_AFTER_LOAD);

            });
        }
    }
}
