using System.Collections.Generic;

namespace MementoPattern
{
    /// <summary>
    /// Хранитель — получив от создателя новое состояние, сохраняет его и перенаправляет ему при получении команды
    /// </summary>
    public interface ICaretaker
    {
        /// <summary>
        /// Implementations may refuse this property. CCaretakerComposite throws on both get and
        /// set.
        /// </summary>
        IMemento Memento
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Создатель — создаёт снимок своего текущего состояния и может восстановить его значение при необходимости
    /// </summary>
    public interface IOriginator
    {
        /// <summary>
        /// Создаёт объект хранителя с текущим состоянием объекта бизнес-данных
        /// </summary>
        /// <returns>Объект хранителя с текущим состоянием объекта бизнес-данных</returns>
        IMemento CreateMemento();
        
        /// <summary>
        /// Устанавлвает объект хранителя в качестве санпшота объекта бизнес-данных
        /// </summary>
        /// <param name="memento">Объект хранителя</param>
        void SetMemento(IMemento memento);
    }


    /// <summary>
    /// Составной хранитель — объединяет несколько хранителей
    /// </summary>
    public interface ICaretakerComposite : ICaretaker
    {
        void Add(ICaretaker caretaker);
        /// <summary>
        /// In CCaretakerComposite, Add pushes onto the stack, so the caretaker added last comes out
        /// first.
        /// </summary>
        Stack<ICaretaker> GetCaretakers();
    }
}
