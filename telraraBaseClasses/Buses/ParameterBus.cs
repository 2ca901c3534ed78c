using System.Collections.Generic;
using telrara.Views;
using System.Windows;

namespace telrara.Buses
{
    /// <summary>
    /// Класс управления глобальными параметрами
    /// </summary>
    public class ParameterBus
    {
        /// <summary>
        /// Именованные параметры, где ключ - это имя параметра
        /// </summary>
        protected static Dictionary<string, object> _parameters = new Dictionary<string, object>();

        /// <summary>
        /// Установить значение параметра
        /// </summary>
        /// <param name="parameterName">Имя параметра</param>
        /// <param name="value">Значение параметра</param>
        public static void setParameter(string parameterName, object value)
        {
            //Если имя параметра не указано, то ничего не делаем
            if (string.IsNullOrWhiteSpace(parameterName))
            {
                // A blank or whitespace name is dropped without notice, so a later read under that
                // name gets the default or throws.
                return;
            }

            //Если коллекция параметров содержит такой параметр, то перезаписываем значение
            if (_parameters.ContainsKey(parameterName))
            {
                // The new value may have a different type from the old one. Readers cast to their
                // own T, so a type change makes them throw InvalidCastException.
                _parameters[parameterName] = value;
            }
            //Добавляем параметр в коллекцию
            else
            {
                _parameters.Add(parameterName, value);
            }
        }

        /// <summary>
        /// Получить значение параметра
        /// </summary>
        /// <typeparam name="T">Тип параметра</typeparam>
        /// <param name="parameterName">Имя параметра</param>
        /// <param name="defaultValue">Значение по умолчанию</param>
        /// <returns>Значение параметра</returns>
        public static T getParameter<T>(string parameterName, T defaultValue)
        {
            //Если указанный параметр не существует, возвращаем значение по умолчанию
            if (!_parameters.TryGetValue(parameterName, out object result))
            {
                // A key stored with a null value is found here, so the default is not used. A
                // value-type T then fails when the null is cast.
                return defaultValue;
            }

            //Возвращаем значение параметра
            return (T)result;
        }

        /// <summary>
        /// Получить значение параметра
        /// </summary>
        /// <typeparam name="T">Тип параметра</typeparam>
        /// <param name="parameterName">Имя параметра</param>
        /// <returns>Значение параметра</returns>
        public static T getParameter<T>(string parameterName)
        {
            //Возвращаем значение параметра
            return (T)_parameters[parameterName];
        }
    }
}
