/*
 * Groups several caretakers in a stack so they can be passed around as one. Its own Memento and
 * Originator throw InvalidOperationException on every get and set, so callers must reach the parts
 * through GetCaretakers.
 */
using telrara.Model;
using System;
using System.Collections.Generic;

namespace MementoPattern
{
	public class CCaretakerComposite : ICaretakerComposite
	{
		#region ICaretaker Members
		public IMemento Memento
		{
			get
			{
				throw new InvalidOperationException();
			}
			set
			{
				throw new InvalidOperationException();
			}
		}

		public IOriginator Originator
		{
			get
			{
				throw new InvalidOperationException();
			}
			set
			{
				throw new InvalidOperationException();
			}
		}
		#endregion // ICaretaker Members

		private Stack<ICaretaker> _caretakers = new Stack<ICaretaker>();

		public CCaretakerComposite()
		{
		}

		public CCaretakerComposite( ICaretaker caretaker )
		{
			_caretakers.Push( caretaker );
		}

		public CCaretakerComposite( Stack<ICaretaker> caretakers )
		{
			_caretakers = new Stack<ICaretaker>();
			StackHelper.PushStack( _caretakers, caretakers );
		}

		public void Add( ICaretaker caretaker )
		{
			_caretakers.Push( caretaker );
		}

		/// <summary>
		/// Returns the internal stack itself, so any change made through it changes this composite.
		/// </summary>
		public Stack<ICaretaker> GetCaretakers()
		{
			return _caretakers;
		}
	}
}
