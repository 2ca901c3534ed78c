/*
 * Creates an object of the class named in the query's "ClassName" parameter, using a factory built
 * once in initialize. It can also give the object a parent and a name, and it hands the result
 * back in the query's "Object" parameter.
 */
using telrara.Buses;
using telrara.Objects;
using System;


namespace telrara.Executors
{
    public class telraraCreateObjectExecutor : CExecutor
    {


        private CObjectFactory _objectFactory;

        public override void initialize()
        {
            base.initialize();
            this.addOperationCode((int)Info.QueryCode.CREATE_OBJECT);

            // The factory is created and initialized only here, so execute must run after
            // initialize.
            this._objectFactory = new CObjectFactory();
            this._objectFactory.initialize();
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            string className = query.getParameter("ClassName", string.Empty);
            IObject obj = this._objectFactory.createObject(className);
            if (obj != null)
            {
                // Change notifications stay off while the parent and name are set, and are
                // switched back on only once both are done.
                obj.IsChangeNotificationEnabled = false;
                //Выставляем предка
                if (query.isParameterExists("Parent"))
                {

                    IObject parent = query.getParameter<IObject>("Parent");
                    obj.setParent(parent);
                }

                //Выставляем имя
                if (query.isParameterExists("Name"))
                {
                    string name = query.getParameter<string>("Name");
                    obj.setName(name);
                }
                
                //Уведомление о создании
                obj.IsChangeNotificationEnabled = true;
            }

            // This is set even when the factory returned null, so the caller always finds an
            // "Object" entry, which may be null.
            query.setParameter("Object", obj);
        }

        private void loadTypes()
        {

        }
    }
}
