/*
 * Handles general model queries: clearing, creating missing default objects, setting and reading
 * the cursor, repairing the cursor after changes, restoring pointers, post-load steps, and an
 * open-file dialog. The model cursor is the shared state: several handlers assign
 * _model.Cursor.Object, and the default-object path queues its assignment on the main window's
 * dispatcher. Objects are created by sending CREATE_OBJECT queries over MessageBus, and the new
 * object is read back from the same query.
 */
using telrara.Buses;
using telrara.Info;
using telrara.Objects;
using System.Collections.Generic;
using System.Linq;
using telrara.Model;
using System.Windows;
using Microsoft.Win32;

namespace telrara.Executors
{
    public class telraraModelRoutinsExecutor : CExecutor
    {
        #region IExecutor members

        public override void initialize()
        {
            base.initialize();

            addOperationCode((int)QueryCode.CLEAR_MODEL);
            addOperationCode((int)QueryCode.CREATE_DEFAULT_OBJECTS);
            addOperationCode((int)QueryCode.SET_CURRENT_OBJECT);
            addOperationCode((int)QueryCode.GET_CURRENT_OBJECT);
            addOperationCode((int)QueryCode.SET_CURSOR_TO_VALID_OBJECT);
            addOperationCode((int)QueryCode.RESTORE_POINTERS);
            addOperationCode((int)QueryCode.EXECUTE_AFTER_LOAD);
            addOperationCode((int)QueryCode.SET_CURSOR_TO_DEFAULT_OBJECT);
            addOperationCode((int)QueryCode.OPEN_FILE);
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;
            
            int operationCode = query.OperationCode;

            switch (operationCode)
            {
                case (int)QueryCode.CLEAR_MODEL:
                    {
                        clearModel(query);
                        break;
                    }
                case (int)QueryCode.CREATE_DEFAULT_OBJECTS:
                    {
                        createDefaultObjects(query);
                        break;
                    }
                case (int)QueryCode.SET_CURRENT_OBJECT:
                    {
                        setCurrentObject(query);
                        break;
                    }
                case (int)QueryCode.GET_CURRENT_OBJECT:
                    {
                        getCurrentObject(query);
                        break;
                    }
                case (int)QueryCode.SET_CURSOR_TO_VALID_OBJECT:
                    {
                        SetCursorToValidObject(query);
                        break;
                    }
                case (int)QueryCode.RESTORE_POINTERS:
                    {
                        restorePointers(query);
                        break;
                    }
                case (int)QueryCode.EXECUTE_AFTER_LOAD:
                    {
                        executeAfterLoad(query);
                        break;
                    }
                case (int)QueryCode.SET_CURSOR_TO_DEFAULT_OBJECT:
                    {
                        setCursorToDefaultObject(query);
                        break;
                    }
                case (int)QueryCode.OPEN_FILE:
                    {
                        OpenFile(query);
                        break;
                    }
            }
        }
        #endregion

        private void clearModel(IQuery query)
        {
            _model.clear();
        }

        private void createDefaultObjects(IQuery query)
        {
            IObject lastObject = null;

            // Each entry is a class name or '|'-separated alternatives. It is created only when no
            // object of that class, or of any alternative, exists, and only the first alternative
            // is created. For "A|B": if neither exists, A is created; if B exists, nothing is. A
            // '|' at position 0 is not counted, so such an entry is used as one name.
            foreach(string objClassName in CModel.getDefaultObjectClassNames())
            {
                if (objClassName.IndexOf('|') > 0)
                {
                    string[] alternativeClassNames = objClassName.Split('|');
                    if (alternativeClassNames.All(c => Model.getFirstObjectByClassName(c) is null))
                    {
                        CreateDefaultObject(alternativeClassNames[0]);
                    }
                }
                else
                {
                    if (Model.getFirstObjectByClassName(objClassName) is null)
                    {
                        CreateDefaultObject(objClassName);
                    }
                }
            }

            // Captures lastObject, so each new object gets a parent chosen by castToParent from
            // the previously created one, which is null for the first. A failed creation sets
            // lastObject to null. Entries that already exist leave it unchanged.
            void CreateDefaultObject(string objClassName)
            {
                CQuery query = new CQuery((int)QueryCode.CREATE_OBJECT, "ClassName", objClassName);
                MessageBus.sendMessage((int)MessageCode.QUERY, query);
                // Read right after sendMessage, so this relies on the CREATE_OBJECT handler
                // filling "Object" before that call returns.
                IObject newObject = query.getParameter<IObject>("Object");
                if (newObject is not null)
                {
                    IObject parent = newObject.castToParent(lastObject);
                    newObject.setParent(parent);
                }
                lastObject = newObject;
            }
        }

