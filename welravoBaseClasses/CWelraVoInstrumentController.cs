/*
 * Routes viewport input to one active graphic instrument at a time. After the base controller
 * activates its instruments, the ones implementing IGraphicObjectInstrument are collected. Their
 * selection events go to a shared handler that cancels every other instrument and records the new
 * selection. Key, mouse, double-click, move and overlay calls each find their target through
 * GetCurrentInstrument. That method normally returns the selection, but while the left button is
 * held with Shift or Alt it returns the translation or rotation instrument instead. Message-bus
 * subscriptions let other code return to the default instrument or select one by its type name.
 */
using welravo.Instruments;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using telrara.Instruments;
using System.Windows.Forms;
using telrara.Buses;
using telrara.Helpers;

using MouseButtons = System.Windows.Forms.MouseButtons;
using devDept.Geometry;

namespace welravo
{
    public class CWelraVoInstrumentController : CInstrumentController
    {
        /// <summary>
        /// Instrument that receives input when no hotkey override applies; it starts as the default
        /// instrument and is replaced in GraphicInstrument_OnSelectInstrument.
        /// </summary>
        IGraphicObjectInstrument _selected_instrument = null;
        readonly List<IGraphicObjectInstrument> _graphic_instruments = new List<IGraphicObjectInstrument>();

        public override void initialize()
        {
            base.initialize();
			_selected_instrument = GetDefaultInstrument();
			// A cancel message reselects the default instrument, which cancels every other graphic
			// instrument.
			MessageBus.subscribeToMessage((int)Info.WelraVoMessageCode.CANCEL_INSTRUMENT,
				(obj) => GraphicInstrument_OnSelectInstrument(GetDefaultInstrument(), true));
			// The message argument is a type name; the first collected instrument whose runtime
			// type name matches is selected, and an unknown name or a non-string argument does
			// nothing.
			MessageBus.subscribeToMessage((int)Info.WelraVoMessageCode.CREATE_OBJECT_INSTRUMENT,
				(obj) => (_graphic_instruments.Find(i => i.GetType().Name == obj as string) as IInstrument)?.select());
		}

		/// <summary>
		/// Static, so the default found by one controller is shared by all controllers in the
		/// process.
		/// </summary>
		static IGraphicObjectInstrument _default_instrument;

		IGraphicObjectInstrument GetDefaultInstrument()
		{
			// A null result is not cached: if no instrument has been collected yet or none reports
			// IsDefaultInstrument, later calls search again.
			if(_default_instrument == null)
			{
				foreach (var instrument in _graphic_instruments)
					if (instrument.IsDefaultInstrument)
					{
						_default_instrument = instrument;
						return instrument;
					}
			}
			return _default_instrument;
		}

        protected override void afteractivateInstruments()
        {
            int defaultCount = 0;
            base.afteractivateInstruments();
            foreach (var instrument in _instruments)
            {
                var graphicInstrument = instrument as IGraphicObjectInstrument;
                if (graphicInstrument != null)
                {
                    _graphic_instruments.Add(graphicInstrument);
                    if (graphicInstrument.IsDefaultInstrument)
                        defaultCount++;
                    graphicInstrument.OnSelectInstrument += GraphicInstrument_OnSelectInstrument;
					// The handler reads the field at call time, so instruments see the current
					// selection rather than the one present when they were wired.
					graphicInstrument.GetSelectedInstrumentEvent += () => _selected_instrument;
				}
            }
        }
        bool _lock_OnSelectInstrument = false;

        void GraphicInstrument_OnSelectInstrument(IGraphicObjectInstrument instrument, bool select)
        {
            // Calls that arrive while other instruments are being cancelled below return at once,
            // so a nested select or deselect cannot overwrite the selection being set.
            if (_lock_OnSelectInstrument) return;
            _lock_OnSelectInstrument = true;
            // Selecting cancels every collected instrument except the new one; deselecting falls
            // back to the default instrument without cancelling anything.
            if (select)
			{
                foreach (var i in _graphic_instruments)
					if (select && instrument != i)
					{
						i.Cancel();
					}
				_selected_instrument = instrument;
            }
            else
                _selected_instrument = GetDefaultInstrument();

            _lock_OnSelectInstrument = false;

            // Runs after the lock is released, for every collected instrument that also implements
            // IInstrument, so each one can refresh its cursor for the new selection.
            foreach (var i in _graphic_instruments)
            {
                var baseInstrument = i as IInstrument;
                if (baseInstrument == null) continue;
                else baseInstrument.onCursorChanged();
            }
        }

        public void OnKeyUp(System.Windows.Input.KeyEventArgs e)
        {
            // Control.MouseButtons gives the buttons still held. The released key becomes Shift or
            // Alt, and SystemKey is checked because WPF reports Alt through it. A key-up that ends
            // a Shift or Alt drag therefore still reaches the hotkey instrument.
            IGraphicObjectInstrument currentInstrument = GetCurrentInstrument(Control.MouseButtons, (e.Key == Key.LeftShift || e.Key == Key.RightShift) ? Keys.Shift : (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt) ? Keys.Alt : Keys.None);
            if (currentInstrument == null) return;
            currentInstrument.OnKeyUp(e);
        }

