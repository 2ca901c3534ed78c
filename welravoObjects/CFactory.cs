/*
 * Models the enterprise at the root of the project tree: it holds identification text plus
 * calculation and report flags, exposes them as properties (most of them hidden), and drives the
 * calculation. Calculate clears old results, publishes the horizontal section heights to
 * ProtectionEntityBuilder, then runs the protection manager and after it the results manager;
 * IsCalculated records whether the run ended uncancelled. A bus subscription made in initialize
 * drops finished results when a result-affecting property changes, and Destroy removes it. After
 * loading, a map picture kept on the factory is moved into a new territory object.
 */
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
    /// <summary>
    /// Properties looked up by name in initialize, afterLoad and
    /// CreateCMapTerritoryFromMapBitmapProperty (Url, MapBitmap, Latitude, Longitude, Zoom,
    /// MetersPerPixel, Translate, Rotation) are not added by this class; they must already be
    /// registered once base.initialize() has run for those lookups to find them.
    /// </summary>
    public class CFactory : CMapBitmap, IFactory
    {
        //----------------------------
        #region Идентификация
        //----------------------------


        public string Description
        {
            get { return _Description; }
            // Unlike the plain accessors below, the setter does not write _Description itself but
            // passes the value to setPropertyValue under the Description name, so it is applied
            // through the property registered with that name in initialize.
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

        //Расчет зон троек стержневых молниеотводов
        protected bool _IsCalculateTripleRods;

        //Зона РД, тип А
        protected bool _IsCalculateRDA = true;

        //Зона РД, тип Б
        protected bool _IsCalculateRDB = true;

        //Зона СО, надежность 0,9
        protected bool _IsCalculateSO9 = true;

        //Зона СО, надежность 0,99
        protected bool _IsCalculateSO99 = true;

        //Зона СО, надежность 0,999
        protected bool _IsCalculateSO999 = true;

        //Зона по методу катящейся сферы, R = 20 м
        protected bool _IsCalculateSphere20 = true;

        //Зона по методу катящейся сферы, R = 30 м
        protected bool _IsCalculateSphere30 = true;

        //Зона по методу катящейся сферы, R = 45 м
        protected bool _IsCalculateSphere45 = true;

        //Зона по методу катящейся сферы, R = 60 м
        protected bool _IsCalculateSphere60 = true;

        //Отчет: зона РД, тип А
        protected bool _ReportIsIncludeCalculationRDA = true;

        //Отчет: зона РД, тип Б
        protected bool _ReportIsIncludeCalculationRDB = true;

        //Отчет: зона СО, надежность 0,9
        protected bool _ReportIsIncludeCalculationSO9 = true;

        //Отчет: зона СО, надежность 0,99
        protected bool _ReportIsIncludeCalculationSO99 = true;

        //Отчет: зона СО, надежность 0,999
        protected bool _ReportIsIncludeCalculationSO999 = true;

        //Отчет: зона по методу катящейся сферы, R = 20 м
        protected bool _ReportIsIncludeCalculationSphere20 = true;

        //Отчет: зона по методу катящейся сферы, R = 30 м
        protected bool _ReportIsIncludeCalculationSphere30 = true;

        //Отчет: зона по методу катящейся сферы, R = 45 м
        protected bool _ReportIsIncludeCalculationSphere45 = true;

        //Отчет: зона по методу катящейся сферы, R = 60 м
        protected bool _ReportIsIncludeCalculationSphere60 = true;

        //Включить в отчет 3D-Визуализацию зон
        protected bool _ReportIsIncludeSinglesVisualization3D = true;

        //Включить в отчет 2D-Визуализацию зон
        protected bool _ReportIsIncludeSinglesVisualization2D = true;

        //Соотношение сторон изображения
        protected int _ReportImagesAspectRatio = 3;

        //Разрешение изображения (м на один пиксел)
        protected double _ReportImagesResolution = 0.5;

        //Включить в отчет графические материалы
        protected bool _ReportIsIncludeGraphics = true;

        //Включить в отчет документацию на разработанный п\о
        protected bool _ReportIsIncludeDocsOfSoftware = true;

        //Регион объекта
        protected string _Region = string.Empty;

        //Город объекта
        protected string _City = string.Empty;

        /// <summary>
        /// These accessors read and write the backing fields directly. Address,
        /// ReportCoordinatorPost and ReportCoordinatorName start as localized resource text wrapped
        /// in slashes, so a resource value X reads as /X/ until it is replaced.
        /// </summary>
        public string Address { get => _Address; set => _Address = value; }
        public string ReportCoordinatorPost { get => _ReportCoordinatorPost; set => _ReportCoordinatorPost = value; }
        public string ReportCoordinatorName { get => _ReportCoordinatorName; set => _ReportCoordinatorName = value; }
        /// <summary>
        /// Every flag from here down is registered in initialize as a hidden property, so none of
        /// them shows in this object's property editor; all zone and report flags start as true
        /// except IsCalculateTripleRods, which starts false.
        /// </summary>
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
        /// <summary>
        /// Region and City start empty, unlike the address fields above, and are registered as
        /// hidden properties as well.
        /// </summary>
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

        /// <summary>
        /// With deletion by the user turned off the factory cannot be removed from the tree by
        /// hand, and its node starts expanded so the child managers are shown at once.
        /// </summary>
        public CFactory()
        {
            IsNameIndexEnabled = false;//Предприятий много и все они называются одинаково. Поэтому индекс ставить не надо.
            setCanBeDeletedByUser(false);
            IsTreeNodeExpandByDefault = true;
        }

        /// <summary>
        /// The factory always reports itself as the object to select by default, whatever its
        /// state.
        /// </summary>
        public override bool isDefaultSelectedObject()
        {
            return true;
        }

        /// <summary>
        /// base.initialize() runs first, so the inherited properties exist before this method adds
        /// its own and hides Url at the end. Each property object is built from the public name and
        /// the backing field's name, both taken with nameof, so the pair stays in step when either
        /// is renamed.
        /// </summary>
        public override void initialize()
        {
            base.initialize();

            //Объект
            CTextProperty pDescription = new CTextProperty(nameof(Description), this, nameof(_Description));
            // Description and Address go into the 00_Identification category, the same one
            // CHorizontalSection uses for its height, and they are the only properties this method
            // leaves visible.
            pDescription.DisplayName = welravo.Properties.Resources.Description;
            pDescription.Category = "00_Identification";
            pDescription.TextWrapping = TextWrapping.NoWrap;
            pDescription.MinWidthEditField = 200;
            // AcceptsReturn lets the description hold several lines, while NoWrap keeps each line
            // unwrapped in an edit field at least 200 wide.
            pDescription.AcceptsReturn = true;
            addProperty(pDescription);

            //Адрес
            CStringProperty pAddress = new CStringProperty(nameof(Address), this, nameof(_Address));
            pAddress.DisplayName = telrara.Properties.Resources.Address;
            pAddress.Category = "00_Identification";
            pAddress.TextWrapping = TextWrapping.NoWrap;
            pAddress.MinWidthEditField = 200;
            addProperty(pAddress);

            //Должностное лицо
            CStringProperty pReportCoordinatorPost = new CStringProperty(nameof(ReportCoordinatorPost), this, nameof(_ReportCoordinatorPost));
            // From here to the end of the method each property is created with IsVisible set to
            // false; it is still added with addProperty, only hidden from the editor.
            pReportCoordinatorPost.IsVisible = false;
            addProperty(pReportCoordinatorPost);

            //ФИО должностного лица
            CStringProperty pReportCoordinatorName = new CStringProperty(nameof(ReportCoordinatorName), this, nameof(_ReportCoordinatorName));
            pReportCoordinatorName.IsVisible = false;
            addProperty(pReportCoordinatorName);

            //Расчет зон троек стержневых молниеотводов
            CBoolProperty pIsCalculateTripleRods = new CBoolProperty(nameof(IsCalculateTripleRods), this, nameof(_IsCalculateTripleRods));
            pIsCalculateTripleRods.IsVisible = false;
            addProperty(pIsCalculateTripleRods);

            //Зона РД, тип А
            CBoolProperty pIsCalculateRDA = new CBoolProperty(nameof(IsCalculateRDA), this, nameof(_IsCalculateRDA));
            pIsCalculateRDA.IsVisible = false;
            addProperty(pIsCalculateRDA);

            //Зона РД, тип Б
            CBoolProperty pIsCalculateRDB = new CBoolProperty(nameof(IsCalculateRDB), this, nameof(_IsCalculateRDB));
            pIsCalculateRDB.IsVisible = false;
            addProperty(pIsCalculateRDB);

            //Зона СО, надежность 0,9
            CBoolProperty pIsCalculateSO9 = new CBoolProperty(nameof(IsCalculateSO9), this, nameof(_IsCalculateSO9));
            pIsCalculateSO9.IsVisible = false;
            addProperty(pIsCalculateSO9);

            //Зона СО, надежность 0,99
            CBoolProperty pIsCalculateSO99 = new CBoolProperty(nameof(IsCalculateSO99), this, nameof(_IsCalculateSO99));
            pIsCalculateSO99.IsVisible = false;
            addProperty(pIsCalculateSO99);

            //Зона СО, надежность 0,999
            CBoolProperty pIsCalculateSO999 = new CBoolProperty(nameof(IsCalculateSO999), this, nameof(_IsCalculateSO999));
            pIsCalculateSO999.IsVisible = false;
            addProperty(pIsCalculateSO999);

            //Зона по методу катящейся сферы, R = 20 м
            CBoolProperty pIsCalculateSphere20 = new CBoolProperty(nameof(IsCalculateSphere20), this, nameof(_IsCalculateSphere20));
            pIsCalculateSphere20.IsVisible = false;
            addProperty(pIsCalculateSphere20);

            //Зона по методу катящейся сферы, R = 30 м
            CBoolProperty pIsCalculateSphere30 = new CBoolProperty(nameof(IsCalculateSphere30), this, nameof(_IsCalculateSphere30));
            pIsCalculateSphere30.IsVisible = false;
            addProperty(pIsCalculateSphere30);

            //Зона по методу катящейся сферы, R = 45 м
            CBoolProperty pIsCalculateSphere45 = new CBoolProperty(nameof(IsCalculateSphere45), this, nameof(_IsCalculateSphere45));
            pIsCalculateSphere45.IsVisible = false;
            addProperty(pIsCalculateSphere45);

            //Зона по методу катящейся сферы, R = 60 м
            CBoolProperty pIsCalculateSphere60 = new CBoolProperty(nameof(IsCalculateSphere60), this, nameof(_IsCalculateSphere60));
            pIsCalculateSphere60.IsVisible = false;
            addProperty(pIsCalculateSphere60);

            //Отчет: зона РД, тип А
            CBoolProperty pReportIsIncludeCalculationRDA = new CBoolProperty(nameof(ReportIsIncludeCalculationRDA), this, nameof(_ReportIsIncludeCalculationRDA));
            pReportIsIncludeCalculationRDA.IsVisible = false;
            addProperty(pReportIsIncludeCalculationRDA);

            //Отчет: зона РД, тип Б
            CBoolProperty pReportIsIncludeCalculationRDB = new CBoolProperty(nameof(ReportIsIncludeCalculationRDB), this, nameof(_ReportIsIncludeCalculationRDB));
            pReportIsIncludeCalculationRDB.IsVisible = false;
            addProperty(pReportIsIncludeCalculationRDB);

            //Отчет: зона СО, надежность 0,9
            CBoolProperty pReportIsIncludeCalculationSO9 = new CBoolProperty(nameof(ReportIsIncludeCalculationSO9), this, nameof(_ReportIsIncludeCalculationSO9));
            pReportIsIncludeCalculationSO9.IsVisible = false;
            addProperty(pReportIsIncludeCalculationSO9);

            //Отчет: зона СО, надежность 0,99
            CBoolProperty pReportIsIncludeCalculationSO99 = new CBoolProperty(nameof(ReportIsIncludeCalculationSO99), this, nameof(_ReportIsIncludeCalculationSO99));
            pReportIsIncludeCalculationSO99.IsVisible = false;
            addProperty(pReportIsIncludeCalculationSO99);

            //Отчет: зона СО, надежность 0,999
            CBoolProperty pReportIsIncludeCalculationSO999 = new CBoolProperty(nameof(ReportIsIncludeCalculationSO999), this, nameof(_ReportIsIncludeCalculationSO999));
            pReportIsIncludeCalculationSO999.IsVisible = false;
            addProperty(pReportIsIncludeCalculationSO999);

            //Отчет: зона по методу катящейся сферы, R = 20 м
            CBoolProperty pReportIsIncludeCalculationSphere20 = new CBoolProperty(nameof(ReportIsIncludeCalculationSphere20), this, nameof(_ReportIsIncludeCalculationSphere20));
            pReportIsIncludeCalculationSphere20.IsVisible = false;
            addProperty(pReportIsIncludeCalculationSphere20);

            //Отчет: зона по методу катящейся сферы, R = 30 м
            CBoolProperty pReportIsIncludeCalculationSphere30 = new CBoolProperty(nameof(ReportIsIncludeCalculationSphere30), this, nameof(_ReportIsIncludeCalculationSphere30));
            pReportIsIncludeCalculationSphere30.IsVisible = false;
            addProperty(pReportIsIncludeCalculationSphere30);

            //Отчет: зона по методу катящейся сферы, R = 45 м
            CBoolProperty pReportIsIncludeCalculationSphere45 = new CBoolProperty(nameof(ReportIsIncludeCalculationSphere45), this, nameof(_ReportIsIncludeCalculationSphere45));
            pReportIsIncludeCalculationSphere45.IsVisible = false;
            addProperty(pReportIsIncludeCalculationSphere45);

            //Отчет: зона по методу катящейся сферы, R = 60 м
            CBoolProperty pReportIsIncludeCalculationSphere60 = new CBoolProperty(nameof(ReportIsIncludeCalculationSphere60), this, nameof(_ReportIsIncludeCalculationSphere60));
            pReportIsIncludeCalculationSphere60.IsVisible = false;
            addProperty(pReportIsIncludeCalculationSphere60);

            //Включить в отчет 3D-Визуализацию зон
            CBoolProperty pReportIsIncludeSinglesVisualization3D = new CBoolProperty(nameof(ReportIsIncludeSinglesVisualization3D), this, nameof(_ReportIsIncludeSinglesVisualization3D));
            pReportIsIncludeSinglesVisualization3D.IsVisible = false;
            addProperty(pReportIsIncludeSinglesVisualization3D);

            //Включить в отчет 2D-Визуализацию зон
            CBoolProperty pReportIsIncludeSinglesVisualization2D = new CBoolProperty(nameof(ReportIsIncludeSinglesVisualization2D), this, nameof(_ReportIsIncludeSinglesVisualization2D));
            pReportIsIncludeSinglesVisualization2D.IsVisible = false;
            addProperty(pReportIsIncludeSinglesVisualization2D);

            //Соотношение сторон изображения
            CIntProperty pReportImagesAspectRatio = new CIntProperty(nameof(ReportImagesAspectRatio), this, nameof(_ReportImagesAspectRatio));
            pReportImagesAspectRatio.IsVisible = false;
            addProperty(pReportImagesAspectRatio);

            //Разрешение изображения (м на один пиксел)
            CDoubleProperty pReportImagesResolution = new CDoubleProperty(nameof(ReportImagesResolution), this, nameof(_ReportImagesResolution));
            pReportImagesResolution.IsVisible = false;
            addProperty(pReportImagesResolution);

            //Включить в отчет графические материалы
            CBoolProperty pReportIsIncludeGraphics = new CBoolProperty(nameof(ReportIsIncludeGraphics), this, nameof(_ReportIsIncludeGraphics));
            pReportIsIncludeGraphics.IsVisible = false;
            addProperty(pReportIsIncludeGraphics);

            //Включить в отчет документацию на разработанный п\о
            CBoolProperty pReportIsIncludeDocsOfSoftware = new CBoolProperty(nameof(ReportIsIncludeDocsOfSoftware), this, nameof(_ReportIsIncludeDocsOfSoftware));
            pReportIsIncludeDocsOfSoftware.IsVisible = false;
            addProperty(pReportIsIncludeDocsOfSoftware);

            //Регион объекта
            CStringProperty pRegion = new CStringProperty(nameof(Region), this, nameof(_Region));
            pRegion.IsVisible = false;
            addProperty(pRegion);

            //Город объекта
            CStringProperty pCity = new CStringProperty(nameof(City), this, nameof(_City));
            pCity.IsVisible = false;
            addProperty(pCity);

            // The returned handle is kept in onPropertyChangedMessageDelegate because Destroy
            // passes it back to unsubscribeFromMessage; without it onPropertyChanged would stay
            // attached to the bus after the factory is destroyed.
            onPropertyChangedMessageDelegate = MessageBus.subscribeToMessage((int)MessageCode.OBJECT_PROPERTY_CHANGED, onPropertyChanged);

            // Url is not added in this method, so it comes from the base registration; it is
            // hidden here, and afterLoad hides it again after loading, that time with a null
            // check.
            getProperty("Url").IsVisible = false;
        }

        /// <summary>
        /// Returning null gives the factory no parent, so it sits at the top of the tree, while the
        /// managers registered in the static constructor resolve their own parents (CZonesManager,
        /// for one, finds this factory through getObject&lt;CFactory&gt;).
        /// </summary>
        public override IObject castToParent(IObject obj)
        {
            return null;
        }
        /// <summary>
        /// After base.afterLoad() the Url property is hidden again, then any map picture still held
        /// by the factory is moved into a territory.
        /// </summary>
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
        /// <summary>
        /// Moves a map picture kept on the factory into a new CMapTerritory under the model's first
        /// territory manager. The pattern match returns early when the model has no
        /// IMapTerritoryManager, nothing happens when IsMapExist() is false, and the factory keeps
        /// its MapBitmap when the create query yields no territory.
        /// </summary>
        private void CreateCMapTerritoryFromMapBitmapProperty()
        {
            if (!(_model.getFirstObject<IMapTerritoryManager>() is IMapTerritoryManager territoryManager))
                return;
            if (IsMapExist())
            {
                // The territory is created through a CREATE_OBJECT query on the message bus that
                // names the class as text; the created object is read back from the query's Object
                // parameter, with null as the fallback.
                var query = new CQuery((int)QueryCode.CREATE_OBJECT, "ClassName", "CMapTerritory");
                MessageBus.sendQuery(query);
                var territory = query.getParameter("Object", (IMapTerritory)null);
                if (territory != null)
                {
                    // The parent is set and eight map values are copied from the factory's own
                    // properties while IsChangeNotificationEnabled is off, and it is switched back
                    // on only after the last copy.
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

                    // MapBitmap is cleared only after a territory has received the copy, leaving
                    // the picture on the territory alone; if no territory came back this line is
                    // skipped and the factory keeps it.
                    setPropertyValue("MapBitmap", null);
                }
            }
        }

        /// <summary>
        /// ClearEntity runs first, then the bus subscription is removed before base.Destroy(), so
        /// property-change messages sent during teardown no longer reach onPropertyChanged; the
        /// final Clear() empties the managers' results and sets IsCalculated to false.
        /// </summary>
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
        /// <summary>
        /// Handle returned by MessageBus.subscribeToMessage; set in initialize and handed back to
        /// unsubscribeFromMessage in Destroy.
        /// </summary>
        private object onPropertyChangedMessageDelegate;

        /// <summary>
        /// Bus handler for OBJECT_PROPERTY_CHANGED. It ignores everything until a calculation has
        /// finished, ignores arguments that are not an IProperty, and does not check which object
        /// owns the property. Example: after Calculate, two result-affecting edits in a row: the
        /// first clears the results and asks the viewport to recreate all entities once, the second
        /// returns early because Clear has already set IsCalculated to false.
        /// </summary>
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

        /// <summary>
        /// CProtectionManager is fetched without a null check, so it has to be present as a child,
        /// while CResultsManager is optional and skipped when absent. Both are cleared before
        /// IsCalculated drops to false.
        /// </summary>
        public void Clear()
        {
            getChildCast<CProtectionManager>().Clear();
            getChildCast<CResultsManager>()?.Clear();

            IsCalculated = false;
        }
        /// <summary>
        /// Changed by Clear (to false) and by the end of Calculate; the private setter keeps
        /// outside code from marking results as valid.
        /// </summary>
        public bool IsCalculated
        {
            get;
            private set;
        }
        /// <summary>
        /// Clearing first keeps IsCalculated false for the whole run, and it stays false if an
        /// awaited step throws, because the final assignment is then never reached.
        /// </summary>
        public async Task Calculate(CancellationToken cancellationToken)
        {
            Clear();

            var resultsManager = getChildCast<CResultsManager>();

            // SectionsHeights is set through the type, so one list is shared by every factory and
            // the latest Calculate sets it. Example: horizontal sections at 0 and 5 m give {0, 5};
            // without a results manager it becomes an empty array. It is assigned before the
            // protection manager runs, so that run sees the current heights.
            ProtectionEntityBuilder.SectionsHeights = (resultsManager == null) ? Array.Empty<double>() :
                resultsManager.getChildsCast<CHorizontalSection>().Select(x => x.Height).ToArray();

            await getChildCast<CProtectionManager>().Calculate(cancellationToken);

            // The results manager runs only after the protection calculation has completed, and is
            // skipped when there is none.
            if (resultsManager != null)
                await resultsManager.Calculate(cancellationToken);

            // A run whose token was cancelled but whose steps returned normally still ends with
            // IsCalculated false, the same as a run stopped by an exception.
            IsCalculated = !cancellationToken.IsCancellationRequested;
        }


        /// <summary>
        /// Selecting the factory has no effect here, and the base version is not called.
        /// </summary>
        public override void SetSelectedEntity(bool selected)
        {
        }
    }
}
