/*
 * Editable, change-notifying copy of the settings held by the model's first IFactory. The
 * constructor copies the listed properties from that factory by reflection, and Save writes them
 * back. Each zone's calculate flag is tied to its report flag, so turning a calculate flag off
 * also clears its report flag. When there is no model or no factory, nothing is copied and every
 * value stays at its default.
 */
using telrara.Buses;
using telrara.Model;
using welravo.BaseClasses.Graphic;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace welravo.BaseClasses.ConfigBusBuffers
{
    public class OptionsGroupStoredInProject : INotifyPropertyChanged
    {
        private bool _isCalculateRDA;
        private bool _isCalculateRDB;
        private bool _isCalculateSO9;
        private bool _isCalculateSO99;
        private bool _isCalculateSO999;
        private bool _isCalculateSphere20;
        private bool _isCalculateSphere30;
        private bool _isCalculateSphere45;
        private bool _isCalculateSphere60;
        private bool _reportIsIncludeCalculationRDA;
        private bool _reportIsIncludeCalculationRDB;
        private bool _reportIsIncludeCalculationSO9;
        private bool _reportIsIncludeCalculationSO99;
        private bool _reportIsIncludeCalculationSO999;
        private bool _reportIsIncludeCalculationSphere20;
        private bool _reportIsIncludeCalculationSphere30;
        private bool _reportIsIncludeCalculationSphere45;
        private bool _reportIsIncludeCalculationSphere60;
        /// <summary>
        /// Backing field for ReportImagesResolution; it stays 0 until the setter runs, for example
        /// when no factory was found.
        /// </summary>
        private double _resolution;

        /// <summary>
        /// Property names copied both ways between IFactory and this class, matched by name. A name
        /// missing on either side is skipped silently, so a new option needs a property of the same
        /// name in both types and an entry here.
        /// </summary>
        readonly string[] propNamesToSave = new[]
        {
            nameof(ReportCoordinatorPost),
            nameof(ReportCoordinatorName),
            nameof(IsCalculateTripleRods),
            nameof(IsCalculateRDA),
            nameof(IsCalculateRDB),
            nameof(IsCalculateSO9),
            nameof(IsCalculateSO99),
            nameof(IsCalculateSO999),
            nameof(IsCalculateSphere20),
            nameof(IsCalculateSphere30),
            nameof(IsCalculateSphere45),
            nameof(IsCalculateSphere60),
            nameof(ReportIsIncludeCalculationRDA),
            nameof(ReportIsIncludeCalculationRDB),
            nameof(ReportIsIncludeCalculationSO9),
            nameof(ReportIsIncludeCalculationSO99),
            nameof(ReportIsIncludeCalculationSO999),
            nameof(ReportIsIncludeCalculationSphere20),
            nameof(ReportIsIncludeCalculationSphere30),
            nameof(ReportIsIncludeCalculationSphere45),
            nameof(ReportIsIncludeCalculationSphere60),
            nameof(ReportIsIncludeSinglesVisualization3D),
            nameof(ReportIsIncludeSinglesVisualization2D),
            nameof(ReportImagesAspectRatio),
            nameof(ReportImagesResolution),
            nameof(ReportIsIncludeGraphics),
            nameof(ReportIsIncludeDocsOfSoftware)
        };

        public OptionsGroupStoredInProject()
        {
            // The model is fetched from ParameterBus under the "Model" key, and only its first
            // IFactory object is used.
            IModel curModel = ParameterBus.getParameter<IModel>("Model");
            if (curModel?.getFirstObject<IFactory>() is IFactory curFactory)
            {
                // Name and address are copied directly, outside the reflective loop.
                FactoryName    = curFactory.Name;
                FactoryAddress = curFactory.Address;

                foreach (var propertyName in propNamesToSave)
                {
                    // Each value found is assigned through this class's own setter, so
                    // ReportImagesResolution is clamped and the calculate flags raise
                    // notifications.
                    var prop = typeof(IFactory).GetProperty(propertyName);
                    if (prop == null) continue;
                    var selfProp = this.GetType().GetProperty(propertyName);
                    if (selfProp == null) continue;
                    object val =  prop.GetValue(curFactory);
                    selfProp.SetValue(this, val);
                }

                // The loop assigns report flags after their calculate flags, so a factory with RDA
                // off but its RDA report flag on would otherwise keep that report flag on.
                DisableReportForUncalculatedZones();
            }
        }

        /// <summary>
        /// Clears each report flag whose zone is not calculated and leaves the report flags of
        /// calculated zones untouched.
        /// </summary>
        void DisableReportForUncalculatedZones()
        {
            if (!IsCalculateRDA) ReportIsIncludeCalculationRDA = false;
            if (!IsCalculateRDB) ReportIsIncludeCalculationRDB = false;
            if (!IsCalculateSO9) ReportIsIncludeCalculationSO9 = false;
            if (!IsCalculateSO99) ReportIsIncludeCalculationSO99 = false;
            if (!IsCalculateSO999) ReportIsIncludeCalculationSO999 = false;
            if (!IsCalculateSphere20) ReportIsIncludeCalculationSphere20 = false;
            if (!IsCalculateSphere30) ReportIsIncludeCalculationSphere30 = false;
            if (!IsCalculateSphere45) ReportIsIncludeCalculationSphere45 = false;
            if (!IsCalculateSphere60) ReportIsIncludeCalculationSphere60 = false;
        }

        public bool IsCalculateTripleRods { get; set; }

        /// <summary>
        /// Shared setter for the nine calculate flags. It stores the value and announces the
        /// calling property; if the flag is turned off while its report flag is on, it clears the
        /// report flag and announces that too. Turning a flag back on does not restore its report
        /// flag, and notifications are raised even when the value is unchanged.
        /// </summary>
        void SetCalculateZone(ref bool field, bool value, ref bool reportField, string reportPropertyName, [CallerMemberName] string name = null)
        {
            field = value;
            OnPropertyChanged(name);
            if (!value & reportField)
            {
                reportField = false;
                OnPropertyChanged(reportPropertyName);
            }
        }

        public bool IsCalculateRDA { get => _isCalculateRDA; set => SetCalculateZone(ref _isCalculateRDA, value, ref _reportIsIncludeCalculationRDA, nameof(ReportIsIncludeCalculationRDA)); }
        public bool IsCalculateRDB { get => _isCalculateRDB; set => SetCalculateZone(ref _isCalculateRDB, value, ref _reportIsIncludeCalculationRDB, nameof(ReportIsIncludeCalculationRDB)); }
        public bool IsCalculateSO9 { get => _isCalculateSO9; set => SetCalculateZone(ref _isCalculateSO9, value, ref _reportIsIncludeCalculationSO9, nameof(ReportIsIncludeCalculationSO9)); }
        public bool IsCalculateSO99 { get => _isCalculateSO99; set => SetCalculateZone(ref _isCalculateSO99, value, ref _reportIsIncludeCalculationSO99, nameof(ReportIsIncludeCalculationSO99)); }
        public bool IsCalculateSO999 { get => _isCalculateSO999; set => SetCalculateZone(ref _isCalculateSO999, value, ref _reportIsIncludeCalculationSO999, nameof(ReportIsIncludeCalculationSO999)); }
        public bool IsCalculateSphere20 { get => _isCalculateSphere20; set => SetCalculateZone(ref _isCalculateSphere20, value, ref _reportIsIncludeCalculationSphere20, nameof(ReportIsIncludeCalculationSphere20)); }
        public bool IsCalculateSphere30 { get => _isCalculateSphere30; set => SetCalculateZone(ref _isCalculateSphere30, value, ref _reportIsIncludeCalculationSphere30, nameof(ReportIsIncludeCalculationSphere30)); }
        public bool IsCalculateSphere45 { get => _isCalculateSphere45; set => SetCalculateZone(ref _isCalculateSphere45, value, ref _reportIsIncludeCalculationSphere45, nameof(ReportIsIncludeCalculationSphere45)); }
        public bool IsCalculateSphere60 { get => _isCalculateSphere60; set => SetCalculateZone(ref _isCalculateSphere60, value, ref _reportIsIncludeCalculationSphere60, nameof(ReportIsIncludeCalculationSphere60)); }

        /// <summary>
        /// These and the other auto-properties below raise no PropertyChanged when assigned.
        /// </summary>
        public string FactoryName { get; set; }
        public string FactoryAddress { get; set; }
        public string ReportCoordinatorPost { get; set; }
        public string ReportCoordinatorName { get; set; }
        public bool ReportIsIncludeCalculationRDA { get => _reportIsIncludeCalculationRDA; set { _reportIsIncludeCalculationRDA = value; OnPropertyChanged(); } }
        public bool ReportIsIncludeCalculationRDB { get => _reportIsIncludeCalculationRDB; set { _reportIsIncludeCalculationRDB = value; OnPropertyChanged(); } }
        public bool ReportIsIncludeCalculationSO9 { get => _reportIsIncludeCalculationSO9; set { _reportIsIncludeCalculationSO9 = value; OnPropertyChanged(); } }
        public bool ReportIsIncludeCalculationSO99 { get => _reportIsIncludeCalculationSO99; set { _reportIsIncludeCalculationSO99 = value; OnPropertyChanged(); } }
        public bool ReportIsIncludeCalculationSO999 { get => _reportIsIncludeCalculationSO999; set { _reportIsIncludeCalculationSO999 = value; OnPropertyChanged(); } }
        public bool ReportIsIncludeCalculationSphere20 { get => _reportIsIncludeCalculationSphere20; set { _reportIsIncludeCalculationSphere20 = value; OnPropertyChanged(); } }
        public bool ReportIsIncludeCalculationSphere30 { get => _reportIsIncludeCalculationSphere30; set { _reportIsIncludeCalculationSphere30 = value; OnPropertyChanged(); } }
        public bool ReportIsIncludeCalculationSphere45 { get => _reportIsIncludeCalculationSphere45; set { _reportIsIncludeCalculationSphere45 = value; OnPropertyChanged(); } }
        public bool ReportIsIncludeCalculationSphere60 { get => _reportIsIncludeCalculationSphere60; set { _reportIsIncludeCalculationSphere60 = value; OnPropertyChanged(); } }
        public bool ReportIsIncludeSinglesVisualization3D { get; set; }
        public bool ReportIsIncludeSinglesVisualization2D { get; set; }
        public int ReportImagesAspectRatio { get; set; }

        [NotSerializingConfigProperty]
        public string ResolutionPercent { get => string.Format("{0:0}", 100 * ReportImagesResolution); }
        public double ReportImagesResolution 
        { 
            get => _resolution;
            // Values below 0.1 are raised to 0.1, so a factory value of 0.05 shows as "10" and is
            // written back as 0.1 on Save.
            set { _resolution = Math.Max(value, 0.1); OnPropertyChanged(); OnPropertyChanged(nameof(ResolutionPercent)); }
        }  
        public bool ReportIsIncludeGraphics { get; set; }
        public bool ReportIsIncludeDocsOfSoftware { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name defaults to the calling property through CallerMemberName.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Looks up the factory again, so it writes to whichever factory the model holds at save
        /// time, and does nothing if there is none. Name and address are always assigned.
        /// </summary>
        public void Save()
        {
            IModel curModel = ParameterBus.getParameter<IModel>("Model");
            if (curModel?.getFirstObject<IFactory>() is IFactory curFactory)
            {
                curFactory.Name = FactoryName;
                curFactory.Address = FactoryAddress;

                foreach (var propertyName in propNamesToSave)
                {
                    var prop = typeof(IFactory).GetProperty(propertyName);
                    if (prop == null) continue;
                    var selfProp = GetType().GetProperty(propertyName);
                    if (selfProp == null) continue;

                    var selfVal = selfProp.GetValue(this);

                    // Object.Equals compares the boxed values, so a factory property is assigned
                    // only when its value differs.
                    if (!Equals(prop.GetValue(curFactory), selfVal))
                                prop.SetValue(curFactory, selfVal);
                }
            }
        }
    }

}
