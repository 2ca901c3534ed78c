using telrara.Common;
using telrara.Data;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace telrara.Buses
{
    /// <summary>
    /// Класс управления параметрами конфигурации
    /// </summary>
    public class ConfigBus
    {
        /// <summary>
        /// Параметры конфигурации
        /// </summary>
        protected static Dictionary<string, object> _parameters = new Dictionary<string, object>();

        /// <summary>
        /// Загрузить конфигурацию из xml файла
        /// </summary>
        /// <param name="fileName">Путь к файлу конфигурации</param>
        public static void loadConfig(string fileName)
        {
            //Если имя файла не указано, то ничего не делаем
            if (string.IsNullOrWhiteSpace(fileName))
            {
                // A blank name or a missing file returns before the clear, so the parameters
                // already in memory stay as they are.
                return;
            }

            //Если файл конфигурации не существует, то ничего не делаем
            if (!System.IO.File.Exists(fileName))
            {
                return;
            }

            //Очистить параметры конфигурации перед загрузкой из файла
            _parameters.Clear();

            // The parameters are already cleared, so any exception below ends the load silently
            // and keeps only the settings read before it. Such exceptions include bad XML, a
            // missing Settings root or a repeated name.
            try
            {
                //Загружаем данные из xml файла
                XDocument doc = XDocument.Load(fileName);

                //Получаем корневой элемент
                XElement settingsElement = doc.Element("Settings");

                //Пробегаем по всем элементам Setting, лежащих в корневом элементе Settings
                foreach (XElement element in settingsElement.Elements("Setting"))
                {
                    //Получаем значение параметра
                    string valueString = element.Value;

                    //Получаем имя элемента конфигурации
                    XAttribute nameAttribute = element.Attribute("name");

                    //Если атрибут name не задан, то элемент конфигурации считаем невалидным
                    if (nameAttribute == null)
                    {
                        continue;
                    }

                    //Получаем имя параметра
                    var name = nameAttribute.Value;

                    //Получаем тип элемента конфигурации
                    XAttribute typeAttribute = element.Attribute("type");

                    //Если атрибут type не задан, то параметр считаем строкой
                    if (typeAttribute == null)
                    {
                        // Dictionary.Add throws on a repeated name, and the outer catch then drops
                        // every later Setting in the file.
                        _parameters.Add(name, valueString);
                        continue;
                    }

                    //Получаем тип параметра
                    var type = typeAttribute.Value;

                    //Если тип - строка, то не производим никаких преобразований
                    if (type == typeof(string).FullName)
                    {
                        _parameters.Add(name, valueString);
                        continue;
                    }

                    //Если тип - double, то парсим double
                    if (type == typeof(double).FullName)
                    {
                        double d;
                        // Text that does not parse still defines the parameter, as 0.0, instead of
                        // skipping it.
                        if (CCommonFunctions.TryStrToDouble(valueString, out d))
                        {
                            _parameters.Add(name, d);
                        }
                        else
                        {
                            _parameters.Add(name, 0.0);
                        }

                        continue;
                    }

                    //Пытаемся получить Type для сериализованного объекта
                    Type typ = Type.GetType(type);

                    //Если не удалось получить тип, то сохраняем строку
                    if (typ == null)
                    {
                        // The raw string is kept, so reading it with getParameter<T> for any T
                        // other than string throws InvalidCastException.
                        _parameters.Add(name, valueString);
                        continue;
                    }

                    object parsedValue = null;

                    try
                    {
                        //Получаем метод Parse для полученного типа
                        System.Reflection.MethodInfo method = typ.GetMethod("Parse", new Type[]{typeof(string)});

                        //Если такой метод существует, то пытаемся распарсить получнную строку
                        if (method != null)
                        {
                            // For ObjectColors, Parse is invoked on a new CObjectColorList. Every
                            // other type gets a null target, which only works for a static Parse.
                            if(name == "ObjectColors")
                            {
                                parsedValue = method.Invoke(new CObjectColorList(), new object[] { valueString });
                            }
                            else
                            {
                                parsedValue = method.Invoke(null, new object[] { valueString });
                            }
                        }
                    }
                    catch (Exception)
                    {
                        if (typ != null)
                        {
                            if (typ.IsValueType == true)
                            {
                                // When Parse throws, value types fall back to their default (0,
                                // false) and reference types stay null.
                                parsedValue = Activator.CreateInstance(typ);
                            }
                        }
                    }

                    // The name is stored even when parsedValue is null, for example when the type
                    // has no Parse(string).
                    _parameters.Add(name, parsedValue);
                }
            }

            //Если произошла ошибка при загрузке, то прекращаем загрузку
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Сохранить конфигурацию в xml файл
        /// </summary>
        /// <param name="fileName">Путь к файлу конфигурации</param>
        public static void saveConfig(string fileName)
        {
            //Создаём новый документ
            XDocument xDoc = new XDocument();

            //Корневой элемент Settings
            XElement element = new XElement("Settings");

            //Добавляем его в документ
            xDoc.Add(element);

            //Добавляем все параметры конфигурации
            foreach (var p in _parameters)
            {
                var valueString = string.Empty;
                var type = string.Empty;

                // A null value is written as empty text with an empty type attribute.
                if (p.Value != null)
                {
                    // The value survives a reload only if its type's Parse accepts this ToString
                    // output. Doubles go through CCommonFunctions.TryStrToDouble instead.
                    valueString = p.Value.ToString();
                    // FullName carries no assembly name, so Type.GetType on load finds only types
                    // in mscorlib or the calling assembly. Other types come back as strings.
                    type = p.Value.GetType().FullName;
                }

                //Элемент для сохранения конфигурации
                XElement settingElement = new XElement("Setting", valueString);

                //Добавляем атрибут name элементу сохраняемого параметра
                XAttribute settingName = new XAttribute("name", p.Key);
                settingElement.Add(settingName);

                //Добавляем атрибут type элементу сохраняемого параметра
                XAttribute settingType = new XAttribute("type", type);
                settingElement.Add(settingType);

                //Добавляем полученный элемент к корневому элементу Settings
                element.Add(settingElement);
            }

            //Сохраняем файл конфигурации
            xDoc.Save(fileName);
        }

        /// <summary>
        /// Установить значение параметра конфигурации
        /// </summary>
        /// <param name="parameterName">Имя параметра</param>
        /// <param name="value">Значение параметра</param>
        public static void setParameter(string parameterName, object value)
        {
            if (string.IsNullOrWhiteSpace(parameterName))
            {
                return;
            }

            if (_parameters.ContainsKey(parameterName))
            {
                _parameters[parameterName] = value;
            }
            else
            {
                _parameters.Add(parameterName, value);
            }
        }

        /// <summary>
        /// Получить значение параметра конфигурации
        /// </summary>
        /// <typeparam name="T">Тип параметра</typeparam>
        /// <param name="parameterName">Имя параметра</param>
        /// <param name="defaultValue">Значение по умолчанию</param>
        /// <returns>Значение параметра</returns>
        public static T getParameter<T>(string parameterName, T defaultValue)
        {
            //Если указанный параметр не существует, возвращаем значение по умолчанию
            object result;
            // A null name makes TryGetValue throw ArgumentNullException. The cast is an unbox, so
            // T must match the stored type exactly. A stored double read as int throws
            // InvalidCastException, and a stored null read as a value type throws
            // NullReferenceException.
            if (!_parameters.TryGetValue(parameterName, out result))
            {
                return defaultValue;
            }

            //Возвращаем значение параметра
            return (T)result;
        }

        /// <summary>
        /// Получить значение параметра конфигурации
        /// </summary>
        /// <typeparam name="T">Тип параметра</typeparam>
        /// <param name="parameterName">Имя параметра</param>
        /// <returns>Значение параметра</returns>
        public static T getParameter<T>(string parameterName)
        {
            //Возвращаем значение параметра
            return (T)_parameters[parameterName];
        }

        /// <summary>
        /// Проверить существует ли параметр конфигурации с заданным именем
        /// </summary>
        /// <param name="parameterName">Имя параметра</param>
        /// <returns>Признак существования параметра конфигурации</returns>
        public static bool isParameterExists(string parameterName)
        {
            return _parameters.ContainsKey(parameterName);
        }

        /// <summary>
        /// Use this in a using block to change a parameter temporarily. Dispose puts back the old
        /// value, or removes the name if it did not exist before.
        /// </summary>
        public class ParameterStorage : IDisposable
        {
            private readonly string storedParameterName;
            private readonly object storedValue;
            private readonly bool isStoredParameterExists;

            public ParameterStorage(string parameterName)
            {
                storedParameterName = parameterName;
                isStoredParameterExists = isParameterExists(parameterName);
                if (isStoredParameterExists)
                {
                    // Only the reference is kept, so Dispose does not undo changes made inside a
                    // stored mutable object.
                    storedValue = _parameters[parameterName];
                }
            }

            public void Dispose()
            {
                if (isStoredParameterExists)
                {
                    setParameter(storedParameterName, storedValue);
                }
                else
                {
                    if (_parameters.ContainsKey(storedParameterName))
                    {
                        _parameters.Remove(storedParameterName);
                    }
                }
            }
        }

        public static double UIScale
        {
            get
            {
                // A loaded value needs type System.Double here. An untyped UIScale entry is stored
                // as a string, and this cast then throws.
                return getParameter("UIScale", 1.0);
            }
            set
            {
                setParameter("UIScale", value);
            }
        }

        public static double BaseFontSize
        {
            get
            {
                return 12;
            }
        }

        public static double FontSize
        {
            get
            {
                // Example: a UIScale of 1.25 gives 12 * 1.25 = 15.
                return BaseFontSize*UIScale;
            }
        }

    }
}