        /// <summary>
        /// "Object" takes precedence over "ObjectsIDs", and a null "Object" clears the cursor. Ids
        /// without a matching object are dropped. Two or more matches become a group, one match is
        /// selected directly, and none leaves the cursor unchanged.
        /// </summary>
        private void setCurrentObject(IQuery query)
        {
            if (query.isParameterExists("Object"))
            {
                IObject obj = query.getParameter<IObject>("Object");
                _model.Cursor.Object = obj;
            }
            else if(query.isParameterExists("ObjectsIDs"))
            {
                List<string> objectsIDs = query.getParameter<List<string>>("ObjectsIDs");
                List<IObject> objs = new List<IObject>();
                foreach (string id in objectsIDs)
                {
                    IObject obj = _model.getObjectById(id);
                    if (obj is not null)
                        objs.Add(obj);
                }
                if(objs.Count > 1)
                {
                    CGroupObject groupObject = new CGroupObject(objs);
                    _model.Cursor.Object = groupObject;
                }
                if (objs.Count == 1)
                {
                    _model.Cursor.Object = objs[0];
                }
            }
        }

        private void getCurrentObject(IQuery query)
        {
            IObject currentObject = _model.Cursor.Object;
            query.setParameter("Object", currentObject);
        }

        /// <summary>
        /// If the cursor object is no longer in the model, looked up by its id, its parent is
        /// looked up by parent id, one level only. If that also fails, or there was no cursor
        /// object, the default object is selected.
        /// </summary>
        private void SetCursorToValidObject(IQuery query)
        {
            IObject currentObject = _model.Cursor.Object;
            if(currentObject is not null)
            {
                if (_model.getObjectById(currentObject.getId()) is null)
                    currentObject = _model.getObjectById(currentObject.getParentId());
            }

            if (currentObject is null)
            {
                setCursorToDefaultObject(query);
                return;
            }

            _model.Cursor.Object = currentObject;
        }

        private void restorePointers(IQuery query)
        {
            _model.restorePointers();
        }

        private void executeAfterLoad(IQuery query)
        {
            _model.executeAfterLoad();
        }

        private void setCursorToDefaultObject(IQuery query)
        {
            // If no object reports itself as the default selection, the cursor is left unchanged.
            IObject defaultObject = _model.getObjectPredicate(obj => obj.isDefaultSelectedObject());
            if(defaultObject is not null)
            {
                Window mainWindow = ParameterBus.getParameter<Window>("MainWindow");
                // BeginInvoke only queues the assignment and returns at once, so code that reads
                // the cursor immediately afterwards still sees the old value. Action<IObject>
                // selects the overload that takes the object.
                mainWindow.Dispatcher.BeginInvoke(new System.Action<IObject>(setCursorToDefaultObject), defaultObject);
            }
        }

        private void OpenFile(IQuery query)
        {
            // The dialog appears only when "FileName" is missing or blank; otherwise the query is
            // left unchanged.
            if (string.IsNullOrWhiteSpace(query.getParameter<string>("FileName")))
            {
                string openFileType = query.getParameter<string>("FileExtension", "*");
                string openFileFilter = query.getParameter<string>("Filter", null);
                string currentFilePath = string.Empty;
                string currentFileDirectory = string.Empty;
                if (!string.IsNullOrWhiteSpace(currentFilePath))
                {
                    currentFileDirectory = System.IO.Path.GetDirectoryName(currentFilePath);
                }
                OpenFileDialog openFileDialog = new OpenFileDialog();

                openFileDialog.InitialDirectory = currentFileDirectory;
                openFileDialog.FileName = currentFilePath;
                // For example, FileExtension "xml" gives DefaultExt ".xml" and Filter
                // "(.xml)|*.xml", and the default "*" gives "(.*)|*.*".
                openFileDialog.DefaultExt = "." + openFileType; 
                if (string.IsNullOrEmpty(openFileFilter))
                {
                    openFileDialog.Filter = $"(.{ openFileType })|*.{ openFileType }";
                }
                else
                {
                    openFileDialog.Filter = openFileFilter;
                }

                bool? result = openFileDialog.ShowDialog();

                // Cancelling the dialog leaves "ResultFileName" unset.
                if (result == true)
                {
                    query.setParameter("ResultFileName", openFileDialog.FileName);
                }
            }
            
        }


        /// <summary>
        /// Target of the dispatcher call queued when the default object is selected.
        /// </summary>
        private void setCursorToDefaultObject(IObject defaultObject)
        {
            _model.Cursor.Object = defaultObject;
        }
    }
}
