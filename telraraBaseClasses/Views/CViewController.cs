/*
 * Loads view modules from registered folders, initializes each one, gives it the shared model and
 * links it to the UI components it names. It then relays bus messages to the views. Folders must
 * be added through addModuleFolder before initialize, because they are scanned only once, there.
 * Full updates go to every view unless locked, while cursor changes reach only CCursorView
 * subclasses.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Info;
using telrara.Model;
using telrara.Modules;
using telrara.Objects;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace telrara.Views
{
    public class CViewController : CModuleController
    {
        private bool _is_locked;
        private List<IView> _views;
        /// <summary>
        /// Static, so folders registered before any controller exists are shared by all instances.
        /// </summary>
        protected static List<string> _moduleFolders = new List<string>();
        
        public void initialize()
        {
            _model = ParameterBus.getParameter<IModel>("Model");
            _views = new List<IView>();

            // Views are loaded and activated before the subscriptions, so the handlers only see
            // views that have already been initialized.
            loadingViews();
            activateViews();
            
            MessageBus.subscribeToMessage((int)MessageCode.LOCK_UPDATE_ALL_VIEWS, onLockUpdateAllViews);
            MessageBus.subscribeToMessage((int)MessageCode.UPDATE_ALL_VIEWS, onUpdateAllViews);
            MessageBus.subscribeToMessage((int)MessageCode.CURSOR_CHANGED, onCursorChanged);
        }
        private void loadingViews()
        {
            CModuleEnumerator<IView> enumerator = new CModuleEnumerator<IView>();
            
            LogBus.Logger.Info($"Loading Views");
            
            foreach (string moduleFolder in _moduleFolders)
            {
                LogBus.Logger.Info($"Scan folder {moduleFolder}");
                
                enumerator.scanFolder(moduleFolder, _views);
            }
            
            LogBus.Logger.Info($"Views added: {_views.Count}");
        }
        public static void addModuleFolder(string folderName)
        {
            if (string.IsNullOrWhiteSpace(folderName)) return;
            
            string exeFile = string.Empty;
            
            if (Assembly.GetEntryAssembly() != null)
                exeFile = Assembly.GetEntryAssembly().Location;
            
            string exePath = Path.GetDirectoryName(exeFile);
            
            // Every occurrence of the text "exepath" is replaced with the entry executable's
            // folder, and the duplicate check runs after this replacement.
            folderName = folderName.Replace("exepath", exePath);

            if (_moduleFolders.Contains(folderName)) return;
            
            _moduleFolders.Add(folderName);
        }
        private void activateViews()
        {
            for (int i = 0; i < _views.Count; i++)
            {
                IView view = _views[i];

                if (view != null)
                {
                    // initialize runs before Model is set, so views see a null model during
                    // initialize.
                    view.initialize();
                    view.Model = _model;

                    string[] componentNames = view.getComponentNames();

                    foreach (string componentName in componentNames)
                    {
                        CQuery queryComponent = new CQuery((int)QueryCode.GET_COMPONENT_BY_NAME, "ComponentName", componentName);

                        MessageBus.sendQuery(queryComponent);
                        object component = queryComponent.getParameter<object>("Component");

                        // The queried component is passed on unchecked, and each view decides by
                        // its type whether to keep it.
                        view.linkWithControl(component);
                    }
                }
            }
        }

        private void onLockUpdateAllViews(object args)
        {
            // The message argument must be a boxed bool; anything else throws on the cast.
            _is_locked = (bool)args;
        }
        private void onUpdateAllViews(object args)
        {
            // While locked, update requests are dropped rather than queued, but cursor changes
            // still pass through.
            if(_is_locked) return;
            
            for (int i = 0; i < _views.Count; i++)
            {
                IView view = _views[i];

                if(view != null)
                    view.update();
            }
        }
        private void onCursorChanged(object args)
        {
            for (int i = 0; i < _views.Count; i++)
            {
                CCursorView view = _views[i] as CCursorView;

                if(view != null)
                    view.onCursorChanged();
            }
        }
    }
}
