using MementoPattern;
using telrara.Buses;
using telrara.Info;
using telrara.Objects;

namespace telrara.Helpers
{
    /// <summary>
    /// Вспомогательные функции для свойств объектов
    /// </summary>
    public static class CPropertyHelper
    {
        /// <summary>
        /// Запомнить текущее значение свойства для отмены (вызывать до изменения значения).
        /// Снимок отправляется на шину сообщением SET_MEMENTO
        /// </summary>
        /// <param name="property">Свойство объекта</param>
        public static void SetMemento(IProperty property)
        {
            // Properties not attached to an object in a model are not recorded for undo.
            if (property?.LinkedObject?.Model == null)
                return;

            IMemento memento = new CPropertyOriginator(property).CreateMemento();
            // If the originator returns no snapshot, nothing is sent.
            if (memento == null)
                return;

            ICaretaker caretaker = new CCaretaker { Memento = memento };
            // Receivers of SET_MEMENTO get the caretaker that holds the snapshot.
            MessageBus.sendMessage((int)MessageCode.SET_MEMENTO, caretaker);
        }
    }
}
