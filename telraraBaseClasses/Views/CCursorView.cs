using System.Collections.Generic;
using telrara.Objects;

namespace telrara.Views
{
    public abstract class CCursorView : CView
    {
        protected List<string> _viewVisibleFileNames;
        
        public override void initialize()
        {
            base.initialize();
            _viewVisibleFileNames = new List<string>();
        }
        public virtual void onCursorChanged()
        {
            if (_viewVisibleFileNames.Count == 0) return;
            IObject obj = getCurrentObject();
            
            if (obj == null)
            {
                setControlsVisible(false);
                return;
            }
            
            if (_viewVisibleFileNames.Contains(obj.GetType().Name) && additionalVisibleCheck(obj))
            {
                setControlsVisible(true);
                return;
            }
            
            if (obj is CGroupObject)
            {
                IObject[] objs = (obj as CGroupObject).getObjects();
                bool visibleFlag = objs.Length > 0;
                
                for (int i = 0; i < objs.Length; i++)
                {
                    IObject inObj = objs[i];
                    
                    if(_viewVisibleFileNames.Contains(inObj.GetType().Name) == false)
                    {
                        visibleFlag = false;
                        break;
                    }
                }
                setControlsVisible(visibleFlag);
                return;
            }
            else
            {
                setControlsVisible(false);
            }
        }
        protected virtual bool additionalVisibleCheck(IObject obj)
        {
            return true;
        }
        protected virtual void setControlsVisible(bool isVisible)
        {
            
        }
        
        protected void addSetVisibleClassName(string className)
        {
            _viewVisibleFileNames.Add(className);
        }

    }
}
