/*
 * Removes the objects listed in an XML snapshot by sending queries on the message bus. Its undo
 * recreates them from the same bytes through CCreateObjectCommand.
 */
using telrara.Buses;
using telrara.Model;
using telrara.Objects;
using telrara.Project;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MementoPattern.Commands
{
    public class CRemoveObjectCommand : ICommand
    {
		public CRemoveObjectCommand(byte[] xml_data)
		{
			_xml_data = xml_data;
		}

		public void Execute()
		{
            List<string> objects_ids = new List<string>();
            foreach (string id in GetObjectsIDs())
            {
                objects_ids.Add(id);
            }
            // The ids are first sent as the current object selection, but only when there are
            // some; the delete query is sent even when the list is empty.
            if(objects_ids.Count > 0)
                MessageBus.sendQuery((int)telrara.Info.QueryCode.SET_CURRENT_OBJECT, "ObjectsIDs", objects_ids);
            MessageBus.sendQuery((int)telrara.Info.QueryCode.DELETE_OBJECT, "ObjectsIDs", objects_ids);
        }

		/// <summary>
		/// Reads the id attribute of every element named Object at any depth, the same way
		/// CCreateObjectCommand does.
		/// </summary>
		public List<string> GetObjectsIDs()
		{
            var ids = new List<string>();
            using (MemoryStream stream = new MemoryStream(_xml_data))
			{
				using (XmlReader reader = XmlReader.Create(stream))
				{
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element && reader.Name == "Object")
						{
							string id = reader.GetAttribute("id");
							ids.Add(id);
						}
						else
						{
							continue;
						}
					}
				}
			}
			return ids;
		}

		public ICommand CreateUnexecuteCommand()
		{
			return new CCreateObjectCommand(_xml_data);
		}

		private byte[] _xml_data = null;
	}
}
