/*
 * Carries an operation code plus a dictionary of named parameters that a sender sets and executors
 * read back by type; the model and result code are plain properties.
 */
using System.Collections.Generic;
using telrara.Info;
using telrara.Model;

namespace telrara.Executors
{
    /// <summary>
    /// Запрос исполнителям ПК "ОПМ": код операции и именованные параметры
    /// </summary>
    public class CQuery : IQuery
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public CQuery(int operationCode)
        {
            OperationCode = operationCode;
        }

        public CQuery(int operationCode, string parameterName, object value) : this(operationCode)
        {
            setParameter(parameterName, value);
        }

        public void setParameter(string parameterName, object value)
        {
            // The indexer overwrites, so setting a name twice keeps only the last value.
            _parameters[parameterName] = value;
        }

        /// <summary>
        /// Получить параметр запроса; если параметра нет или он другого типа - значение по умолчанию типа
        /// </summary>
        public T getParameter<T>(string parameterName)
        {
            return getParameter(parameterName, default(T));
        }

        public T getParameter<T>(string parameterName, T defaultValue)
        {
            // Returns the default when the name is null or absent, or when the stored value is not
            // a T; a stored null also falls back, since null fails the type test.
            if (parameterName != null && _parameters.TryGetValue(parameterName, out object value) && value is T result)
                return result;

            return defaultValue;
        }

        public bool isParameterExists(string parameterName)
        {
            return parameterName != null && _parameters.ContainsKey(parameterName);
        }

        public int OperationCode { get; set; }

        public IModel Model { get; set; }

        public ResultCode ResultCode { get; set; }
    }
}
