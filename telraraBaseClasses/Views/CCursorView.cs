/*
 * Decides whether a view's controls should be shown for the object under the model's cursor. The
 * decision rests on a list of allowed type names, which subclasses fill through
 * addSetVisibleClassName after initialize has created it. Subclasses override setControlsVisible
 * to act on the decision, and additionalVisibleCheck to narrow it for single objects.
 */
using System.Collections.Generic;
using telrara.Objects;

namespace telrara.Views
{
    public abstract class CCursorView : CView
    {
        /// <summary>
        /// Holds short type names taken from GetType().Name without the namespace, so same-named
        /// types in different namespaces match alike.
        /// </summary>
        protected List<string> _viewVisibleClassNames;
        
        public override void initialize()
        {
            base.initialize();
            _viewVisibleClassNames = new List<string>();
        }
        public virtual void onCursorChanged()
        {
            // With no names registered, the view never changes its visibility at all, not even for
            // a null object.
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
            
            // A group is shown only if it has members and every member's type name is listed.
            // additionalVisibleCheck is not applied to the members, and an empty group hides the
            // controls.
            if (obj is CGroupObject)
            {
                IObject[] groupObjects = (obj as CGroupObject).getObjects();
                bool visibleFlag = groupObjects.Length > 0;
                
                for (int i = 0; i < groupObjects.Length; i++)
                {
                    IObject groupMember = groupObjects[i];
                    
                    if(_viewVisibleClassNames.Contains(groupMember.GetType().Name) == false)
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
