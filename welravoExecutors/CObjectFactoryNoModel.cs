/*
 * Creates objects by looking up their class name in the registered _types table and calling the
 * type's parameterless constructor through reflection. It returns null instead of throwing when
 * anything is missing or fails.
 */
namespace welravo.Executors
{
    class CObjectFactoryNoModel : telrara.Objects.CObjectFactory
    {
        public override telrara.Objects.IObject createObject(telrara.Objects.CCreateObjectArgs args)
        {
            if (args == null)
                return null;

            if (string.IsNullOrWhiteSpace(args.ClassName) || !_types.ContainsKey(args.ClassName))
                return null;

            telrara.Objects.IObject obj = null;
            try
            {
                // Any failure is swallowed and yields null: a constructor that throws, no public
                // parameterless constructor, or a type that does not implement IObject.
                obj = (telrara.Objects.IObject)System.Activator.CreateInstance(_types[args.ClassName]);
            }
            catch (System.Exception)
            {
            }

            if (obj == null)
                return null;

            return obj;
        }
    }
}
