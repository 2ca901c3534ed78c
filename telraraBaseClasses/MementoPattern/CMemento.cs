/*
 * Holds an arbitrary state object that an originator can later restore.
 */
namespace MementoPattern
{
    public class CMemento : IMemento
    {
        public object State { get; set; }
        public CMemento( object state )
		{
            State = state;
		}
    }
}
