/*
 * Loads instrument modules from the executable's folder, gives each one the model, initializes it
 * and links it to every main-window control it names. It then subscribes to cursor-change and
 * update messages and forwards them to every loaded instrument.
 */
using System.Collections.Generic;
using telrara.Buses;
using telrara.Controllers;
using telrara.Executors;
using telrara.Info;
using telrara.Model;
using telrara.Modules;

namespace telrara.Instruments
{
    /// <summary>
    /// Контроллер инструментов: загружает модули инструментов и связывает их с элементами управления главного окна
    /// </summary>
    public class CInstrumentController : CModuleController
    {
        protected List<IInstrument> _instruments = new List<IInstrument>();

        public virtual void initialize()
        {
            // The model must be fetched before activation, because activateInstruments assigns it
            // to each instrument before calling initialize.
            _model = ParameterBus.getParameter<IModel>("Model", null);

            loadingInstruments();
            activateInstruments();
            afteractivateInstruments();

            // Subscribing only after activation means messages sent during loading do not reach
            // the instruments.
            MessageBus.subscribeToMessage((int)MessageCode.CURSOR_CHANGED, onCursorChanged);
            MessageBus.subscribeToMessage((int)MessageCode.UPDATE_INSTRUMENTS, onUpdateInstruments);
        }

        private void loadingInstruments()
        {
            CModuleEnumerator<IInstrument> enumerator = new CModuleEnumerator<IInstrument>();
            LogBus.Logger.Info("Loading Instruments");
            enumerator.scanFolder(CMainController.ExePath, _instruments);
            LogBus.Logger.Info($"Instruments added: {_instruments.Count}");
        }

        private void activateInstruments()
        {
            foreach (IInstrument instrument in _instruments)
            {
                instrument.Model = _model;
                instrument.initialize();

                foreach (string componentName in instrument.getComponentNames())
                {
                    // The control is looked up by a bus query, and the reply is read back from the
                    // same query's Component parameter; a null reply is logged and skipped.
                    CQuery queryComponent = new CQuery((int)QueryCode.GET_COMPONENT_BY_NAME, "ComponentName", componentName);
                    MessageBus.sendQuery(queryComponent);
                    object component = queryComponent.getParameter<object>("Component");

                    if (component != null)
                        instrument.linkWithControl(component);
                    else
                        LogBus.Logger.Warn($"Component {componentName} not found");
                }

                // After linking, each instrument is synced once with the current cursor and state,
                // since the message subscriptions are made only after activation.
                instrument.onCursorChanged();
                instrument.UpdateState();
            }
        }

        /// <summary>
        /// Вызывается после загрузки и связывания всех инструментов
        /// </summary>
        protected virtual void afteractivateInstruments() { }

        private void onCursorChanged(object args)
        {
            foreach (IInstrument instrument in _instruments)
                instrument.onCursorChanged();
        }

        private void onUpdateInstruments(object args)
        {
            foreach (IInstrument instrument in _instruments)
                instrument.UpdateState();
        }
    }
}
