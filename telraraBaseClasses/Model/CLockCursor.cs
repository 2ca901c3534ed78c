/*
 * Lets callers mute cursor-change notifications for a scope. CLockCursor turns them off on a
 * CCursor when it is created and back on when it is disposed, so it suits a using block. CCursor
 * holds the current object and publishes CURSOR_CHANGED on the message bus when that object
 * changes.
 */
using System;
namespace telrara.Model
{
    public class CLockCursor : IDisposable
    {
        private CCursor _cursor;
        public static CLockCursor Lock(ICursor cursor)
        {
            return new CLockCursor(cursor);
        }
        public CLockCursor(ICursor cursor)
        {
            // Any other ICursor implementation gives null here, which makes the lock a no-op.
            _cursor = cursor as CCursor;
            if (_cursor != null)
            {
                _cursor.enableCursorChangeMessages(false);
            }
        }
        public void Dispose()
        {
            if (_cursor != null)
            {
                _cursor.enableCursorChangeMessages(true);
            }
        }
    }

    public class CCursor : ICursor
    {
        private telrara.Objects.IObject _currentObject;
        private bool _isChangeMessageEnabled = true;
        public void enableCursorChangeMessages(bool isEnable)
        {
            _isChangeMessageEnabled = isEnable;
        }
        private void setCurrentObject(telrara.Objects.IObject obj)
        {
            // The reference is compared before it is assigned. While messages are disabled the
            // object is still replaced, and no message is sent for it later.
            bool changed = _currentObject != obj;

            _currentObject = obj;

            if (changed && _isChangeMessageEnabled)
            {
                Buses.MessageBus.sendMessage((int)Info.MessageCode.CURSOR_CHANGED, obj);
            }
        }

        public telrara.Objects.IObject Object
        {
            get
            {
                return _currentObject;
            }
            set
            {
                setCurrentObject(value);
            }
        }
    }
}
