using System;
using System.Collections.Generic;
using System.Windows;
using telrara.Executors;
using telrara.Info;

namespace telrara.Buses
{
    /// <summary>
    /// Шина сообщений. Обеспечивает коммуникацию между объектами программного комплекса "ОПМ"
    /// </summary>
    public static class MessageBus
    {
        /// <summary>
        /// Словарь подписчиков на сообщения, где Key - код сообщения, а Value - делегат, вызываемый при получении данного сообщения
        /// </summary>
        private static readonly Dictionary<int, MessageHandleDelegate> _messageHandlers = new Dictionary<int, MessageHandleDelegate>();

        /// <summary>
        /// Поместить сообщение заданного типа на шину
        /// </summary>
        /// <param name="messageCode">Код сообщения</param>
        /// <param name="message">Текст сообщения</param>
        public static void sendMessage(int messageCode, object message = null)
        {
            //Если отправляется команда на обновление всех представлений, то определяем главный и текущий потоки
            if (messageCode == (int)MessageCode.UPDATE_ALL_VIEWS)
            {
                //Main UI Thread
                int UIThread = Application.Current.Dispatcher.Thread.ManagedThreadId;

                //Current Thread
                int currentThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            }

            //Если нет обработчиков данного сообщения, то выводим сообщение в лог
            if (!_messageHandlers.ContainsKey(messageCode))
            {
                // When there are no subscribers, UPDATE_OBJECT_REPORT is dropped silently, while
                // every other code is logged as a warning.
                if (messageCode == (int)MessageCode.UPDATE_OBJECT_REPORT)
                {
                    return;
                }
                // The cast only formats the code, so a value not defined in MessageCode prints as
                // its number.
                LogBus.Logger.Warn(string.Format("Unknown messageCode: {0}", (MessageCode)messageCode));
                return;
            }

            //Обработчики данного сообщениия
            var handler = _messageHandlers[messageCode];

            //Если обработчик пустой
            if (handler == null)
            {
                LogBus.Logger.Warn(string.Format("Handler for messageCode {0} is null", (MessageCode)messageCode));
                return;
            }
            //Вызываем делегат
            handler.Invoke(message);
        }

        /// <summary>
        /// Поместить сообщение заданного типа в основном потоке
        /// </summary>
        /// <param name="messageCode">Код сообщения</param>
        /// <param name="message">Текст сообщения</param>
        public static void sendMessageInMainThread(int messageCode, object message = null)
        {
            // When no main window is available, the message is dropped without logging.
            var window = ParameterBus.getParameter<Window>("MainWindow");
            if (window == null)
            {
                return;
            }

            // Off the UI thread, the call queues itself again on the window dispatcher, where
            // CheckAccess passes and sendMessage runs. It returns before the handlers run, so the
            // caller cannot rely on their effects.
            if (!window.Dispatcher.CheckAccess())
            {
                // Dispatcher.BeginInvoke takes a Delegate, so the method group needs this explicit
                // delegate type.
                Action<int, object> receiveDelegate = new Action<int, object>(sendMessageInMainThread);
                window.Dispatcher.BeginInvoke(receiveDelegate, new object[] { messageCode, message });
            }
            else
            {
                sendMessage(messageCode, message);
            }
        }

        /// <summary>
        /// Поместить сообщение заданного типа на шину в асинхронном режиме
        /// </summary>
        /// <param name="messageCode">Код сообщения</param>
        /// <param name="message">Текст сообщения</param>
        public static void sendMessageAsync(int messageCode, object message)
        {
            //Если нет обработчиков данного сообщения, то выводим сообщение в лог
            if (!_messageHandlers.ContainsKey(messageCode))
            {
                // Unlike sendMessage, this logs UPDATE_OBJECT_REPORT without subscribers too.
                LogBus.Logger.Warn(string.Format("Unknown messageCode: {0}", (MessageCode)messageCode));
                return;
            }

            //Обработчики данного сообщениия
            var handler = _messageHandlers[messageCode];

            //Если обработчик пустой
            if (handler == null)
            {
                LogBus.Logger.Warn(string.Format("Handler for messageCode {0} is null", (MessageCode)messageCode));
                return;
            }
            // Each subscriber is started separately, so one failure does not stop the others.
            // Delegate BeginInvoke runs the handler on a thread-pool thread and is supported only
            // on .NET Framework; .NET Core throws PlatformNotSupportedException. Handlers must not
            // touch WPF objects directly.
            foreach (MessageHandleDelegate singleHandler in handler.GetInvocationList())
            {
                singleHandler.BeginInvoke(message, result =>
                {
                    try
                    {
                        // EndInvoke completes the call and rethrows the handler's exception, which
                        // is logged here instead of escaping on the pool thread.
                        singleHandler.EndInvoke(result);
                    }
                    catch (Exception exc)
                    {
                        LogBus.Logger.Error(exc.ToString());
                    }
                }, null);
            }
        }

        /// <summary>
        /// Отправить запрос на выполнение
        /// </summary>
        /// <param name="query">Запрос на выполнение</param>
        public static void sendQuery(IQuery query)
        {
            //Отправляем сообщение с кодом запроса и аргументами запроса
            sendMessage((int)MessageCode.QUERY, query);
        }

