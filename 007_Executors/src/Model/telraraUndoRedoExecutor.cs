using telrara.Buses;
using telrara.Info;
using telrara.Model;
using NLog;

namespace telrara.Executors
{
    public class telraraUndoRedoExecutor : CExecutor
    {
        private ITransactionModel _transactionModel;

        #region IExecutor members

        public override void initialize()
        {
            base.initialize();

            _transactionModel = _model as ITransactionModel;

            if (_transactionModel == null)
                LogBus.Logger.Warn("Model is not ITransactionModel");
            
            if (_transactionModel is null)
                return;

            addOperationCode((int)QueryCode.Undo);
            addOperationCode((int)QueryCode.Redo);
            addOperationCode((int)QueryCode.GetUndoList);
            addOperationCode((int)QueryCode.GetRedoList);

            MessageBus.subscribeToMessage((int)MessageCode.Memento, OnMemento);
        }

        private void OnMemento(object obj)
        {
            _transactionModel.OnMemento(obj);
            MessageBus.sendMessageInMainThread((int)MessageCode.SetUndoRedoAvailability);
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            switch ((QueryCode)query.OperationCode)
            {
                case QueryCode.Undo:
                    Undo();
                    MessageBus.sendMessage((int)MessageCode.Update);
                    break;
                case QueryCode.Redo:
                    Redo();
                    MessageBus.sendMessage((int)MessageCode.Update);
                    break;
                case QueryCode.GetUndoList:
                    GetUndoList(query);
                    break;
                case QueryCode.GetRedoList:
                    GetRedoList(query);
                    break;
            }
        }
        #endregion

        private void GetUndoList(IQuery query)
        {
            query.setParameter("List", _transactionModel.GetUndoList());
        }

        private void GetRedoList(IQuery query)
        {
            query.setParameter("List", _transactionModel.GetRedoList());
        }

        private void Undo()
        {
            _transactionModel.Undo();
        }

        private void Redo()
        {
            _transactionModel.Redo();
        }
    }
}
