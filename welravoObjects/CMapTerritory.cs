/*
 * A map image layer that can be stacked with others and hidden. A change to Order rebuilds the
 * entities on the main thread, and GetTranslateZ scales the base Z offset by Order + 1 so that
 * layers with a higher order sit higher. IsEnabled is combined with the global MapVisible setting
 * to show or hide the picture entity. cloneSelf detaches the clone, resets its order and gives it
 * its own copy of the bitmap.
 */
using telrara.Buses;
using telrara.Helpers;
using telrara.Objects;
using welravo.BaseClasses;
using welravo.Maps;
using welravo.Properties;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace welravo.Objects;

public class CMapTerritory : CMapBitmap, IMapTerritory
{
    protected int _order = -1;
    #region Parameters

    private bool _IsEnabled = true;

    #endregion

    #region Properties

    public int Order
    {
        get => _order;
        // The field is written again after setPropertyValue, which leaves _order holding the value
        // even if the property call does not store it.
        set { setPropertyValue("Order", value); _order = value; }
    }
    public bool IsEnabled
    {
        get => _IsEnabled;
        // The setter also tells the property view to refresh.
        set { setPropertyValue("IsEnabled", value); MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_PROPERTY_VIEW, this); }
    }

    #endregion

    #region IObject

    public override void initialize()
    {
        base.initialize();
        addProperty(new CIntProperty("Order", this, "_order")
        {
            Category = "Order",
            DisplayName = "Order",
            IsVisible = false,
            OnChange = delegate
            {
                // UpdateEntities runs on the main thread, and this call waits for it; nothing
                // happens while change notification is off.
                if (IsChangeNotificationEnabled) ThreadHelper.RunInMainThreadWait(() => UpdateEntities());
            }
        });
        addProperty(new CBoolProperty("IsEnabled", this, "_IsEnabled")
        {
            DisplayName = welravo.Properties.Resources.IsVisible,
            Category = "View",
            OnChange = delegate
            {
                if (IsChangeNotificationEnabled)
                {
                    if (_picture_entity != null)
                    {
                        bool mapVisibility = ConfigBus.getParameter("MapVisible", true);
                        // The picture is visible only when the global MapVisible flag and this
                        // layer's IsEnabled are both true.
                        _picture_entity.Visible = mapVisibility && _IsEnabled;
                        MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE);
                    }
                }
            }
        });
    }

    public override object cloneSelf()
    {
        IMapInterface cloneObj = base.cloneSelf() as IMapInterface;
        IObject clonedObject = cloneObj as IObject;
        // Notifications are off during setup, so the Order change below does not trigger a
        // rebuild.
        clonedObject.IsChangeNotificationEnabled = false;
        // -1 is the value that CMapTerritoryManager.afterAddChild replaces with the next free
        // order.
        clonedObject.setPropertyValue("Order", -1);
        getParent().removeChild(clonedObject);
        clonedObject.setParent(getParent());
        if (_MapBitmap != null)
        {
            using (MemoryStream memory = new())
            {
                // The bitmap makes a round trip through PNG, so the clone receives pixel data
                // separate from this object's bitmap.
                _MapBitmap.Save(memory, ImageFormat.Png);
                memory.Seek(0, SeekOrigin.Begin);
                // рисунок, загруженный из потока, читает поток и после загрузки: копия держит свои пиксели
                using (Bitmap image = new(memory))
                    clonedObject.setPropertyValue("MapBitmap", new Bitmap(image));
            }
        }
        clonedObject.IsChangeNotificationEnabled = true;
        return cloneObj;
    }

    public override void Destroy()
    {
        ClearEntity();
        base.Destroy();
    }

    #endregion

    #region IObjectInitialize

    public override string getDefaultName()
    {
        return Resources.MapSubstrate;
    }

    #endregion

    #region IImagedObject

    public string ImageName => "globus.png";

    #endregion

    #region IObject

    public override IObject castToParent(IObject obj)
    {
        return obj?.getObject<CMapTerritoryManager>();
    }

    #endregion

    #region IGraphicObject

    public override void SetSelectedEntity(bool selected)
    {
        if (_picture_entity == null) return;
        // The picture is tinted half-transparent blue and coloured by entity; edges are drawn only
        // while it is selected.
        _picture_entity.Color = Color.FromArgb(0x7f, Color.Blue);
        _picture_entity.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
        _picture_entity.DrawEdge = selected;
        bool mapVisibility = ConfigBus.getParameter("MapVisible", true);
        // A selected layer stays visible even when MapVisible is off, but a disabled layer is
        // always hidden.
        _picture_entity.Visible = (selected || mapVisibility) && _IsEnabled;
    }

    #endregion

    #region CGraphicObject

    public override double GetTranslateZ()
    {
        // For example, order 0 gives the base offset, order 2 gives three times it, and order -1
        // gives 0.
        return (_order + 1) * base.GetTranslateZ();
    }

    #endregion
}
