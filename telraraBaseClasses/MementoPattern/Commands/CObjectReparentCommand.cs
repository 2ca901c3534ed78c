/*
 * Puts an object back under the parent it had when the command was built. Both are resolved by id
 * when the command runs, and if either is missing, Execute does nothing.
 */
using telrara.Buses;
using telrara.Model;
using telrara.Objects;
using telrara.Project;
using System.Collections.Generic;

namespace MementoPattern.Commands
{
    public class CObjectReparentCommand : ICommand
    {
        public void Execute()
        {
            var obj = Model.getObjectById(_object_id);
            var parent = Model.getObjectById(_parent_id);
            if (null != obj && null != parent)
            {
                obj.setParent(parent);
            }
        }

        /// <summary>
        /// Records the object's current parent, so calling it before Execute gives the command that
        /// undoes it; returns null when the object is gone.
        /// </summary>
        public ICommand CreateUnexecuteCommand()
        {
            var obj = Model.getObjectById(_object_id);
            if (null != obj)
                return new CObjectReparentCommand(obj);
            return null;
        }

        public List<string> GetObjectsIDs()
        {
            return new List<string>() { _object_id};
        }

		private IModel Model { get; set; }
		private string _object_id = string.Empty;
        private string _parent_id = string.Empty;

		public CObjectReparentCommand(IObject obj)
		{
            _object_id = obj.getId();
            _parent_id = obj.getParentId();
            Model = obj.Model;
        }
    }
}
