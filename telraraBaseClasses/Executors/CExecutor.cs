/*
 * Base for request executors. initialize resets the list of operation codes and, when no model has
 * been assigned, fetches one from the parameter bus under the name Model, with null as the
 * fallback. Subclasses then register their codes, which getOperationCodes hands out as a new
 * array, and they implement execute.
 */
using System.Collections.Generic;
using telrara.Buses;
using telrara.Model;

namespace telrara.Executors
{
    /// <summary>
    /// Базовый исполнитель запросов ПК "ОПМ"
    /// </summary>
    public abstract class CExecutor : IExecutor
    {
        protected IModel _model;
        private readonly List<int> _operationCodes = new List<int>();

        /// <summary>
        /// Инициализация: наследники вызывают base.initialize(), затем addOperationCode(...)
        /// </summary>
        public virtual void initialize()
        {
            // Clearing first lets initialize run again without keeping codes from an earlier call.
            _operationCodes.Clear();

            if (_model == null)
                _model = ParameterBus.getParameter<IModel>("Model", null);
        }

        public abstract void execute(IQuery query);

        protected void addOperationCode(int operationCode)
        {
            if (!_operationCodes.Contains(operationCode))
                _operationCodes.Add(operationCode);
        }

        public int[] getOperationCodes()
        {
            return _operationCodes.ToArray();
        }

        public IModel Model
        {
            get { return _model; }
            set { _model = value; }
        }
    }
}
