/*
 * Models a building as a closed footprint raised from Level to Level + Height, exposes its
 * settings to the property editor and draws it as a prism in the Eyeshot scene. Geometry edits
 * from Vertices, Level and Height all go through OnGeometryChange, which recomputes the area and
 * 2D polygon, drops the cached roof segments and rebuilds the entities. The mesh lives in a Block
 * owned by this object and is shown through a BlockReference lifted by Level. ClearEntity
 * therefore runs before each rebuild and on Destroy. UpdatePropertiesCondition shows or hides the
 * facet-protection option based on the grid flag and the roof height.
 */
using telrara.Buses;
using telrara.Helpers;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using welravo.BaseClasses;
using welravo.Objects.Properties;
using Resources = welravo.Properties.Resources;
using welravo.BaseClasses.Protection;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Block = devDept.Eyeshot.Block;
using Color = System.Drawing.Color;
using Entity = devDept.Eyeshot.Entities.Entity;

namespace welravo.Objects;

public class CBuilding : CObject, IBuilding, IPolygonObject, ISelectedEntityObject, IObjectWithGridProtector
{
    #region Parameters

    protected string _Description = "";
    protected int _Color;
    protected double _Level;
    protected double _Height = 4;
    protected double _Square;
    protected bool _IsGridEnabled;
    protected bool _IsFacetsProtected;
    protected List<Point3D> _Vertices;
    protected int _order = -1;
    /// <summary>
    /// Cache of the roof edges, built on first read of Segments and reset by OnGeometryChange so
    /// the next read uses the current Level + Height.
    /// </summary>
    private Segment3D[] _Segments;
    protected Block _block;
    protected Entity _entity;

    #endregion

    public override void initialize()
    {
        base.initialize();
        // AcceptsReturn lets Enter add line breaks to the description, while NoWrap keeps long
        // lines unwrapped in the edit field.
        addProperty(new CTextProperty("Description", this, "_Description")
        {
            DisplayName = Resources.Description,
            Category = "00_Identification",
            TextWrapping = TextWrapping.NoWrap,
            MinWidthEditField = 200.0,
            AcceptsReturn = true
        });
        // Any colour change rebuilds the entities so the mesh picks up the new colour; only edits
        // made by the user also invalidate the viewport layout.
        addProperty(new CColorProperty("Color", this, "_Color")
        {
            DisplayName = telrara.Properties.Resources.Color,
            Category = "00_Identification",
            Order = 3,
            WidthEditField = 200.0,
            OnChange = delegate
            {
                UpdateEntities();
            },
            OnChangedByUser = delegate
            {
                MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE);
            }
        });
        // The colour is seeded after the property is registered and stored as an ARGB int; the
        // Color accessor converts it back.
        _Color = Utils.GetObjectColorARGB(this);

