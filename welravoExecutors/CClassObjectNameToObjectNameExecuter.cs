/*
 * Answers the class-name-to-object-name query: it reads "ClassName", asks a factory that is not
 * tied to a model to create an instance of that class, and writes back "ObjectName".
 */
namespace welravo.Executors
{
    public class CClassObjectNameToObjectNameExecuter : telrara.Executors.CExecutor
    {
        private telrara.Objects.CObjectFactory _objectFactory;

        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)Info.WelraVoQueryCode.CLASS_OBJECT_NAME_TO_OBJECT_NAME);

            _objectFactory = new CObjectFactoryNoModel();
            _objectFactory.initialize();
        }

        public override void execute(telrara.Executors.IQuery query)
        {
            if (query == null)
                return;

            string className = query.getParameter("ClassName", string.Empty);

            // The class name is the fallback result, so "ObjectName" is always set, even when
            // nothing can be created. An empty "ClassName" gives an empty "ObjectName".
            string objectName = className;
            telrara.Objects.IObject obj = _objectFactory.createObject(className);
            if (!(obj is null))
            {
                objectName = obj.getDefaultName();
            }

            query.setParameter("ObjectName", objectName);
        }

        private void loadTypes()
        {

        }
    }
}
