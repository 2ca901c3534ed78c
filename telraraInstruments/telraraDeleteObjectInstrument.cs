/*
 * Base for a push-button instrument that deletes the current object. select does nothing unless
 * there is a current object that reports the user may delete it. It then sends a DELETE_OBJECT
 * query carrying the object and two option flags on the message bus, and afterwards announces that
 * object saving is allowed. castToParent filters candidate objects and passes through only those
 * whose isCanBeDeleted returns true.
 */
using System;
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;
using telrara.Properties;

namespace telrara.Instruments
{
    public abstract class telraraDeleteObjectInstrument : CPushButtonInstrument
    {
        // ==========
        //   События
        // ==========
        // =============
        //   Константы
        // =============
        // =============
        //   Переменные
        // =============
        // ===============================
        //   Открытые методы и свойства
        // ===============================
        public override void initialize()
        {
            base.initialize();

            // Registers two component names, one button and one menu entry, for this instrument.
            addComponentName("btnDeleteObject");
            addComponentName("mnuDeleteObject");
            setToolTip("Delete");
            setHotKeyToolTip("Delete");
            setCheckCursor(true);
        }

        public override void select()
        {
            base.select();

            IObject obj = getCurrentObject();
            if (obj == null)
            {
                return;
            }

            // An object that exists but refuses user deletion ends select with no query and no
            // save-allowed message.
            if (!obj.isCanBeDeletedByUser())
            {
                return;
            }

            // Through its parameters, the query asks for a confirmation dialog and a cursor change
            // after deletion.
            IQuery query = new CQuery((int)Info.QueryCode.DELETE_OBJECT);
            query.setParameter("Object", obj);
            query.setParameter("IsShowQueryDialog", true);
            query.setParameter("IsChangeCursorAfterDeleting", true);
            MessageBus.sendQuery(query);

            // предполагаем, что будет сохранение объекта
            MessageBus.sendMessage((int)Info.MessageCode.OBJECT_SAVE_ALLOWED, null);
        }

        // =====================================
        //   Переопределяемые методы и свойства
        // =====================================
        // приводим объект к виду, в котором его можно удалить
        protected override IObject castToParent(IObject obj)
        {
            // Null input yields null, as does an object that reports it cannot be deleted; this
            // uses isCanBeDeleted rather than the user-level check in select.
            if(obj == null)
            {
                return null;
            }

            if (!obj.isCanBeDeleted())
            {
                return null;
            }

            return obj;
        }

        // ======================
        //   Закрытые методы и свойства
        // ======================
    }
}
