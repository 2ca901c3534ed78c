/*
 * Lets the user pick the protection manager's active zone type and adjust how solid protection
 * zones are drawn. It holds a transparency value, kept in 5% steps from 0 to 100 and edited with
 * either a slider or a text box, and an edges-visible checkbox. Both settings live in ConfigBus,
 * and each stored change asks the protection manager to refresh and sends a viewport invalidate
 * message. While the slider thumb is dragged, changes are applied at most once every 200 ms, and
 * the final value is applied when the drag ends. The edges checkbox is shown only while the zone
 * controls are visible and the active zone type is r60 or lower.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using telrara.Buses;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using System.Windows.Controls.Primitives;

namespace welravo.Views
{
    /// <summary>
    /// Логика взаимодействия для ActiveZoneTypeControl.xaml
    /// </summary>
    public partial class ActiveZoneTypeControl : StackPanel
    {
        const string TRANSPARENCY_PARAMETER = "ProtectionZoneTransparency";
        const double DEFAULT_TRANSPARENCY = 60;
        const string EDGES_VISIBLE_PARAMETER = "ProtectionZoneEdgesVisible";
        const double TRANSPARENCY_STEP = 5;

        readonly IProtectionManager _protectionManager;

        /// <summary>
        /// The property returns a deferred LINQ query, so each enumeration builds new
        /// ComboBoxItems. Each item shows the ReliabilityString text and keeps the integer ZoneType
        /// value in Tag, which is the form SelectedZone accepts.
        /// </summary>
        public IEnumerable<ComboBoxItem> ZoneTypeNames { get; } = Enum.GetValues(typeof(ZoneType)).Cast<ZoneType>().Select(x => new ComboBoxItem { Content = x.ReliabilityString(), Tag = (int)x });

        public ActiveZoneTypeControl(IProtectionManager protectionManager)
        {
            _protectionManager = protectionManager;
            InitializeComponent();

            sliderTransparency.ValueChanged += SliderValueChanged;
            // Drag start only raises the flag that SliderValueChanged uses for throttling. Drag
            // completion clears it and applies the final position, so a value skipped by the 200
            // ms throttle is not lost.
            sliderTransparency.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler((s, e) => _dragInProgress = true));
            sliderTransparency.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler((s, e) =>
            {
                _dragInProgress = false;
                SetTransparency(sliderTransparency.Value);
            }));
            tbTransparencyValue.KeyDown += TextBoxKeyDown;
            // Loads the stored transparency, or 60 if none is stored, into the slider and text.
            // When the stored value is already a multiple of 5, SetTransparency sees no change and
            // neither writes nor broadcasts.
            SetTransparency(GetTransparency());

            cbShowEdges.IsChecked = ConfigBus.getParameter(EDGES_VISIBLE_PARAMETER, true);
            cbShowEdges.Click += (s, e) =>
            {
                // The value is stored before the manager call and the invalidate message, so
                // anything they read from ConfigBus sees the new setting.
                ConfigBus.setParameter(EDGES_VISIBLE_PARAMETER, cbShowEdges.IsChecked.GetValueOrDefault());
                _protectionManager.SetSelectedEntity(true);
                MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE);
            };
        }

        /// <summary>
        /// Integer view of the manager's ActiveZoneType, matching the combo items' Tag. The setter
        /// also re-evaluates edge visibility, because that depends on the zone type.
        /// </summary>
        public int SelectedZone
        {
            get => (int)_protectionManager.ActiveZoneType;
            set
            {
                _protectionManager.ActiveZoneType = (ZoneType)value;
                UpdateShowEdgesVisibility();
            }
        }

        /// <summary>
        /// Remembered so that a later zone type change through SelectedZone can combine it with the
        /// new type in UpdateShowEdgesVisibility.
        /// </summary>
        private bool _zoneControlsVisible;
        public void SetTransparencyVisible(bool isVisible)
        {
            _zoneControlsVisible = isVisible;
            spTransparency.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            if (isVisible)
            {
                // Re-reads ConfigBus when shown, so the slider and text show the stored value
                // rather than whatever they last displayed.
                SetTransparency(GetTransparency());
            }
            UpdateShowEdgesVisibility();
        }

        /// <summary>
        /// Relies on the declared order of ZoneType: any value up to and including r60 shows the
        /// checkbox, and later values hide it.
        /// </summary>
        private void UpdateShowEdgesVisibility() => spShowEdges.Visibility = _zoneControlsVisible && _protectionManager.ActiveZoneType <= ZoneType.r60 ? Visibility.Visible : Visibility.Collapsed;

        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            // Text is cut at the first '%', or kept whole if there is none. For example, "37.4 %"
            // becomes "37.4", parses to 37.4, and SetTransparency rounds that to 35.
            var index = tbTransparencyValue.Text.IndexOf('%');
            if (index < 0) index = tbTransparencyValue.Text.Length;
            if (telrara.Common.CCommonFunctions.TryStrToDouble(tbTransparencyValue.Text.Substring(0, index).Trim(), out var value))
            {
                SetTransparency(value);
            }
            else
            {
                // Text that cannot be parsed is replaced by the stored value, so the box never
                // keeps invalid input.
                SetTransparency(GetTransparency());
            }
        }

        private void SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The text shows the rounded value at once, even when applying is throttled. For
            // example, NewValue 62.6 gives 62.6/5 = 12.52, which rounds to 13 and displays as
            // "65%".
            tbTransparencyValue.Text = Math.Round(e.NewValue / TRANSPARENCY_STEP) * TRANSPARENCY_STEP + "%";
            // Changes made outside a drag, such as clicks, keys or code, are applied every time.
            // During a drag, a change is applied only when more than 200 ms have passed since the
            // last apply.
            if (!_dragInProgress || (DateTime.Now - _lastApplyTime).TotalMilliseconds > 200)
            {
                SetTransparency(e.NewValue);
                _lastApplyTime = DateTime.Now;
            }
        }
        DateTime _lastApplyTime = DateTime.Now;
        bool _dragInProgress;

        private void SetTransparency(double value)
        {
            // Snaps to the step and clamps to 0..100. For example, 103 gives round(20.6) = 21,
            // which is 105 and clamps to 100; -3 gives round(-0.6) = -1, which is -5 and clamps to
            // 0.
            value = Math.Round(value / TRANSPARENCY_STEP) * TRANSPARENCY_STEP;
            value = Math.Min(Math.Max(value, 0), 100);
            // The comparison is against the stored value. Slider and text are still synchronised
            // when nothing changed; only storing, the manager refresh and the redraw message are
            // skipped.
            var same = Math.Abs(GetTransparency() - value) < 0.01;
            tbTransparencyValue.Text = value + "%";
            sliderTransparency.Value = value;
            if (same) return;

            // Order: store the value, let the manager refresh zone transparency, then ask the
            // viewport to redraw.
            ConfigBus.setParameter(TRANSPARENCY_PARAMETER, value);
            _protectionManager.UpdateSolidZoneTransparency();
            MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE);
        }

        /// <summary>
        /// Falls back to 60 when no value is stored.
        /// </summary>
        private double GetTransparency() => ConfigBus.getParameter<double>(TRANSPARENCY_PARAMETER, DEFAULT_TRANSPARENCY);
    }
}
