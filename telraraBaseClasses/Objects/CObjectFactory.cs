/*
 * Creates model objects by short class name. Folders registered through addModuleFolder are
 * scanned in initialize for IObject implementations, and their types go into a static name-to-Type
 * map shared by every factory instance. createObject instantiates the type, runs initialize with
 * change notifications off and adds the object to the model taken from the parameter bus.
 * overrideType can replace a mapping at any time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using telrara.Modules;
using System.IO;
using System.Reflection;

namespace telrara.Objects
{
    public class CObjectFactory : CModuleController
    {
        /// <summary>
        /// Static, so registered folders and types are shared by all instances.
        /// </summary>
        protected static Dictionary<String, Type> _types = new Dictionary<string, Type>();
        protected static List<String> _moduleFolders = new List<string>();

        public void initialize()
        {
            loadObjectTypes();

            _model = Buses.ParameterBus.getParameter<Model.IModel>("Model");
        }

        public IObject createObject(String className)
        {
            CCreateObjectArgs args = new CCreateObjectArgs(className);
            return createObject(args);
        }

        public virtual IObject createObject(CCreateObjectArgs args)
        {
            if (args == null)
            {
                return null;
            }

            // A blank or unknown name is logged as an error and yields null.
            if (String.IsNullOrWhiteSpace(args.ClassName)
                || !_types.ContainsKey(args.ClassName))
            {
                var msg = "CObjectFactory. Unknown class name: " + args.ClassName;
                Buses.LogBus.Logger.Error(msg);
                return null;
            }
            IObject retVal = null;
            try
            {
                // Activator needs a public parameterless constructor; a failure is logged as a
                // warning and null is returned.
                retVal = (IObject)Activator.CreateInstance(_types[args.ClassName]);
            }
            catch (Exception e)
            {
                Buses.LogBus.Logger.Warn("CObjectFactory. Creating object error  Message: " + e.Message);
            }
            if (retVal == null)
            {
                return null;
            }
            retVal.IsChangeNotificationEnabled = false;
            retVal.initialize();
            retVal.IsChangeNotificationEnabled = true;

            // The object goes into the model only if initialize found a model on the parameter
            // bus.
            if (_model != null)
            {
                _model.addObject(retVal, true);
            }

            return retVal;
        }

        private void loadObjectTypes()
        {
            List<IObject> objectTypes = new List<IObject>();
            var moduleEnumerator = new CModuleEnumerator<IObject>();

            Buses.LogBus.Logger.Info("Load Object types");
            foreach (string folder in _moduleFolders)
            {
                Buses.LogBus.Logger.Info("Scan folder " + folder);
                moduleEnumerator.scanFolder(folder, objectTypes);
            }

            Buses.LogBus.Logger.Info("Object types loaded: " + objectTypes.Count);

            for (int i = 0; i < objectTypes.Count; i++)
            {
                var objectType = objectTypes[i];
                if (objectType == null)
                {
                    continue;
                }

                // Keyed by short type name, and the first type seen wins, so a later type with the
                // same name from another namespace is ignored.
                String className = objectType.GetType().Name;
                if (!_types.ContainsKey(className))
                {
                    _types.Add(className, objectType.GetType());
                }
            }
            Buses.LogBus.Logger.Info("Object types added: " + _types.Count);
        }

        public static void addModuleFolder(String folderName)
        {
            if (string.IsNullOrWhiteSpace(folderName))
                return;

            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                var path = Path.GetDirectoryName(entryAssembly.Location);
                // The token "exepath" is replaced by the entry assembly's directory, so
                // "exepath\Modules" becomes that directory plus "\Modules"; duplicates are checked
                // after this replacement.
                folderName = folderName.Replace("exepath", path);
            }

            if (_moduleFolders.Contains(folderName))
            {
                return;
            }

            _moduleFolders.Add(folderName);
        }

        public static void overrideType(string typeName, Type type)
        {
            // The indexer adds or overwrites without checks, unlike loadObjectTypes, which keeps
            // the first type it finds.
            _types[typeName] = type;
        }
    }
}
