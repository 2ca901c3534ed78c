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
                IQuery closeProjectQuery = new CQuery(Buses.Operations.FileOperations.CLOSE);
                Buses.MessageBus.sendMessage(EXECUTE_QUERY_MESSAGE, closeProjectQuery);

                //Очищаем данные
                IQuery clearTablesQuery = new CQuery(Buses.Operations.TablesOperations.CLEAR);
                Buses.MessageBus.sendMessage(EXECUTE_QUERY_MESSAGE, clearTablesQuery);

                IQuery removeAllObjectsQuery = new CQuery(Buses.Operations.Model.REMOVE_ALL_OBJECTS);
                Buses.MessageBus.sendMessage(EXECUTE_QUERY_MESSAGE, removeAllObjectsQuery);

                Buses.ParameterBus.setParameter("IsModelChanged", false);
                this._model.Cursor.Object = this._model.getFirstObject<IObject>();

                //Выполняем все сервисные операции
                Buses.MessageBus.sendMessage(Buses.Operations.ViewModel.MODEL_OPENED);

                //Обновляем заголовок
                Buses.MessageBus.sendMessage(Buses.Operations.ViewModel.UPDATE_MODEL_NAME_STRING);

                Buses.MessageBus.sendQuery(Buses.Operations.Model.OBJECTS_CHANGED);

            });
        }
    }
}