        public void OnMouseUp(System.Windows.Input.MouseEventArgs mouseEvent, MouseButton ChangedButton, Point3D mouseLocation)
        {
            // The released button is passed explicitly because after release Control.MouseButtons
            // may no longer report it, and the up event would then miss the hotkey route taken by
            // the matching down event.
            IGraphicObjectInstrument currentInstrument = GetCurrentInstrument(ChangedButton == MouseButton.Left ? MouseButtons.Left : MouseButtons.None, Control.ModifierKeys);
            if (currentInstrument == null) return;
            currentInstrument.OnMouseUp(mouseEvent, ChangedButton, mouseLocation);
        }

        /// <summary>
        ///Проставление кнопки мыши для запуска инструмента
        /// </summary>
        public void OnDoubleClick(MouseButton button, Point3D mouseLocation)
        {
            IGraphicObjectInstrument currentInstrument = GetCurrentInstrument();
            if (currentInstrument == null) return;
            currentInstrument.OnDoubleClick(button, mouseLocation);
        }

        public void OnMouseDown(System.Windows.Input.MouseEventArgs mouseEvent, MouseButton ChangedButton, Point3D mouseLocation)
        {
            IGraphicObjectInstrument currentInstrument = GetCurrentInstrument();
            // The target is resolved before cancelling. When a Shift or Alt left press picks an
            // instrument other than a non-default selection, that selection is cancelled and the
            // default restored, yet the press still goes to the hotkey instrument.
            if (_selected_instrument != currentInstrument && !IsDefaultInstrumentSelected())
            {
                _selected_instrument.Cancel();
                GraphicInstrument_OnSelectInstrument(_selected_instrument, false);
            }
            if (currentInstrument == null) return;
            currentInstrument.OnMouseDown(mouseEvent, ChangedButton, mouseLocation);
        }

        public void OnMouseMove(System.Windows.Input.MouseEventArgs mouseEvent, Point3D mouseLocation)
        {
            // Calls from other threads are re-run on the main thread, and this call waits for that
            // run to finish.
            if (!ThreadHelper.IsMainThread())
            {
                ThreadHelper.RunInMainThreadWait(() => OnMouseMove(mouseEvent, mouseLocation));
                return;
            }
            IGraphicObjectInstrument currentInstrument = GetCurrentInstrument();
            if (currentInstrument == null) return;
            currentInstrument.OnMouseMove(mouseEvent, mouseLocation);
        }

        public void OnDrawOverlay(Point3D mouseLocation)
        {
            IGraphicObjectInstrument currentInstrument = GetCurrentInstrument();
            if (currentInstrument == null) return;
            currentInstrument.DrawOverlay(mouseLocation);
        }

        public bool IsDefaultInstrumentSelected()
		{
			var ret = false;
			if (_selected_instrument != null)
				ret = _selected_instrument.IsDefaultInstrument;
			return ret;
        }

        //Словарь запоминающий хоткеи для прилипания курсора
        readonly Dictionary<string, IGraphicObjectInstrument> _cache_hot_key_instruments = new Dictionary<string, IGraphicObjectInstrument>();

        /// <summary>
        /// Example: the left button held with Shift builds the key "Left+Shift" and looks up
        /// CTranslationInstrument, while Alt builds "Left+Alt" for CRotationInstrument. A plain
        /// left press builds "Left+", which is never cached, so the selection is returned. When no
        /// instrument has the looked-up type name, the selection is returned and nothing is cached.
        /// </summary>
        IGraphicObjectInstrument GetCurrentInstrument(MouseButtons upMouse = MouseButtons.None, Keys upKey = Keys.None)
        {
            bool isClickSelectionAppend = false;
            IGraphicObjectInstrument currentInstrument = _selected_instrument;
            if (Control.MouseButtons == MouseButtons.Left || upMouse == MouseButtons.Left)
            {
                string key = MouseButtons.Left.ToString() + "+";

                string nameCurInstrument = null;
                if (Control.ModifierKeys == Keys.Shift || upKey == Keys.Shift)
                {
                    key += Keys.Shift.ToString();
                    nameCurInstrument = "CTranslationInstrument";
                }
                else if (Control.ModifierKeys == Keys.Alt || upKey == Keys.Alt)
                {
                    key += Keys.Alt.ToString();
                    nameCurInstrument = "CRotationInstrument";
                    isClickSelectionAppend = true;
                }
                // A cache hit clears the name so the type search below is skipped.
                if (_cache_hot_key_instruments.ContainsKey(key))
                {
                    currentInstrument = _cache_hot_key_instruments[key];
                    nameCurInstrument = null;
                }

                if (!String.IsNullOrEmpty(nameCurInstrument))
                {
                    foreach (var instrument in _graphic_instruments)
                    {
                        if (instrument.GetType().Name == nameCurInstrument)
                        {
                            _cache_hot_key_instruments.Add(key, instrument);
                            currentInstrument = instrument;
                            break;
                        }
                    }
                }
            }
            // The flag is written on every call, so it is true only while the Alt route is active
            // and is reset to false otherwise.
            if (currentInstrument != null) currentInstrument.IsClickSelectionAppend = isClickSelectionAppend;
            return currentInstrument;
        }
    }
}
