/*
 * Value checker that rejects a name already used by any object in the model held on the
 * ParameterBus; with no model, every value passes.
 */
using telrara.Buses;
using telrara.Model;
using telrara.Properties;

namespace telrara.Objects
{
    public class CStringProperyValueUniqNameChecker : IProperyValueChecker
    {
        public bool IsCorrectValue(object val)
        {
            IModel model = ParameterBus.getParameter("Model", default(IModel));
            if (model != null && model.getObjectByName(val.ToString()) != null)
                return false;
            return true;
        }

        public string GetErrorString()
        {
            return Resources.TheObjectNameMustNotBeRepeated;
        }
    }
}