        public static void sendQueryInMainThread(IQuery query)
        {
            // This follows the same pattern as sendMessageInMainThread. A null main window drops
            // the query, and off the UI thread the query is queued again and the call returns at
            // once.
            var window = ParameterBus.getParameter<Window>("MainWindow");
            if (window == null)
            {
                return;
            }

            if (!window.Dispatcher.CheckAccess())
            {
                Action<IQuery> receiveDelegate = new Action<IQuery>(sendQueryInMainThread);
                window.Dispatcher.BeginInvoke(receiveDelegate, new object[] {query});
            }
            else
            {
                //Отправляем сообщение с кодом запроса и аргументами запроса
                sendMessage((int)MessageCode.QUERY, query);
            }
        }

        /// <summary>
        /// Отправить запрос на выполнение
        /// </summary>
        /// <param name="queryCode">Код запроса</param>
        public static void sendQuery(int queryCode)
        {
            //Создаём запрос
            CQuery query = new CQuery(queryCode);

            //Отправляем сообщение с кодом запроса и аргументами запроса
            sendMessage((int)MessageCode.QUERY, query);
        }

        /// <summary>
        /// Отправить запрос на выполнение
        /// </summary>
        /// <param name="queryCode">Код запроса</param>
        /// <param name="parameterName">Имя параметра запроса</param>
        /// <param name="parameterValue">Значение параметра запроса</param>
        public static void sendQuery(int queryCode, string parameterName, object parameterValue)
        {
            //Создаём запрос
            CQuery query = new CQuery(queryCode, parameterName, parameterValue);

            //Отправляем сообщение с кодом запроса и аргументами запроса
            sendMessage((int)MessageCode.QUERY, query);
        }

        /// <summary>
        /// Отправить запрос на выполнение и получить его результат
        /// </summary>
        /// <param name="queryCode">Код запроса</param>
        /// <param name="parameterName">Имя параметра запроса</param>
        /// <param name="parameterValue">Значение параметра запроса</param>
        /// <returns>Параметр запроса "Result"</returns>
        public static T sendQuery<T>(int queryCode, string parameterName, object parameterValue)
        {
            CQuery query = new CQuery(queryCode, parameterName, parameterValue);

            // sendMessage runs the handlers synchronously on this thread, so Result is already
            // set, if a QUERY handler sets it, when the next line reads it.
            sendMessage((int)MessageCode.QUERY, query);

            return query.getParameter<T>("Result");
        }

        /// <summary>
        /// Подписаться на сообщения заданного типа
        /// </summary>
        /// <param name="messageCode">Код сообщения</param>
        /// <param name="onMessage">Делегат вызываемый при приёме сообщения</param>
        public static object subscribeToMessage(int messageCode, Action<object> onMessage)
        {
            //Если делегат пустой, то выводим сообщение в лог
            if (onMessage == null)
            {
                LogBus.Logger.Warn("onMessage is null");
                return null;
            }

            // The wrapper returned below is the token for unsubscribeFromMessage. Passing the
            // original Action there fails the type check and only logs a warning.
            MessageHandleDelegate handler = new MessageHandleDelegate(onMessage);

            //Если коллекция обработчиков уже содержит подписчиков данного сообщения
            if (_messageHandlers.ContainsKey(messageCode))
            {
                MessageHandleDelegate handlers = _messageHandlers[messageCode];
                //Если обработчик не задан, то задаём его
                if (handlers == null)
                {
                    _messageHandlers[messageCode] = handler;
                }
                //Если обработчик задан, то добавляем его к уже существующим
                else
                {
                    // += appends, so handlers run in subscription order, and subscribing the same
                    // Action twice invokes it twice. In sendMessage, an exception in one handler
                    // skips the later ones and reaches the sender.
                    _messageHandlers[messageCode] += handler;
                }
            }
            //Коллекция обработчиков не содержит подписчиков данного сообщения, добавляем его в коллекцию
            else
            {
                _messageHandlers.Add(messageCode, handler);
            }

            return handler;
        }

        /// <summary>
        /// Отписаться от сообщения
        /// </summary>
        /// <param name="messageCode">Код сообщения</param>
        /// <param name="messageHandle">Делегат вызываемый при приёме сообщения</param>
        public static void unsubscribeFromMessage(int messageCode, object messageHandle)
        {
            //Если делегат пустой, то выводим сообщение в лог
            if (!(messageHandle is MessageHandleDelegate handler))
            {
                // Any object that is not a MessageHandleDelegate ends up here, not only null.
                LogBus.Logger.Warn("MessageHandle is null");
                return;
            }

            //Если нет обработчиков данного сообщения, то выводим сообщение в лог
            if (!_messageHandlers.ContainsKey(messageCode))
            {
                LogBus.Logger.Warn(string.Format("Unknown messageCode: {0}", (MessageCode)messageCode));
                return;
            }

            //Отпсисываемся от обработки данного сообщения

            if (_messageHandlers[messageCode] != null)
            {
                _messageHandlers[messageCode] -= handler;
            }

            //Если не осталось обработчиков, то удаляем сообщение из коллекции
            if (_messageHandlers[messageCode] == null)
            {
                // An emptied entry is removed, so later sends log it as an unknown code.
                _messageHandlers.Remove(messageCode);
            }
        }

        /// <summary>
        /// This is the type of the tokens returned by subscribeToMessage.
        /// </summary>
        public delegate void MessageHandleDelegate(object args);
    }
}
