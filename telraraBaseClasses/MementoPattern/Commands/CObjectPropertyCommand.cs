/*
 * Sets one object property to a text value captured when the command was built. The object is
 * looked up by id in its model only when the command runs.
 */
using telrara.Model;
using telrara.Objects;
using System.Collections.Generic;

namespace MementoPattern.Commands
{
    public class CObjectPropertyCommand : ICommand
    {
        public void Execute()
        {
            // Does nothing when the object or the property no longer exists.
            IProperty property = GetProperty();
            if (null != property)
            {
                property.setValue(_property_value);
                property.onValueChangedByUser();
            }
        }

        /// <summary>
        /// Snapshots the property's value at the moment of this call, so calling it before Execute
        /// gives the command that restores the old value. Returns null when the object or property
        /// is gone.
        /// </summary>
        public ICommand CreateUnexecuteCommand()
        {
            IProperty property = GetProperty();
            if (null != property)
                return new CObjectPropertyCommand(property);
            return null;
        }

		private IProperty GetProperty()
		{
            IProperty property = null;
            var obj = Model.getObjectById(_object_id);
            if (null != obj)
                property = obj.getProperty(_property_name);
            return property;
		}

		public List<string> GetObjectsIDs()
        {
            return new List<string>() { _object_id };
        }

		private IModel Model { get; set; }
        private string _object_id = string.Empty;
        private string _property_name = string.Empty;
        private string _property_value = string.Empty;

        public CObjectPropertyCommand(IProperty property)
        {
            _object_id = property.LinkedObject.getId();
            _property_name = property.Name;
            _property_value = property.ToString();

            Model = property.LinkedObject.Model;
        }
    }
}
