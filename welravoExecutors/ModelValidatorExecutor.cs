/*
 * Gives subclasses SetMemento. It resolves each given object by id in the model, keeps only those
 * still present, and posts one memento holding the unexecute form of a create command for them.
 */
using telrara.Executors;
using telrara.Model;
using telrara.Objects;
using devDept.Geometry;
using welravo.BaseClasses;
using MementoPattern;
using MementoPattern.Commands;
using welravo.Objects;
using System.Collections.Generic;
using System.Windows;

namespace welravo.Executors
{
    public class ModelValidatorExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
        }

        public override void execute(IQuery query)
        {
        }

        protected void SetMemento(List<IObject> objects)
        {
            // Models without transaction support get no memento at all.
            if (!(_model is ITransactionModel)) 
                return;

            List<IObject> validObjects = new List<IObject>();
            foreach (IObject obj in objects)
            {
                // The lookup by id returns the model's own instance, which may not be the one
                // passed in. Objects already gone from the model are skipped.
                IObject validObj = _model.getObjectById(obj.getId());
                if (validObj is null)
                    continue;
                validObjects.Add(validObj);
            }

            // When no object survives the lookup, nothing is posted.
            if(validObjects.Count > 0)
            {
                ICaretaker careTakerCreate = new CCaretaker();
                careTakerCreate.Memento = new CMemento(
                    new CCreateObjectCommand(validObjects).CreateUnexecuteCommand()
                    );
                telrara.Buses.MessageBus.sendMessage((int)telrara.Info.MessageCode.SET_MEMENTO, careTakerCreate);
            }
        }
    }
}
