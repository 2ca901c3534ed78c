/*
 * Base for graphic create-object instruments. select raises OnSelectInstrument and then calls
 * Activate, which checks the linked toggle button, turns off the IsRiskVisible setting and
 * announces a geometry change. Cancel, and Escape through it, lead to Deactivate, which unchecks
 * the button and raises the deselect event. Mouse and double-click handlers do nothing here, and
 * subclasses must supply OnMouseUp and DrawOverlay.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using telrara.Buses;
using telrara.Info;
using telrara.Executors;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using devDept.Eyeshot;
using devDept.Geometry;
using WelraVoEyeshot;
using welravo.BaseClasses.Graphic;
using MouseButton = System.Windows.Input.MouseButton;

namespace welravo.Instruments
    {
    public abstract class CGraphicCreateObjectInstrument: CCreateObjectInstrument, IGraphicObjectInstrument
        {
        public bool IsClickSelectionAppend { get; set; } = false; 

        #region OnSelectInstrumentHandlers
        public event SelectInstrumentHandler OnSelectInstrument;
        #endregion

        #region GetSelectedGraphicInstrumentHandlers
        public event GetSelectedInstrumentHandler GetSelectedInstrumentEvent;
        #endregion

        /// <summary>
        /// When a subscriber exists it is told of the selection first. If findParent then yields
        /// null, the selection is withdrawn and Activate is skipped. With no subscriber, Activate
        /// runs without that check.
        /// </summary>
        public override void select()
            {
            if (OnSelectInstrument != null)
                {
                OnSelectInstrument(this, true);

                if (findParent() == null)
                    {
                    OnSelectInstrument(this, false);	//deselect anyway!
                    return;
                    }
                }

            Activate();
            }

        protected virtual void Activate()
            {
            var toggle_button = LinkedButton as ToggleButton;

            if (toggle_button != null)
                {
                toggle_button.IsChecked = true;
                }

            ConfigBus.setParameter("IsRiskVisible", false);

            MessageBus.sendMessage((int)Info.WelraVoMessageCode.AFTER_GEOMETRY_CHANGED);
            }

        protected virtual void Deactivate()
            {
            var toggle_button = LinkedButton as ToggleButton;

            if (toggle_button != null)
                {
                toggle_button.IsChecked = false;
                }

            OnSelectInstrument?.Invoke(this, false);
            }

        public bool IsDefaultInstrument => false;

        /// <summary>
        /// Subclasses override Cancel to reset their own state before this base call reaches
        /// Deactivate.
        /// </summary>
        public virtual void Cancel()
            {
            Deactivate();
            }

        /// <summary>
        /// Escape cancels the instrument and marks the key handled so it goes no further. It then
        /// asks every view to redraw.
        /// </summary>
        public virtual void OnKeyUp(KeyEventArgs e)
            {
            if(e.Key == Key.Escape)
                {
                Cancel();
                e.Handled = true;
                MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS);
                }
            }

        public virtual void OnDoubleClick(MouseButton button, Point3D mouseLocation)
            {

            }

        public virtual void OnMouseDown(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation)
            {

            }

        public abstract void OnMouseUp(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation);

        public virtual void OnMouseMove(MouseEventArgs mouseArgs, Point3D mouseLocation)
            {

            }

        /// <summary>
        /// Asks the single-method event for the current graphic instrument; with no subscriber the
        /// result is null.
        /// </summary>
        protected IGraphicObjectInstrument GetSelectedGraphicInstrument()
            {
            if (GetSelectedInstrumentEvent != null)
                return GetSelectedInstrumentEvent(); else
                return null;
            }

        public abstract void DrawOverlay(Point3D mouseLocation);

        }

    }
