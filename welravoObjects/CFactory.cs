using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using telrara.Buses;
using telrara.Executors;
using telrara.Info;
using telrara.Model;
using telrara.Objects;
using welravo.BaseClasses;
using welravo.Info;
using welravo.Maps;
using welravo.Objects.Protection;
using welravo.Objects.Results;
using System.Windows;



namespace welravo.Objects
{
    public class CFactory : CMapBitmap, IFactory
    {
        //----------------------------
        #region Идентификация
        //----------------------------


        public string Description
        {
            get { return _Description; }
            set { setPropertyValue(nameof(Description), value); }
        }
        //Описание
        protected string _Description = "";

        //Адрес
        protected string _Address = "/" + welravo.Properties.Resources.ObjectAddress + "/";

        //Должностное лицо
        protected string _ReportCoordinatorPost = "/" + welravo.Properties.Resources.Post + "/";

        //ФИО должностного лица
        protected string _ReportCoordinatorName = "/" + welravo.Properties.Resources.NameSurname + "/";

        //Расчетная схема по стержневой модели (3)
        protected bool _IsCalculateTripleRods;

        //Зона РД (а+3)
        protected bool _IsCalculateRDA = true;

        //Зона РД (б+4)
        protected bool _IsCalculateRDB = true;

        //Сферическая зона (S (0) +9)
        protected bool _IsCalculateSO9 = true;

        //Сферическая зона (S (0) +99)
        protected bool _IsCalculateSO99 = true;

        //Сферическая зона (S (0) +999)
        protected bool _IsCalculateSO999 = true;

        //Сферическая зона (S (20) +9)
        protected bool _IsCalculateSphere20 = true;

        //Сферическая зона (S (30) +9)
        protected bool _IsCalculateSphere30 = true;

        //Сферическая зона (S (45) +9)
        protected bool _IsCalculateSphere45 = true;

        //Сферическая зона (S (60) +9)
        protected bool _IsCalculateSphere60 = true;

        //Отчет: Зона РД (а+3)
        protected bool _ReportIsIncludeCalculationRDA = true;

        //Отчет: Зона РД (б+4)
        protected bool _ReportIsIncludeCalculationRDB = true;

        //Отчет: Сферическая зона (S (0) +9)
        protected bool _ReportIsIncludeCalculationSO9 = true;

        //Отчет: Сферическая зона (S (0) +99)
        protected bool _ReportIsIncludeCalculationSO99 = true;

        //Отчет: Сферическая зона (S (0) +999)
        protected bool _ReportIsIncludeCalculationSO999 = true;

        //Отчет: Сферическая зона (S (20) +9)
        protected bool _ReportIsIncludeCalculationSphere20 = true;

        //Отчет: Сферическая зона (S (30) +9)
        protected bool _ReportIsIncludeCalculationSphere30 = true;

        //Отчет: Сферическая зона (S (45) +9)
        protected bool _ReportIsIncludeCalculationSphere45 = true;

        //Отчет: Сферическая зона (S (60) +9)
        protected bool _ReportIsIncludeCalculationSphere60 = true;

        //Включить в отчет 3D-Визуализацию зон
        protected bool _ReportIsIncludeSinglesVisualization3D = true;

        //Включить в отчет 2D-Визуализацию зон
        protected bool _ReportIsIncludeSinglesVisualization2D = true;

        //Соотношение сторон изображения
        protected int _ReportImagesAspectRatio = 3;

        //Разрешение изображение (м на один пиксел)
        protected double _ReportImagesResolution = 0.5;

        //Включить в отчет графические материалы
        protected bool _ReportIsIncludeGraphics = true;

        //Включить в отчет документацию на разработанный п\о
        protected bool _ReportIsIncludeDocsOfSoftware = true;

        //Регион объекта
        protected string _Region = string.Empty;

        //Город объекта
        protected string _City = string.Empty;

