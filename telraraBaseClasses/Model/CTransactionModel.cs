/*
 * Keeps undo and redo history for a model as stacks of caretakers whose mementos hold commands.
 * Recorded actions reach OnMemento and go onto the undo stack, or into a composite on its top
 * while a transaction is open; CStartTransactionModel pairs BeginTransaction with EndTransaction
 * through a using block. Undo and Redo pop one entry, run its command through SetMemento and push
 * the command's inverse onto the opposite stack. The _is_undo_redo flag makes recording and
 * transaction calls ignore whatever the replayed commands trigger.
 */
using MementoPattern;
using MementoPattern.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace telrara.Model
{
    public static class StackHelper
    {
        /// <summary>
        /// Pushes src onto dst in the same order and leaves src unchanged. With A on top of B in
        /// src, the copy constructor gives a stack with B on top; popping it pushes B and then A,
        /// so A ends on top of dst.
        /// </summary>
        public static void PushStack<T>(this Stack<T> dst, Stack<T> src)
            {
                var reversedStack = new Stack<T>(src);
                while (reversedStack.Count > 0)
                    dst.Push(reversedStack.Pop());
            }
    }
    public class CStartTransactionModel : IDisposable
    {
        private ITransactionModel _transactionModel;
        public static CStartTransactionModel Transaction(IModel model)
        {
            return new CStartTransactionModel(model);
        }
        public static CStartTransactionModel Transaction(ITransactionModel transactionModel)
        {
            return new CStartTransactionModel(transactionModel);
        }
        public CStartTransactionModel(IModel model)
        {
            ITransactionModel tModel = model as ITransactionModel;
            if (tModel != null)
            {
                Init(tModel);
            }
        }
        public CStartTransactionModel(ITransactionModel transactionModel)
        {
            Init(transactionModel);
        }
        /// <summary>
        /// The cast throws for an ITransactionModel that is not a CTransactionModel. If a
        /// transaction is already open, no field is set, so a nested using block joins the outer
        /// transaction and only the outermost Dispose ends it.
        /// </summary>
        private void Init(ITransactionModel transactionModel)
        {
            if (transactionModel != null)
            {
                CTransactionModel t = (CTransactionModel)transactionModel;
                if (!t._is_composite_caretaker_enabled)
                {
                    _transactionModel = transactionModel;
                    _transactionModel.BeginTransaction();
                }
            }
        }

        public void Dispose()
        {
            if (_transactionModel != null)
            {
                _transactionModel.EndTransaction();
            }
        }
    }

    public class CTransactionModel : CModel, ITransactionModel
    {
        private Stack<ICaretaker> _undo_list = new Stack<ICaretaker>();
        private Stack<ICaretaker> _redo_list = new Stack<ICaretaker>();
        internal bool _is_composite_caretaker_enabled = false;
        private bool _is_undo_redo = false;
        private bool _is_caretakerComposite = false;
        private object _lock_undo_process = false;
        private List<telrara.Objects.IObject> changed_objects_caretakerComposite = new List<Objects.IObject>();

        public void BeginTransaction()
        {
            if (_is_undo_redo) return;
            _is_composite_caretaker_enabled = true;
            _undo_list.Push(new CCaretakerComposite());
        }

        /// <summary>
        /// An empty composite is dropped, and a composite holding one caretaker is replaced by that
        /// caretaker, so only groups of two or more stay composites.
        /// </summary>
        public void EndTransaction()
        {
            if (_is_undo_redo) return;
            _is_composite_caretaker_enabled = false;
            ICaretakerComposite caretaker = _undo_list.Peek() as ICaretakerComposite;
            if (caretaker != null)
            {
                if (caretaker.GetCaretakers().Count == 0)
                {
                    _undo_list.Pop();
                    return;
                }
                if (caretaker.GetCaretakers().Count == 1)
                {
                    _undo_list.Pop();
                    _undo_list.Push(caretaker.GetCaretakers().Pop());
                }
            }
        }

        /// <summary>
        /// During a transaction a caretaker joins the composite on top of the stack. If the stack
        /// is empty or its top is not a composite, the caretaker is pushed on its own.
        /// </summary>
        private void Add(Stack<ICaretaker> list, ICaretaker caretaker)
        {
            if (_is_composite_caretaker_enabled)
            {
                if (list.Count > 0)
                {
                    ICaretakerComposite currentCaretaker = list.Peek() as ICaretakerComposite;
                    if (currentCaretaker != null)
                    {
                        currentCaretaker.Add(caretaker);
                    }
                    else list.Push(caretaker);
                }
                else
                    list.Push(caretaker);
            }
            else
                list.Push(caretaker);
        }

        public void OnMemento(object obj)
        {
            if (_is_undo_redo) return;
            bool lockTaken = false;
            try
            {
                // TryEnter returns at once, so a caretaker that arrives while another thread holds
                // the lock is dropped rather than waited for.
                Monitor.TryEnter(_lock_undo_process, ref lockTaken);
                if (lockTaken)
                {
                    // Any new action clears the redo history, even when the caretaker is then
                    // ignored for lacking a memento.
                    _redo_list.Clear();
                    ICaretaker caretaker = obj as ICaretaker;
                    if ((caretaker != null) && (caretaker.Memento != null)) Add(_undo_list, caretaker);
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_lock_undo_process);
            }
        }

        private void MoveCaretaker(Stack<ICaretaker> src, Stack<ICaretaker> dst)
        {
            if (src.Count <= 0) return;

            ICaretaker caretaker = src.Pop();
            ICaretakerComposite composite = caretaker as ICaretakerComposite;
            if (composite != null)
            {
                // A composite is replayed child by child. The cursor object's id is captured first
                // so that the object with that id after replay can be put first in the changed
                // list.
                string lastSelectedObjectId = Cursor.Object.getId();
                var caretakers = composite.GetCaretakers();
                // While this is set, SetMemento gathers changed objects into
                // changed_objects_caretakerComposite instead of refreshing after each child, so
                // the whole group ends with a single AfterSetMemento call.
                _is_caretakerComposite = true;
                while (caretakers.Count > 0)
                {
                    Stack<ICaretaker> res = new Stack<ICaretaker>();
                    MoveCaretaker(caretakers, res);
                    // Children are popped from the top, so the one recorded last is replayed
                    // first, and each child's inverse is pushed above the previous one.
                    dst.PushStack(res);
                }
                _is_caretakerComposite = false;

                telrara.Objects.IObject selectedObject = getObjectById(lastSelectedObjectId);
                if (selectedObject != null) changed_objects_caretakerComposite.Insert(0, selectedObject);

                AfterSetMemento(changed_objects_caretakerComposite);
                changed_objects_caretakerComposite.Clear();

                telrara.Buses.MessageBus.sendMessage((int)Info.MessageCode.UPDATE_PROPERTY_VIEW, null);
                return; // No need to execute command
            }
            ICommand undoCommand = null;
            ICommand command = caretaker.Memento.State as ICommand;
            if (command != null)
            {
                // The inverse is built before SetMemento executes the command. If there is none,
                // nothing goes onto dst and this step cannot be moved back.
                undoCommand = command.CreateUnexecuteCommand();
            }
            if (undoCommand != null)
            {
                CCaretaker caretakerRedo = new CCaretaker();
                caretakerRedo.Memento = new CMemento(undoCommand);
                Add(dst, caretakerRedo);
            }
            try
            {
                // Holding the lock while the command runs makes OnMemento on other threads drop
                // anything they record in the meantime.
                Monitor.Enter(_lock_undo_process);
                if (caretaker.Memento.State is ICommand)
                {
                    SetMemento(caretaker.Memento);
                }
            }
            finally
            {
                Monitor.Exit(_lock_undo_process);
            }
            telrara.Buses.MessageBus.sendMessage((int)Info.MessageCode.UPDATE_ALL_VIEWS, null);
            telrara.Buses.MessageBus.sendMessage((int)Info.MessageCode.UPDATE_PROPERTY_VIEW, null);
        }

        public void UndoRedo(Stack<ICaretaker> src, Stack<ICaretaker> dst)
        {
            // Set for the whole move so that OnMemento, BeginTransaction and EndTransaction ignore
            // what the replayed commands trigger.
            _is_undo_redo = true;
            Stack<ICaretaker> keepers = new Stack<ICaretaker>();
            MoveCaretaker(src, keepers);
            // Several inverses from one composite are wrapped in a new composite, so the next Undo
            // or Redo moves them back as one step. Zero or one inverse is pushed as it is.
            if (keepers.Count > 1)
            {
                dst.Push(new CCaretakerComposite(keepers));
            }
            else
                dst.PushStack(keepers);
            _is_undo_redo = false;
        }

        public void Undo()
        {
            UndoRedo(_undo_list, _redo_list);
        }

        public void Redo()
        {
            UndoRedo(_redo_list, _undo_list);
        }

        private List<string> GetUndoRedoList(Stack<ICaretaker> list)
        {
            List<string> res = new List<string>();
            // Stack enumeration starts at the top, so the most recent entry comes first.
            foreach (ICaretaker caretaker in list)
            {
                string s;
                ICaretakerComposite composite = caretaker as ICaretakerComposite;
                if (composite != null)
                {
                    s = string.Format("Commands {0}", composite.GetCaretakers().Count);
                }
                else
                {
                    s = caretaker.ToString();
                }
                res.Add(s);
            }
            return res;
        }

        public List<string> GetUndoList()
        {
            return GetUndoRedoList(_undo_list);
        }

        public List<string> GetRedoList()
        {
            return GetUndoRedoList(_redo_list);
        }

        protected override void BeforeClear()
        {
            base.BeforeClear();
            _undo_list.Clear();
            _redo_list.Clear();
        }

        public void SetMemento(IMemento memento)
        {
            // Objects are looked up after the command has run, and ids that no longer resolve are
            // left out.
            List<telrara.Objects.IObject> changed_objects = new List<telrara.Objects.IObject>();
            ICommand action = memento.State as ICommand;
            if (action != null)
            {
                action.Execute();
                foreach (string id in action.GetObjectsIDs())
                {
                    telrara.Objects.IObject obj = getObjectById(id);
                    if (obj != null) changed_objects.Add(obj);
                }
            }
            if (!_is_caretakerComposite)
                AfterSetMemento(changed_objects);
            else
                changed_objects_caretakerComposite.AddRange(changed_objects);
        }

        /// <summary>
        /// Records a reversible creation for the listed objects that exist in the model, found by
        /// id. The caretaker holds the inverse of a create command and is published with
        /// SET_MEMENTO rather than pushed directly; nothing is sent if no id resolves.
        /// </summary>
        public void SetMemento(List<telrara.Objects.IObject> objects)
        {
            List<telrara.Objects.IObject> result = new List<Objects.IObject>();
            foreach (var source in objects)
            {
                telrara.Objects.IObject obj = getObjectById(source.getId());
                if (obj != null)
                    result.Add(obj);
            }
            if (result.Count > 0)
            {
                ICaretaker caretaker = new CCaretaker();
                caretaker.Memento = new CMemento(new CCreateObjectCommand(result).CreateUnexecuteCommand());
                telrara.Buses.MessageBus.sendMessage((int)Info.MessageCode.SET_MEMENTO, caretaker);
            }
        }

        /// <summary>
        /// The base version ignores changed_objects and only asks for pointers to be restored and
        /// views to be redrawn.
        /// </summary>
        public virtual void AfterSetMemento(List<telrara.Objects.IObject> changed_objects)
        {
            telrara.Buses.MessageBus.sendQuery((int)Info.QueryCode.RESTORE_POINTERS);
            telrara.Buses.MessageBus.sendMessage((int)Info.MessageCode.UPDATE_ALL_VIEWS, null);
        }
    }
}
