/*
 * Wraps a delegate as a command. Its undo is the same instance, so undoing runs the action again,
 * and it reports no object ids.
 */
using telrara.Model;
using System;
using System.Collections.Generic;

namespace MementoPattern.Commands
{
    public class CActionCommand : ICommand
    {
        public void Execute()
        {
            // A null action makes Execute do nothing.
            if (null != _action)
                _action();
        }

		public ICommand CreateUnexecuteCommand()
		{
            return this;
		}
		public List<string> GetObjectsIDs()
        {
            return new List<string>();
		}

		private IModel Model { get; set; }
        private string _object_id = string.Empty;
        private string _property_name = string.Empty;
        private string _property_value = string.Empty;

        private Action _action;

        public CActionCommand(Action action)
        {
            _action = action;
        }
	}
}
