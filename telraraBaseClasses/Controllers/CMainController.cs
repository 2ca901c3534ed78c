/*
 * Starts the application around the window it is given. It publishes program details and the
 * window on the parameter bus, loads settings, creates the model, finds executor modules in the
 * program folder, registers them by operation code, and then starts views and instruments. onQuery
 * dispatches each query arriving on the message bus to every executor registered for its code. On
 * window closing it asks whether changes are saved and may put off the close until a project save
 * finishes; it then saves settings and deletes temporary files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using telrara.Buses;
using telrara.Executors;
using telrara.Info;
using telrara.Instruments;
using telrara.Model;
using telrara.Modules;
using telrara.Objects;
using telrara.Views;

namespace telrara.Controllers
{
    /// <summary>
    /// Главный контроллер: загружает модули программы, раздаёт запросы исполнителям, запускает представления и инструменты
    /// </summary>
    public class CMainController
    {
        /// <summary>
        /// Module file names that initialize checks for in the program folder. A missing one is
        /// logged and reported in a message box, but startup goes on.
        /// </summary>
        protected List<string> _need_dlls = new List<string>();
        protected IModel _model;
        protected Window _mainWindow;

        private readonly List<IExecutor> _executors = new List<IExecutor>();
        /// <summary>
        /// Maps each operation code to the executors that declared it, in load order. One executor
        /// may be listed under several codes.
        /// </summary>
        private readonly Dictionary<int, List<IExecutor>> _executorsByCode = new Dictionary<int, List<IExecutor>>();
        private CViewController _viewController;
        private CInstrumentController _instrumentController;
        /// <summary>
        /// Set when a close is put off until the project save ends. onProjectSaveFinished then
        /// closes the window.
        /// </summary>
        private bool _isCloseAfterProjectSave;

        public CMainController(Window mainWindow)
        {
            initialize(mainWindow);
        }

        /// <summary>
        /// Папка программы, где лежат модули
        /// </summary>
        public static string ExePath => Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? typeof(CMainController).Assembly).Location);

        /// <summary>
        /// Файл настроек программы
        /// </summary>
        public static string ConfigFileName => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProgramShortName, "Settings.xml");

        private static string ProgramShortName => (Assembly.GetEntryAssembly() ?? typeof(CMainController).Assembly).GetName().Name;

        /// <summary>
        /// Called from the constructor, so an override, CreateModel and CreateInstrumentController
        /// all run before the body of a derived constructor.
        /// </summary>
        protected virtual void initialize(Window mainWindow)
        {
            _mainWindow = mainWindow;
            ParameterBus.setParameter("MainWindow", mainWindow);
            setProgramInfo();

            ConfigBus.loadConfig(ConfigFileName);

            foreach (string dll in _need_dlls)
            {
                if (!File.Exists(Path.Combine(ExePath, dll)))
                {
                    LogBus.Logger.Error($"Module {dll} not found in {ExePath}");
                    MessageBox.Show(string.Format(Properties.Resources.FileNotFoundError, dll), Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // The model has to exist before loadingExecutors runs, because it hands the model to
            // every executor.
            _model = CreateModel();
            ParameterBus.setParameter("Model", _model);

            CObjectFactory.addModuleFolder("exepath");
            // Executors are registered and onQuery is subscribed before the queries sent further
            // down, so those queries have executors to reach.
            loadingExecutors();
            MessageBus.subscribeToMessage((int)MessageCode.QUERY, onQuery);
            MessageBus.subscribeToMessage((int)MessageCode.FOCUS_CLEAR, args => System.Windows.Input.Keyboard.ClearFocus());

            CViewController.addModuleFolder("exepath");
            _viewController = new CViewController();
            _viewController.initialize();

            _instrumentController = CreateInstrumentController();
            _instrumentController.initialize();

            MessageBus.sendQuery(new CQuery((int)QueryCode.LOCALIZE_WINDOW, "Window", mainWindow));
            ParameterBus.setParameter("ProjectName", Properties.Resources.NewProject);
            MessageBus.sendQuery((int)QueryCode.CREATE_DEFAULT_OBJECTS);
            MessageBus.sendQuery((int)QueryCode.SET_CURSOR_TO_DEFAULT_OBJECT);
            ParameterBus.setParameter("IsModelChanged", false);
            MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);

            // Update checks run unless the setting is explicitly false; a missing setting counts
            // as true.
            if (ConfigBus.getParameter<bool>("IsCheckUpdatesEnabled", true))
            {
                CQuery updatesQuery = new CQuery((int)QueryCode.CHECK_UPDATES, "url", ConfigBus.getParameter("url", string.Empty));
                updatesQuery.setParameter("UpdatesUrl", ConfigBus.getParameter("UpdatesUrl", string.Empty));
                MessageBus.sendQuery(updatesQuery);
            }

            mainWindow.Closing += onMainWindowClosing;
            MessageBus.subscribeToMessage((int)MessageCode.PROJECT_SAVE_FINISHED, onProjectSaveFinished);
        }

        /// <summary>
        /// Создать модель программы
        /// </summary>
        public virtual IModel CreateModel() { return new CTransactionModel(); }

        /// <summary>
        /// Создать контроллер инструментов
        /// </summary>
        protected virtual CInstrumentController CreateInstrumentController() { return new CInstrumentController(); }

        /// <summary>
        /// Сведения о программе из сборки исполняемого файла
        /// </summary>
        private static void setProgramInfo()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(CMainController).Assembly;
            Version version = assembly.GetName().Version;
            string product = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? ProgramShortName;
            // Minor is padded to two digits, so version 3.5 gives "3.05". The minimum and maximum
            // version strings are set to the same value.
            string versionString = $"{version.Major}.{version.Minor:00}";

            ParameterBus.setParameter("ProgramName", product);
            ParameterBus.setParameter("ProgramShortName", ProgramShortName);
            ParameterBus.setParameter("ProgramVersion", version.Major);
            ParameterBus.setParameter("ProgramSubversion", version.Minor);
            ParameterBus.setParameter("ProgramBuild", version.Build);
            ParameterBus.setParameter("ProgramVersionString", versionString);
            ParameterBus.setParameter("MinProgramVersionString", versionString);
            ParameterBus.setParameter("MaxProgramVersionString", versionString);
            ParameterBus.setParameter("ProjectFileExtension", ProgramShortName.ToLowerInvariant());
        }

        private void loadingExecutors()
        {
            CModuleEnumerator<IExecutor> enumerator = new CModuleEnumerator<IExecutor>();

            LogBus.Logger.Info("Loading Executors");
            enumerator.scanFolder(ExePath, _executors);

            foreach (IExecutor executor in _executors)
            {
                executor.Model = _model;
                executor.initialize();

                foreach (int code in executor.getOperationCodes())
                {
                    // The first executor for a code creates that code's list; later ones append to
                    // it.
                    if (!_executorsByCode.TryGetValue(code, out List<IExecutor> executors))
                        _executorsByCode[code] = executors = new List<IExecutor>();
                    executors.Add(executor);
                }
            }
            LogBus.Logger.Info($"Executors added: {_executors.Count}");
        }

        /// <summary>
        /// Передать запрос исполнителям его кода (синхронно: результат читается сразу после отправки)
        /// </summary>
        private void onQuery(object args)
        {
            IQuery query = args as IQuery;
            if (query == null)
                return;

            // A query that names its own model keeps it; otherwise it works on the program model.
            if (query.Model == null)
                query.Model = _model;

            if (!_executorsByCode.TryGetValue(query.OperationCode, out List<IExecutor> executors))
            {
                LogBus.Logger.Warn($"No executor for query {query.OperationCode}");
                return;
            }

            // The loop runs over a copy of the list, so the list may change during an execute call
            // without breaking enumeration.
            foreach (IExecutor executor in executors.ToArray())
                executor.execute(query);
        }

        private void onMainWindowClosing(object sender, CancelEventArgs e)
        {
            IQuery query = new CQuery((int)QueryCode.CHECK_MODEL_CHANGES_SAVED);
            MessageBus.sendQuery(query);

            // The check may cancel the close outright, or ask to wait for a save that has started.
            // In both cases the window stays open for now.
            if (query.getParameter<bool>("IsOperationCancelled"))
            {
                e.Cancel = true;
                return;
            }
            if (query.getParameter<bool>("WaitSaveFinished"))
            {
                _isCloseAfterProjectSave = true;
                e.Cancel = true;
                return;
            }

            // The settings folder under application data may not exist yet, for example on first
            // run.
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFileName));
            ConfigBus.saveConfig(ConfigFileName);
            TempFilesBus.DeleteTempFiles();
        }

        private void onProjectSaveFinished(object args)
        {
            if (!_isCloseAfterProjectSave)
                return;

            // The flag is cleared first, so a later save without a pending close leaves the window
            // open.
            _isCloseAfterProjectSave = false;
            // Close is posted to the dispatcher rather than called here. The new close raises
            // Closing again, which repeats the saved-changes check.
            _mainWindow.Dispatcher.BeginInvoke(new Action(() => _mainWindow.Close()));
        }
    }
}
