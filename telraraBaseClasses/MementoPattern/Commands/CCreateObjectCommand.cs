/*
 * Recreates objects from an XML snapshot. The list constructor serializes the objects at once, so
 * later changes to them are not captured. Execute passes the bytes back to the deserializer, and
 * the undo is a CRemoveObjectCommand over the same byte array.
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
    public class CCreateObjectCommand : ICommand
    {
		public CCreateObjectCommand(List<IObject> objects)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new XmlObjectListSerializer().serialize(objects, stream, null);
				_xml_data = stream.ToArray();
			}
		}
		public CCreateObjectCommand(byte[] xml_data)
		{
			_xml_data = xml_data;
		}

		public void Execute()
		{
			using (MemoryStream stream = new MemoryStream(_xml_data))
			{
				new XmlObjectListSerializer().deserialize(stream, null);
			}
		}

		public ICommand CreateUnexecuteCommand()
		{
			return new CRemoveObjectCommand(_xml_data);
		}

		/// <summary>
		/// Collects the id attribute of every element named Object at any depth, nested ones
		/// included; an element without that attribute adds null.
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

		private byte[] _xml_data = null;
	}
}