        public string Address { get => _Address; set => _Address = value; }
        public string ReportCoordinatorPost { get => _ReportCoordinatorPost; set => _ReportCoordinatorPost = value; }
        public string ReportCoordinatorName { get => _ReportCoordinatorName; set => _ReportCoordinatorName = value; }
        public bool IsCalculateTripleRods { get => _IsCalculateTripleRods; set => _IsCalculateTripleRods = value; }
        public bool IsCalculateRDA { get => _IsCalculateRDA; set => _IsCalculateRDA = value; }
        public bool IsCalculateRDB { get => _IsCalculateRDB; set => _IsCalculateRDB = value; }
        public bool IsCalculateSO9 { get => _IsCalculateSO9; set => _IsCalculateSO9 = value; }
        public bool IsCalculateSO99 { get => _IsCalculateSO99; set => _IsCalculateSO99 = value; }
        public bool IsCalculateSO999 { get => _IsCalculateSO999; set => _IsCalculateSO999 = value; }
        public bool IsCalculateSphere20 { get => _IsCalculateSphere20; set => _IsCalculateSphere20 = value; }
        public bool IsCalculateSphere30 { get => _IsCalculateSphere30; set => _IsCalculateSphere30 = value; }
        public bool IsCalculateSphere45 { get => _IsCalculateSphere45; set => _IsCalculateSphere45 = value; }
        public bool IsCalculateSphere60 { get => _IsCalculateSphere60; set => _IsCalculateSphere60 = value; }
        public bool ReportIsIncludeCalculationRDA { get => _ReportIsIncludeCalculationRDA; set => _ReportIsIncludeCalculationRDA = value; }
        public bool ReportIsIncludeCalculationRDB { get => _ReportIsIncludeCalculationRDB; set => _ReportIsIncludeCalculationRDB = value; }
        public bool ReportIsIncludeCalculationSO9 { get => _ReportIsIncludeCalculationSO9; set => _ReportIsIncludeCalculationSO9 = value; }
        public bool ReportIsIncludeCalculationSO99 { get => _ReportIsIncludeCalculationSO99; set => _ReportIsIncludeCalculationSO99 = value; }
        public bool ReportIsIncludeCalculationSO999 { get => _ReportIsIncludeCalculationSO999; set => _ReportIsIncludeCalculationSO999 = value; }
        public bool ReportIsIncludeCalculationSphere20 { get => _ReportIsIncludeCalculationSphere20; set => _ReportIsIncludeCalculationSphere20 = value; }
        public bool ReportIsIncludeCalculationSphere30 { get => _ReportIsIncludeCalculationSphere30; set => _ReportIsIncludeCalculationSphere30 = value; }
        public bool ReportIsIncludeCalculationSphere45 { get => _ReportIsIncludeCalculationSphere45; set => _ReportIsIncludeCalculationSphere45 = value; }
        public bool ReportIsIncludeCalculationSphere60 { get => _ReportIsIncludeCalculationSphere60; set => _ReportIsIncludeCalculationSphere60 = value; }
        public bool ReportIsIncludeSinglesVisualization3D { get => _ReportIsIncludeSinglesVisualization3D; set => _ReportIsIncludeSinglesVisualization3D = value; }
        public bool ReportIsIncludeSinglesVisualization2D { get => _ReportIsIncludeSinglesVisualization2D; set => _ReportIsIncludeSinglesVisualization2D = value; }
        public int ReportImagesAspectRatio { get => _ReportImagesAspectRatio; set => _ReportImagesAspectRatio = value; }
        public double ReportImagesResolution { get => _ReportImagesResolution; set => _ReportImagesResolution = value; }
        public bool ReportIsIncludeGraphics { get => _ReportIsIncludeGraphics; set => _ReportIsIncludeGraphics = value; }
        public bool ReportIsIncludeDocsOfSoftware { get => _ReportIsIncludeDocsOfSoftware; set => _ReportIsIncludeDocsOfSoftware = value; }
        public string Region { get => _Region; set => _Region = value; }
        public string City { get => _City; set => _City = value; }
        #endregion

