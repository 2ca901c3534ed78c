using System.Collections.Generic;
using telrara.Model;
using telrara.Objects;
using MementoPattern;

namespace MementoPattern.Commands
{
    /// <summary>
    /// Специализированный интерфейс паттерна "хранитель", регистрирующий изменения telrara-объектов
    /// Вне подключения к шине будет выполняться Execute()
    /// При работе с моделью CTransactionModel будет выполняться BeginTransaction+Execute
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Выполнение обычного действия
        /// </summary>
        void Execute();
        /// <summary>
        /// Создание команды, выполняющей обратное действие
        /// Если объекта уже нет в модели, то возвращается NULL
        /// Если ничего не будет происходить в Execute, то возвращается NULL, чтобы не генерировать лишние пустые транзакции
        /// </summary>
        /// <returns>команда, выполняющая обратное действие, или NULL если объекта уже нет в модели</returns>
        ICommand CreateUnexecuteCommand();
        /// <summary>
        /// Получение объектов, которые создает или изменяет ICommand
        /// Используется отдельной логикой
        /// </summary>
        /// <returns></returns>
        List<string> GetObjectsIDs();
    }
}
