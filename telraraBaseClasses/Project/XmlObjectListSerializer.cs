/*
 * Saves a list of objects with their properties to XML and recreates objects from such XML. Each
 * object becomes an Object element carrying its type name, id and parent id, with one Property
 * element per property holding its text. Reading walks the XML and builds an object for each
 * Object element, through the factory given to the constructor or a create-object query on the
 * message bus. Each following Property is then set on the most recently built object. Classes
 * marked with NotSerializingClassAttribute are left out when writing and dropped when reading.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace telrara.Project
{
    /// <summary>
    /// Сериализатор списка объектов в виде xml тегов
    /// </summary>
    public class XmlObjectListSerializer : ObjectListSerializer
    {
        /// <summary>
        /// When null, as after the parameterless constructor, objects are created through the
        /// message bus instead.
        /// </summary>
        private readonly CObjectFactory _objectFactory;

        public XmlObjectListSerializer() { }

        public XmlObjectListSerializer(CObjectFactory objectFactory)
        {
            _objectFactory = objectFactory;
        }

        public override void deserialize(System.IO.Stream stream, Action<int> progressCallback)
        {
            if (stream == null)
                return;

            // Holds only the latest object, so later Property elements are applied to it; the
            // objects built are not collected here, and if the last Object could not be created
            // its properties are read and discarded.
            IObject newObject = null;
            int lastProgress = 0;

            using (XmlReader reader = XmlReader.Create(stream))
            {
                // Пока есть что читать...
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        // ...попался открывающий тег...
                        case XmlNodeType.Element:
                            {
                                switch (reader.Name)
                                {
                                    // ...это объект...
                                    case "Object":
                                        {
                                            // десериализуем
                                            newObject = deserializeObject(reader);

                                            // Progress follows the stream position, which the
                                            // XmlReader advances in buffered blocks, so it can run
                                            // ahead of the element being read.
                                            long currentPos = stream.Position;
                                            long fileLen = stream.Length;

                                            int progress = (int)(((float)currentPos / (float)fileLen) * 100);

                                            if (lastProgress != progress && progressCallback != null)
                                            {
                                                progressCallback(progress);
                                                lastProgress = progress;
                                            }
                                        }
                                        break;

                                    // ...или свойство.
                                    case "Property":
                                        {
                                            // десериализуем
                                            deserializeProperty(newObject, reader);
                                        }
                                        break;
                                }
                                break;
                            }
                    }
                }
            }
        }

        public override void serialize(List<IObject> objects, System.IO.Stream stream, Action<int> progressCallback)
        {
            if (objects == null)
                return;

            if (stream == null)
                return;

            XmlWriterSettings settings = new XmlWriterSettings();
            // Output is indented; disposing the writer leaves the stream open, since
            // XmlWriterSettings.CloseOutput defaults to false.
            settings.Indent = true;

            int lastProgress = 0;

            // Открываем поток для записи
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartElement("Objects");

                int totalObjects = objects.Count;

                for(int i = 0; i < objects.Count; ++i)
                {
                    serializeObject(objects[i], writer);

                    // Progress counts objects handled, skipped ones included; with three objects
                    // the callback gets 33, 66 and 100.
                    int progress = (int)(((float)(i + 1) / (float)totalObjects) * 100);
                    if (lastProgress != progress && progressCallback != null)
                    {
                        progressCallback(progress);
                        lastProgress = progress;
                    }
                }

                writer.WriteEndElement();

                writer.Flush();
            }
        }

        #region deserialize

        /// <summary>
        /// Десериализация объекта
        /// </summary>
        /// <param name="reader">Поток для чтения</param>
        /// <returns>Десериализованный объект или null, если десериализовать не удалось</returns>
        private IObject deserializeObject(XmlReader reader)
        {
            if (reader == null)
                return null;

            string type = reader.GetAttribute("type");
            string id = reader.GetAttribute("id");
            string parentId = reader.GetAttribute("parentId");

            // The type holds the short class name written by serializeObject, without namespace.
            var newObject = createObjectByClassName(type);

            if (newObject != null)
            {
                // Objects of a marked class are not kept, so their Property elements are discarded
                // too.
                if (newObject.GetType().GetTypeInfo().CustomAttributes.Any( (attr) => attr.AttributeType == typeof(NotSerializingClassAttribute)))
                    return null;

                // id and parentId are set as read; an empty parentId is what serializeObject
                // writes for an object without a parent.
                newObject.setId(id);
                newObject.setParentId(parentId);
            }

            return newObject;
        }

        /// <summary>
        /// Десериализация свойства
        /// </summary>
        /// <param name="obj">Объект, которому принадлежит это свойство</param>
        /// <param name="reader">Поток для чтения</param>
        private void deserializeProperty(IObject obj, XmlReader reader)
        {
            string name = reader.GetAttribute("name");
            string type = reader.GetAttribute("type");

            // Consumes the whole Property element, end tag included, and returns its text.
            string value = reader.ReadElementContentAsString();

            if (obj != null)
            {
                // Notifications are off while the value is set, and are set back to true
                // afterwards whatever they were before.
                obj.IsChangeNotificationEnabled = false;

                obj.setPropertyValue(name, value);

                obj.IsChangeNotificationEnabled = true;
            }
        }
        #endregion

        #region serialize
        /// <summary>
        /// Сериализация объекта
        /// </summary>
        /// <param name="obj">Объект, который надо сериализовать</param>
        /// <param name="writer">Поток для записи</param>
        private void serializeObject(IObject obj, XmlWriter writer)
        {
            if (obj == null)
                return;

            if (writer == null)
                return;

            // Objects of a marked class produce no element at all.
            if (obj.GetType().GetTypeInfo().CustomAttributes.Any((attr) => attr.AttributeType == typeof(NotSerializingClassAttribute)))
                return ;

            writer.WriteStartElement("Object");
            // Only the short type name is stored, and createObjectByClassName receives it on load.
            writer.WriteAttributeString("type", obj.GetType().Name);
            writer.WriteAttributeString("id", obj.getId());

            // родителя у объекта может не быть - тогда пишется пустой идентификатор
            var parent = obj.getParent();
            if( parent != null )
                writer.WriteAttributeString("parentId", parent.getId());
            else
                writer.WriteAttributeString("parentId", string.Empty);

            // Сериализуем его свойства
            foreach (var p in obj.getProperties())
            {
                // Every property is written as its ToString text, which deserializeProperty later
                // passes back to setPropertyValue.
                serializeProperty(p, writer);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Сериализация свойства
        /// </summary>
        /// <param name="property">Свойство</param>
        /// <param name="writer">Поток для записи</param>
        private void serializeProperty(IProperty property, XmlWriter writer)
        {
            if (property == null)
                return;

            writer.WriteStartElement("Property");
            writer.WriteAttributeString("name", property.Name);
            writer.WriteAttributeString("type", property.GetType().Name);

            writer.WriteValue(property.ToString());

            writer.WriteEndElement();
        }
        #endregion

        private IObject createObjectByClassName(string className)
        {
            // With a factory the object comes from it; otherwise a CREATE_OBJECT query on the bus
            // carries the class name, and whatever its handler puts in the Object parameter is
            // returned.
            if (_objectFactory != null)
                return _objectFactory.createObject( className );

            CQuery createObjQuery = new CQuery((int)Info.QueryCode.CREATE_OBJECT);
            createObjQuery.setParameter("ClassName", className);

            MessageBus.sendQuery(createObjQuery);
            return createObjQuery.getParameter<IObject>("Object");
        }
    }
}