        //----------------------------
        #region Настройки расчета и отчета
        //----------------------------


        protected int _ClimateSettings = 0;

        #endregion

        //----------------------------
        #region IObject
        //----------------------------

        static CFactory()
        {
            //Объекты нового проекта: предприятие и его диспетчеры (каждый находит своего предка в castToParent)
            foreach (var className in new[] { nameof(CFactory), nameof(CMapTerritoryManager), nameof(Zones.CZonesManager), nameof(CProtectionManager) })
                CModel.addDefaultObjectClassName(className);
        }

        public CFactory()
        {
            IsNameIndexEnabled = false;//Предприятий много и все они называются одинаково. Поэтому индекс ставить не надо.
            setCanBeDeletedByUser(false);
            IsTreeNodeExpandByDefault = true;
        }

        public override bool isDefaultSelectedObject()
        {
            return true;
        }

        public override void initialize()
        {
            base.initialize();

            //Объект
            CTextProperty p001_objectDescription = new CTextProperty(nameof(Description), this, nameof(_Description));
            p001_objectDescription.DisplayName = welravo.Properties.Resources.Description;
            p001_objectDescription.Category = "00_Identification";
            p001_objectDescription.TextWrapping = TextWrapping.NoWrap;
            p001_objectDescription.MinWidthEditField = 200;
            p001_objectDescription.AcceptsReturn = true;
            addProperty(p001_objectDescription);

            //Адрес
            CStringProperty p002_ObjectAddress = new CStringProperty(nameof(Address), this, nameof(_Address));
            p002_ObjectAddress.DisplayName = telrara.Properties.Resources.Address;
            p002_ObjectAddress.Category = "00_Identification";
            p002_ObjectAddress.TextWrapping = TextWrapping.NoWrap;
            p002_ObjectAddress.MinWidthEditField = 200;
            addProperty(p002_ObjectAddress);

            //Должностное лицо
            CStringProperty p003_ReportCoordinatorPost = new CStringProperty(nameof(ReportCoordinatorPost), this, nameof(_ReportCoordinatorPost));
            p003_ReportCoordinatorPost.IsVisible = false;
            addProperty(p003_ReportCoordinatorPost);

            //ФИО должностного лица
            CStringProperty p004_ReportCoordinatorName = new CStringProperty(nameof(ReportCoordinatorName), this, nameof(_ReportCoordinatorName));
            p004_ReportCoordinatorName.IsVisible = false;
            addProperty(p004_ReportCoordinatorName);

            //Расчетная схема по стержневой модели (3)
            CBoolProperty p006_IsCalculateTripleRods = new CBoolProperty(nameof(IsCalculateTripleRods), this, nameof(_IsCalculateTripleRods));
            p006_IsCalculateTripleRods.IsVisible = false;
            addProperty(p006_IsCalculateTripleRods);

            //Зона РД (а+3)
            CBoolProperty p007_IsCalculateRDA = new CBoolProperty(nameof(IsCalculateRDA), this, nameof(_IsCalculateRDA));
            p007_IsCalculateRDA.IsVisible = false;
            addProperty(p007_IsCalculateRDA);

            //Зона РД (б+4)
            CBoolProperty p008_IsCalculateRDB = new CBoolProperty(nameof(IsCalculateRDB), this, nameof(_IsCalculateRDB));
            p008_IsCalculateRDB.IsVisible = false;
            addProperty(p008_IsCalculateRDB);

            //Сферическая зона (S (0) +9)
            CBoolProperty p009_IsCalculateSO9 = new CBoolProperty(nameof(IsCalculateSO9), this, nameof(_IsCalculateSO9));
            p009_IsCalculateSO9.IsVisible = false;
            addProperty(p009_IsCalculateSO9);

            //Сферическая зона (S (0) +99)
            CBoolProperty p010_IsCalculateSO99 = new CBoolProperty(nameof(IsCalculateSO99), this, nameof(_IsCalculateSO99));
            p010_IsCalculateSO99.IsVisible = false;
            addProperty(p010_IsCalculateSO99);

            //Сферическая зона (S (0) +999)
            CBoolProperty p011_IsCalculateSO999 = new CBoolProperty(nameof(IsCalculateSO999), this, nameof(_IsCalculateSO999));
            p011_IsCalculateSO999.IsVisible = false;
            addProperty(p011_IsCalculateSO999);

            //Сферическая зона (S (20) +9)
            CBoolProperty p012_IsCalculateSphere20 = new CBoolProperty(nameof(IsCalculateSphere20), this, nameof(_IsCalculateSphere20));
            p012_IsCalculateSphere20.IsVisible = false;
            addProperty(p012_IsCalculateSphere20);

            //Сферическая зона (S (30) +9)
            CBoolProperty p013_IsCalculateSphere30 = new CBoolProperty(nameof(IsCalculateSphere30), this, nameof(_IsCalculateSphere30));
            p013_IsCalculateSphere30.IsVisible = false;
            addProperty(p013_IsCalculateSphere30);

            //Сферическая зона (S (45) +9)
            CBoolProperty p014_IsCalculateSphere45 = new CBoolProperty(nameof(IsCalculateSphere45), this, nameof(_IsCalculateSphere45));
            p014_IsCalculateSphere45.IsVisible = false;
            addProperty(p014_IsCalculateSphere45);

            //Сферическая зона (S (60) +9)
            CBoolProperty p015_IsCalculateSphere60 = new CBoolProperty(nameof(IsCalculateSphere60), this, nameof(_IsCalculateSphere60));
            p015_IsCalculateSphere60.IsVisible = false;
            addProperty(p015_IsCalculateSphere60);

            //Отчет: Зона РД (а+3)
            CBoolProperty p016_ReportIsIncludeCalculationRDA = new CBoolProperty(nameof(ReportIsIncludeCalculationRDA), this, nameof(_ReportIsIncludeCalculationRDA));
            p016_ReportIsIncludeCalculationRDA.IsVisible = false;
            addProperty(p016_ReportIsIncludeCalculationRDA);

            //Отчет: Зона РД (б+4)
            CBoolProperty p017_ReportIsIncludeCalculationRDB = new CBoolProperty(nameof(ReportIsIncludeCalculationRDB), this, nameof(_ReportIsIncludeCalculationRDB));
            p017_ReportIsIncludeCalculationRDB.IsVisible = false;
            addProperty(p017_ReportIsIncludeCalculationRDB);

            //Отчет: Сферическая зона (S (0) +9)
            CBoolProperty p018_ReportIsIncludeCalculationSO9 = new CBoolProperty(nameof(ReportIsIncludeCalculationSO9), this, nameof(_ReportIsIncludeCalculationSO9));
            p018_ReportIsIncludeCalculationSO9.IsVisible = false;
            addProperty(p018_ReportIsIncludeCalculationSO9);

            //Отчет: Сферическая зона (S (0) +99)
            CBoolProperty p019_ReportIsIncludeCalculationSO99 = new CBoolProperty(nameof(ReportIsIncludeCalculationSO99), this, nameof(_ReportIsIncludeCalculationSO99));
            p019_ReportIsIncludeCalculationSO99.IsVisible = false;
            addProperty(p019_ReportIsIncludeCalculationSO99);

            //Отчет: Сферическая зона (S (0) +999)
            CBoolProperty p020_ReportIsIncludeCalculationSO999 = new CBoolProperty(nameof(ReportIsIncludeCalculationSO999), this, nameof(_ReportIsIncludeCalculationSO999));
            p020_ReportIsIncludeCalculationSO999.IsVisible = false;
            addProperty(p020_ReportIsIncludeCalculationSO999);

            //Отчет: Сферическая зона (S (20) +9)
            CBoolProperty p021_ReportIsIncludeCalculationSphere20 = new CBoolProperty(nameof(ReportIsIncludeCalculationSphere20), this, nameof(_ReportIsIncludeCalculationSphere20));
            p021_ReportIsIncludeCalculationSphere20.IsVisible = false;
            addProperty(p021_ReportIsIncludeCalculationSphere20);

            //Отчет: Сферическая зона (S (30) +9)
            CBoolProperty p022_ReportIsIncludeCalculationSphere30 = new CBoolProperty(nameof(ReportIsIncludeCalculationSphere30), this, nameof(_ReportIsIncludeCalculationSphere30));
            p022_ReportIsIncludeCalculationSphere30.IsVisible = false;
            addProperty(p022_ReportIsIncludeCalculationSphere30);

            //Отчет: Сферическая зона (S (45) +9)
            CBoolProperty p023_ReportIsIncludeCalculationSphere45 = new CBoolProperty(nameof(ReportIsIncludeCalculationSphere45), this, nameof(_ReportIsIncludeCalculationSphere45));
            p023_ReportIsIncludeCalculationSphere45.IsVisible = false;
            addProperty(p023_ReportIsIncludeCalculationSphere45);

            //Отчет: Сферическая зона (S (60) +9)
            CBoolProperty p024_ReportIsIncludeCalculationSphere60 = new CBoolProperty(nameof(ReportIsIncludeCalculationSphere60), this, nameof(_ReportIsIncludeCalculationSphere60));
            p024_ReportIsIncludeCalculationSphere60.IsVisible = false;
            addProperty(p024_ReportIsIncludeCalculationSphere60);

            //Включить в отчет 3D-Визуализацию зон
            CBoolProperty p025_ReportIsIncludeSinglesVisualization3D = new CBoolProperty(nameof(ReportIsIncludeSinglesVisualization3D), this, nameof(_ReportIsIncludeSinglesVisualization3D));
            p025_ReportIsIncludeSinglesVisualization3D.IsVisible = false;
            addProperty(p025_ReportIsIncludeSinglesVisualization3D);

            //Включить в отчет 2D-Визуализацию зон
            CBoolProperty p026_ReportIsIncludeSinglesVisualization2D = new CBoolProperty(nameof(ReportIsIncludeSinglesVisualization2D), this, nameof(_ReportIsIncludeSinglesVisualization2D));
            p026_ReportIsIncludeSinglesVisualization2D.IsVisible = false;
            addProperty(p026_ReportIsIncludeSinglesVisualization2D);

            //Соотношение сторон изображения
            CIntProperty p027_ReportImagesAspectRatio = new CIntProperty(nameof(ReportImagesAspectRatio), this, nameof(_ReportImagesAspectRatio));
            p027_ReportImagesAspectRatio.IsVisible = false;
            addProperty(p027_ReportImagesAspectRatio);

            //Разрешение изображение (м на один пиксел)
            CDoubleProperty p028_ReportImagesResolution = new CDoubleProperty(nameof(ReportImagesResolution), this, nameof(_ReportImagesResolution));
            p028_ReportImagesResolution.IsVisible = false;
            addProperty(p028_ReportImagesResolution);

            //Включить в отчет графические материалы
            CBoolProperty p029_ReportIsIncludeGraphics = new CBoolProperty(nameof(ReportIsIncludeGraphics), this, nameof(_ReportIsIncludeGraphics));
            p029_ReportIsIncludeGraphics.IsVisible = false;
            addProperty(p029_ReportIsIncludeGraphics);

            //Включить в отчет документацию на разработанный п\о
            CBoolProperty p030_ReportIsIncludeDocsOfSoftware = new CBoolProperty(nameof(ReportIsIncludeDocsOfSoftware), this, nameof(_ReportIsIncludeDocsOfSoftware));
            p030_ReportIsIncludeDocsOfSoftware.IsVisible = false;
            addProperty(p030_ReportIsIncludeDocsOfSoftware);

            //Регион объекта
            CStringProperty p031_Region = new CStringProperty(nameof(Region), this, nameof(_Region));
            p031_Region.IsVisible = false;
            addProperty(p031_Region);

            //Город объекта
            CStringProperty p032_City = new CStringProperty(nameof(City), this, nameof(_City));
            p032_City.IsVisible = false;
            addProperty(p032_City);

            onPropertyChangedMessageDelegate = MessageBus.subscribeToMessage((int)MessageCode.OBJECT_PROPERTY_CHANGED, onPropertyChanged);

            getProperty("Url").IsVisible = false;
        }