        // Vertices are hidden from the editor, and every change goes through OnGeometryChange so
        // the area, polygon, segments and mesh stay consistent.
        addProperty(new CPoints3DProperty("Vertices", this, "_Vertices")
        {
            IsVisible = false,
            isAffectsTheResult = true,
            OnChange = delegate
            {
                OnGeometryChange();
            }
        });
        // A Level change moves the entity and can flip the facet-protection visibility, because
        // that test uses Level + Height.
        addProperty(new CDoubleProperty("Level", this, "_Level")
        {
            DisplayName = Resources.Level,
            Category = "10_Calc",
            isInReport = true,
            Format = "0.##",
            MeasureUnit = telrara.Properties.Resources.muMeter,
            MinValue = -50,
            MaxValue = 150,
            OnChange = delegate
            {
                OnGeometryChange();
                UpdatePropertiesCondition();
            },
            OnChangedByUser = delegate
            {
                MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE);
            }
        });
        addProperty(new CDoubleProperty("Height", this, "_Height")
        {
            DisplayName = Resources.Height,
            Category = "10_Calc",
            isInReport = true,
            Format = "0.##",
            MeasureUnit = telrara.Properties.Resources.muMeter,
            MinValue = 1,
            MaxValue = 150,
            OnChange = delegate
            {
                OnGeometryChange();
                UpdatePropertiesCondition();
            },
            OnChangedByUser = delegate
            {
                MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE);
            }
        });
        // Square is read-only in the editor and is written only by CreatePolygon from the
        // vertices.
        addProperty(new CDoubleProperty("Square", this, "_Square")
        {
            DisplayName = Resources.Square,
            Category = "10_Calc",
            Format = "0.#",
            MeasureUnit = telrara.Properties.Resources.muM2,
            IsReadOnly = true,
            isInReport = true,
            MinValue = 0.1
        });
        addProperty(new CBoolProperty("IsGridEnabled", this, "_IsGridEnabled")
        {
            DisplayName = Resources.LightningProtectionMesh,
            Category = "10_Calc",
            isAffectsTheResult = true,
            OnChange = delegate
            {
                UpdatePropertiesCondition();
            }
        });
        addProperty(new CBoolProperty("IsFacetsProtected", this, "_IsFacetsProtected")
        {
            Category = "10_Calc",
            DisplayName = Resources.IsFacetsProtected,
            ToolTip = Resources.IsFacetsProtectedToolTip,
            isAffectsTheResult = true
        });
        addProperty(new CIntProperty("Order", this, "_order")
        {
            IsVisible = false
        });

        // This runs once all properties exist, because it looks up IsFacetsProtected with
        // getProperty.
        UpdatePropertiesCondition();
    }

    public override string getDefaultName()
    {
        return telrara.Properties.Resources.Building;
    }

    public string ScreenshotCaption => getDefaultName();

    #region IImagedObject

    public string ImageName => "Building.png";

    #endregion

    #region IObject

    public override IObject castToParent(IObject obj)
    {
        // The parent is the first IZonesManager in the given object's model, or null when the
        // object or its model is null.
        return obj?.Model?.getFirstObject<IZonesManager>();
    }

    #endregion

    #region IBuilding

    public string Description { get => _Description; set => _Description = value; }
    /// <summary>
    /// Color, Level and Height setters go through setPropertyValue and so fire their OnChange
    /// handlers; the Description, Order, IsGridEnabled and IsFacetsProtected setters write the
    /// fields directly and fire none.
    /// </summary>
    public Color Color { get => _Color.ToColorSDC(); set => setPropertyValue("Color", value.ToArgb()); }
    public double Level { get => _Level; set => setPropertyValue("Level", value); }
    public double Height { get => _Height; set => setPropertyValue("Height", value); }
    public int Order { get => _order; set => _order = value; }

    #endregion

    #region IPolygonObject

    public Polygon2D Polygon { get; private set; }

    #endregion

    #region CBuilding

    public double Square => _Square;
    public bool IsGridEnabled { get => _IsGridEnabled; set => _IsGridEnabled = value; }
    public bool IsFacetsProtected { get => _IsFacetsProtected; set => _IsFacetsProtected = value; }

    #endregion

    #region IPolylineObject

    public List<Point3D> Vertices
    {
        get => _Vertices;
        set => setPropertyValue("Vertices", value);
    }

    public bool IsVertexLoop => true;

    /// <summary>
    /// Builds the closed ring of roof edges at Level + Height and expects a non-empty vertex list;
    /// for vertices A, B, C it yields C-A, A-B, B-C.
    /// </summary>
    public Segment3D[] Segments
    {
        get
        {
            if (_Segments == null)
            {
                Point3D[] roofVertices = Vertices
                    .Select(v => new Point3D(v.X, v.Y, Level + Height)).ToArray();
                // Starting from the last vertex makes the first segment close the loop back to the
                // first vertex.
                Point3D vertexLast = roofVertices.Last();

                _Segments = roofVertices.Select(v2 =>
                {
                    Segment3D segment = new Segment3D(vertexLast, v2);
                    vertexLast = v2;
                    return segment;
                }).ToArray();
            }
            return _Segments;
        }
    }

    #endregion

    #region IObject

    public override void Destroy()
    {
        ClearEntity();
        base.Destroy();
    }

    #endregion

    #region IObjectWithGridProtector

    // Для расчета зон крыша с сеткой стоит там же, где нарисована: на отметке Level + Height
    double ISparkProtector.Height => Level + Height;

    /// <summary>
    /// The polygon and area are rebuilt first, then the segment cache is cleared, and only then are
    /// the entities recreated from the new state.
    /// </summary>
    public void OnGeometryChange()
    {
        CreatePolygon();
        _Segments = null;
        UpdateEntities();
    }

    protected void CreatePolygon()
    {
        // With no vertices, Square and Polygon keep their previous values.
        if (_Vertices == null) return;

        _Square = Utility.PolygonArea(_Vertices);
        Polygon = new Polygon2D(_Vertices.ToArray());
        Polygon.UpdateBoundingRect();
    }

    /// <summary>
    /// After loading, only the area and polygon are rebuilt; the scene entities are not created
    /// here.
    /// </summary>
    public override void afterLoad()
    {
        CreatePolygon();
    }

    #endregion

    #region IGraphicObject

    public override void UpdatePropertiesCondition(bool bWithChilds = false)
    {
        // For example, with the grid on, Level 18 and Height 4 give 22 > 20, so the option is
        // shown; Level 10 and Height 4 give 14, so it is hidden.
        getProperty("IsFacetsProtected").IsVisible = IsGridEnabled && Level + Height > 20;
        if (IsChangeNotificationEnabled) MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_PROPERTY_VIEW, this);
    }

    public void UpdateEntities()
    {
        // The selection state is read before ClearEntity disposes the old reference, then
        // reapplied to the new one.
        bool selected = _entity != null && _entity.Selected;
        ClearEntity();
        CreateEntity();
        if (selected) SetSelectedEntity(selected);
        AddToScene();
    }

    private void CreateEntity()
    {
        if (_Vertices == null) return;
        // On a missing footprint or a NaN height, _block and _entity stay null after ClearEntity.
        if (double.IsNaN(Height)) return;
        // The block and its reference share getId(); the reference names its block by that id.
        _block = new Block(getId());

        // The mesh is built in block coordinates up to Height minus 0.1, and Level is applied
        // afterwards by translating the reference.
        Mesh mesh = EyeShotEntityHelper.CreatePolygon3D(_Vertices, Height - 0.1);
        mesh.Color = Color;
        // Both the mesh and the reference carry this object as EntityData, so a picked entity can
        // be mapped back to the building.
        mesh.EntityData = this;
        _block.Entities.Add(mesh);

        _entity = new BlockReference(getId()) { EntityData = this };
        _entity.Translate(0, 0, Level);
    }

    public void GetSnapPoints(List<Point3D> snapPoints)
    {
        // Snap points sit on the roof, at each vertex's X and Y and at Level + Height.
        _Vertices.ForEach(v => snapPoints.Add(new Point3D(v.X, v.Y, _Level + _Height)));
    }

    public void ClearEntity()
    {
        // Each mesh in the block is disposed and removed before the block itself.
        if (_block != null)
        {
            foreach (Entity mesh in _block.Entities)
                EyeShotEntityHelper.DisposeAndRemove(mesh);
            EyeShotEntityHelper.DisposeAndRemove(_block);
            _block = null;
        }
        _entity?.DisposeAndRemove();
        _entity = null;
    }

    public void SetSelectedEntity(bool selected)
    {
        if (_entity == null) return;
        _entity.Selected = selected;
    }

    private void AddToScene()
    {
        // The block is added before the reference that names it.
        EyeShotEntityHelper.AddToModel(_block);
        EyeShotEntityHelper.AddToModel(_entity);
    }

    public Entity GetEntity() => _entity;

    #endregion
}
