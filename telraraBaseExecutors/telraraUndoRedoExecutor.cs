/*
 * Exposes undo and redo of a model that implements ITransactionModel through queries, and stores
 * mementos from SET_MEMENTO messages in that model. If the model does not implement it, initialize
 * logs a warning and registers neither codes nor the subscription. UNDO and REDO are followed by
 * UPDATE_ALL_VIEWS, and each stored memento triggers UPDATE_INSTRUMENTS on the main thread.
 */
using telrara.Buses;
using telrara.Info;
using telrara.Model;
using NLog;

namespace telrara.Executors
{
    public class telraraUndoRedoExecutor : CExecutor
    {
        /// <summary>
        /// Null when the model is not transactional. Then no codes or subscription exist, so the
        /// handlers that use it are not registered.
        /// </summary>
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

            addOperationCode((int)QueryCode.UNDO);
            addOperationCode((int)QueryCode.REDO);
            addOperationCode((int)QueryCode.GET_UNDO_LIST);
            addOperationCode((int)QueryCode.GET_REDO_LIST);

            MessageBus.subscribeToMessage((int)MessageCode.SET_MEMENTO, OnMemento);
        }

        private void OnMemento(object obj)
        {
            // The memento is passed to the model as received. The instruments refresh goes through
            // sendMessageInMainThread.
            _transactionModel.OnMemento(obj);
            MessageBus.sendMessageInMainThread((int)MessageCode.UPDATE_INSTRUMENTS);
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            switch ((QueryCode)query.OperationCode)
            {
                case QueryCode.UNDO:
                    Undo();
                    MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS);
                    break;
                case QueryCode.REDO:
                    Redo();
                    MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS);
                    break;
                // The list queries change nothing, so they send no view refresh. Each stores
                // whatever the model returns under the "List" key.
                case QueryCode.GET_UNDO_LIST:
                    GetUndoList(query);
                    break;
                case QueryCode.GET_REDO_LIST:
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
