/*
 * Base for settings groups that mirror each public property to a ConfigBus parameter named after
 * that property, skipping those marked NotSerializingConfigProperty; renaming a property changes
 * its stored key.
 */
using System.Linq;
using System.Reflection;
using telrara.Buses;

namespace welravo.BaseClasses.ConfigBusBuffers
{
    public class OptionsGroup
    {
        /// <summary>
        /// Call this from a derived constructor body, after initializers have run, because each
        /// property's current value serves as the default when nothing is stored. Every unmarked
        /// property needs a setter.
        /// </summary>
        protected void Load()
        {
            var curProps = (from m in this.GetType().GetProperties()
                            where m.MemberType == MemberTypes.Property
                            where !m.CustomAttributes.Any(attr => attr.AttributeType == typeof(NotSerializingConfigProperty))
                            select m);

            foreach (var p in curProps)
            {
                var defaultValue = p.GetValue(this);
                p.SetValue(this, ConfigBus.getParameter(p.Name, defaultValue));
            }
        }
        public void Save()
        {
            var curProps = (from m in this.GetType().GetProperties()
                            where m.MemberType == MemberTypes.Property
                            where !m.CustomAttributes.Any(attr => attr.AttributeType == typeof(NotSerializingConfigProperty))
                            select m);

            foreach (var p in curProps)
                ConfigBus.setParameter(p.Name, p.GetValue(this));
        }
    }
}
