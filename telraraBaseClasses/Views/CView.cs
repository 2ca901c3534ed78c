/*
 * Base for all views. It holds the model reference, reads and writes the model cursor's object,
 * and collects the names of UI components that the controller later resolves and passes to
 * linkWithControl.
 */
using telrara.Model;
using telrara.Modules;
using telrara.Objects;
using System.Collections.Generic;

namespace telrara.Views
{
    public abstract class CView : IView, ITelraraModule
    {
        private List<string> _componentNames;
        protected IModel _model;
        
        public abstract bool isCreatable();
        public abstract void linkWithControl(object control);
        /// <summary>
        /// Must run before addComponentName or getComponentNames, because both use the list created
        /// here.
        /// </summary>
        public virtual void initialize()
        {
            _componentNames = new List<string>();
        }
        public virtual void update()
        {
            
        }
        public string[] getComponentNames()
        {
            return _componentNames.ToArray();
        }     
        
        protected void addComponentName(string name)
        {
            // Duplicate names are skipped, so each component is linked only once.
            if (_componentNames.Contains(name)) return;
            _componentNames.Add(name);
        }
        protected void setCurrentObject(IObject currentObject)
        {
            if (_model != null)
                _model.Cursor.Object = currentObject;
        }
        protected IObject getCurrentObject()
        {
            // The model stays null until the Model property is set, and the controller sets it
            // only after initialize.
            if (_model == null) return null;
            return _model.Cursor.Object;
        }

        public IModel Model { get => _model; set => _model = value; }
    }
}