        public override IObject castToParent(IObject obj)
        {
            return null;
        }
        public override void afterLoad()
        {
            base.afterLoad();
            var urlProperty = getProperty("Url");
            if (urlProperty != null)
            {
                urlProperty.IsVisible = false;
            }
            CreateCMapTerritoryFromMapBitmapProperty();
        }
        private void CreateCMapTerritoryFromMapBitmapProperty()
        {
            if (!(_model.getFirstObject<IMapTerritoryManager>() is IMapTerritoryManager territoryManager))
                return;
            if (IsMapExist())
            {
                var query = new CQuery((int)QueryCode.CREATE_OBJECT, "ClassName", "CMapTerritory");
                MessageBus.sendQuery(query);
                var territory = query.getParameter("Object", (IMapTerritory)null);
                if (territory != null)
                {
                    territory.IsChangeNotificationEnabled = false;
                    territory.setParent(territoryManager);
                    territory.setPropertyValue("Url", getProperty("Url").getValueAsObject());
                    territory.setPropertyValue("MapBitmap", getProperty("MapBitmap").getValueAsObject());
                    territory.setPropertyValue("Latitude", getProperty("Latitude").getValueAsObject());
                    territory.setPropertyValue("Longitude", getProperty("Longitude").getValueAsObject());
                    territory.setPropertyValue("Zoom", getProperty("Zoom").getValueAsObject());
                    territory.setPropertyValue("MetersPerPixel", getProperty("MetersPerPixel").getValueAsObject());
                    territory.setPropertyValue("Translate", getProperty("Translate").getValueAsObject());
                    territory.setPropertyValue("Rotation", getProperty("Rotation").getValueAsObject());
                    territory.IsChangeNotificationEnabled = true;

                    setPropertyValue("MapBitmap", null);
                }
            }
        }

