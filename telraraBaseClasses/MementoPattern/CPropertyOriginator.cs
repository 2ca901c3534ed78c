/*
 * Creates and restores mementos for one object property. It keeps the model, the object id and the
 * property name rather than the property itself, and looks the property up again each time it is
 * needed. Each memento carries a command that later writes back the property's text value as
 * captured.
 */
using telrara.Buses;
using telrara.Model;
using telrara.Objects;
using telrara.Utils;
using MementoPattern.Commands;
using System.Xml.Serialization;

namespace MementoPattern
{
    public class CPropertyOriginator : IOriginator
    {
        private string ObjectID { get; set; }
        private string PropertyName { get; set; }
        private IModel Model { get; set; }

        public CPropertyOriginator(IProperty property)
		{
            Model = property.LinkedObject.Model;
            ObjectID = property.LinkedObject.getId();
            PropertyName = property.Name;
        }
		/// <summary>
		/// Returns null when the object or the property can no longer be found.
		/// </summary>
		public IMemento CreateMemento()
		{
			IMemento memento = null;
			
			IProperty property = GetProperty();
			if (null != property)
				memento = new CMemento(new CObjectPropertyCommand(property));

			return memento;
		}

		private IProperty GetProperty()
		{
			IProperty property = null;
			if (null != Model)
			{
				IObject obj = Model.getObjectById(ObjectID);
				if (null != obj)
				{
					property = obj.getProperty(PropertyName);
				}
			}
			return property;
		}

		/// <summary>
		/// Only a state that is an ICommand is executed and anything else is ignored, but memento
		/// itself must not be null.
		/// </summary>
		public void SetMemento(IMemento memento)
		{
			ICommand command = memento.State as ICommand;
			command?.Execute();
		}
	}
}
