/*
 * Defines a non-deletable tree node whose name, screenshot caption and icon all come from the
 * territory text and image; castToParent attaches it to the CFactory found from the given object.
 */
using telrara.Objects;
using welravo.BaseClasses;


namespace welravo.Objects.Zones
{
    /// <summary>
    /// Класс управляет зонами защиты
    /// </summary>
    internal class CZonesManager : CObject, IZonesManager
    {
        public CZonesManager()
        {
            IsNameIndexEnabled = false;
        }

        public override string getDefaultName()
        {
            return welravo.Properties.Resources.Territory;
        }

        #region IHasImage
        public string ImageName
        {
            get
            {
                return "Territory.png";
            }
        }
        #endregion

        public override IObject castToParent(IObject obj)
        {
            // Returns null when obj is null.
            return obj?.getObject<CFactory>();
        }

        public override void initialize()
        {
            base.initialize();

            setCanBeDeletedByUser(false);
            getProperty("Name").IsVisible = false;
        }

        public string ScreenshotCaption 
        {
            get { return getDefaultName(); }
        }
    }
}