        public override void Destroy()
        {
            ClearEntity();

            MessageBus.unsubscribeFromMessage((int)MessageCode.OBJECT_PROPERTY_CHANGED, onPropertyChangedMessageDelegate);

            base.Destroy();

            Clear();
        }

        public override string getDefaultName()
        {
            return welravo.Properties.Resources.Factory;
        }

        #endregion

        #region IHasImage
        public string ImageName
        {
            get
            {
                return "Factory.png";
            }
        }
        #endregion
        private object onPropertyChangedMessageDelegate;

        private void onPropertyChanged(object arg)
        {
            if (!IsCalculated)
                return;

            if (arg is IProperty p && p.isAffectsTheResult)
            {
                Clear();
                MessageBus.sendMessage((int)WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_RECREATE_ALL_ENTITIES);
            }
        }

        public void Clear()
        {
            getChildCast<CProtectionManager>().Clear();
            getChildCast<CResultsManager>()?.Clear();

            IsCalculated = false;
        }
        public bool IsCalculated
        {
            get;
            private set;
        }
        public async Task Calculate(CancellationToken cancellationToken)
        {
            Clear();

            var resultsManager = getChildCast<CResultsManager>();

            ProtectionEntityBuilder.SectionsHeights = (resultsManager == null) ? Array.Empty<double>() :
                resultsManager.getChildsCast<CHorizontalSection>().Select(x => x.Height).ToArray();

            await getChildCast<CProtectionManager>().Calculate(cancellationToken);

            if (resultsManager != null)
                await resultsManager.Calculate(cancellationToken);

            IsCalculated = !cancellationToken.IsCancellationRequested;
        }


        public override void SetSelectedEntity(bool selected)
        {
        }
    }
}
