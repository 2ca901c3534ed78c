using System.Collections.Generic;
using telrara.Objects;

namespace telrara.Views
{
    public abstract class CCursorView : CView
    {
        protected List<string> _viewVisibleClassNames;
        
        public override void initialize()
        {
            base.initialize();
            _viewVisibleClassNames = new List<string>();
        }
        public virtual void onCursorChanged()
        {
            if (_viewVisibleClassNames.Count == 0) return;
            IObject obj = getCurrentObject();
            
            if (obj == null)
            {
                setControlsVisible(false);
                return;
            }
            
            if (_viewVisibleClassNames.Contains(obj.GetType().Name) && additionalVisibleCheck(obj))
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
                    
                    if(_viewVisibleClassNames.Contains(inObj.GetType().Name) == false)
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
            _viewVisibleClassNames.Add(className);
        }

    }
}
