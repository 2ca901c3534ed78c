/*
 * Declares what a model must offer to undo and redo changes, list pending undo and redo entries as
 * strings, and bracket changes in transactions.
 */
using telrara.Objects;
using MementoPattern;
using System.Collections.Generic;

namespace telrara.Model
{
    public interface ITransactionModel
    {
        void OnMemento(object obj);
        void Undo();
        void Redo();
        List<string> GetUndoList();
        List<string> GetRedoList();
        void BeginTransaction();
        void EndTransaction();
        void SetMemento(List<IObject> objects);
    }
}
