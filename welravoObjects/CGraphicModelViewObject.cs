/*
 * Keeps a viewport camera as separately stored properties so it can be saved with the model and
 * restored later. SetCamera copies a camera's target, distance, rotation quaternion, projection
 * mode, focal length, zoom and anaglyph flag through the property setters. GetCamera builds a
 * fresh Camera from the stored values.
 */
using telrara.Objects;
using devDept.Eyeshot;
using devDept.Geometry;
using devDept.Graphics;
using welravo.Objects.Properties;

namespace welravo.Objects;

public class CGraphicModelViewObject : CObject, IGraphicModelViewObject
{
    #region Parameters

    /// <summary>
    /// These defaults describe the starting view that is used until SetCamera stores another one.
    /// </summary>
    private bool _Is2DView = false;
    private Point3D _Target = Point3D.Origin;
    private double _Distance = 617.1010071662834;
    private double _X = 0.12940952255126034;
    private double _Y = 0.2241438680420134;
    private double _Z = 0.4829629131445341;
    private double _W = 0.8365163037378079;
    /// <summary>
    /// The projection is stored as an int and cast to and from projectionType.
    /// </summary>
    private int _ProjectionMode = 1;
    private double _FocalLength = 40;
    private double _ZoomFactor = 1;
    private bool _Anaglyph3D = false;

    #endregion

    #region IGraphicModelViewObject

    /// <summary>
    /// Every setter goes through setPropertyValue, so each field changes through the property
    /// system and not by direct assignment.
    /// </summary>
    public bool Is2DView { get => _Is2DView; set => setPropertyValue("Is2DView", value); }
    public Point3D Target { get => _Target; set => setPropertyValue("Target", value); }
    public double Distance { get => _Distance; set => setPropertyValue("Distance", value); }
    public double X { get => _X; set => setPropertyValue("X", value); }
    public double Y { get => _Y; set => setPropertyValue("Y", value); }
    public double Z { get => _Z; set => setPropertyValue("Z", value); }
    public double W { get => _W; set => setPropertyValue("W", value); }
    public int ProjectionMode { get => _ProjectionMode; set => setPropertyValue("ProjectionMode", value); }
    public double FocalLength { get => _FocalLength; set => setPropertyValue("FocalLength", value); }
    public double ZoomFactor { get => _ZoomFactor; set => setPropertyValue("ZoomFactor", value); }
    public bool Anaglyph3D { get => _Anaglyph3D; set => setPropertyValue("Anaglyph3D", value); }

    public Camera GetCamera()
    {
        // Is2DView and Anaglyph3D are stored but are not passed to the new camera.
        return new Camera(Target, Distance, new Quaternion(X, Y, Z, W), (projectionType)ProjectionMode, FocalLength, ZoomFactor);
    }

    public void SetCamera(Camera camera)
    {
        Target = camera.Target;
        Distance = camera.Distance;
        // The rotation is stored as four doubles and rebuilt in the same X, Y, Z, W order in
        // GetCamera.
        X = camera.Rotation.X; Y = camera.Rotation.Y;
        Z = camera.Rotation.Z; W = camera.Rotation.W;
        ProjectionMode = (int)camera.ProjectionMode;
        FocalLength = camera.FocalLength;
        ZoomFactor = camera.ZoomFactor;
        Anaglyph3D = camera.Anaglyph3D;
    }

    #endregion

    #region IObject

    /// <summary>
    /// Each property binds to its field by the name in the string, so renaming a field also
    /// requires changing that string.
    /// </summary>
    public override void initialize()
    {
        base.initialize();
        addProperty(new CBoolProperty("Is2DView", this, "_Is2DView"));
        addProperty(new CPoint3DProperty("Target", this, "_Target"));
        addProperty(new CDoubleProperty("Distance", this, "_Distance"));
        addProperty(new CDoubleProperty("X", this, "_X"));
        addProperty(new CDoubleProperty("Y", this, "_Y"));
        addProperty(new CDoubleProperty("Z", this, "_Z"));
        addProperty(new CDoubleProperty("W", this, "_W"));
        addProperty(new CIntProperty("ProjectionMode", this, "_ProjectionMode"));
        addProperty(new CDoubleProperty("FocalLength", this, "_FocalLength"));
        addProperty(new CDoubleProperty("ZoomFactor", this, "_ZoomFactor"));
        addProperty(new CBoolProperty("Anaglyph3D", this, "_Anaglyph3D"));
    }

    public override void afterLoad()
    {
        base.afterLoad();
    }

    #endregion

    #region CObject

    public override IObject castToParent(IObject obj)
    {
        // Returns null, so this object never names a parent type.
        return null;
    }

    public override string getDefaultName()
    {
        return "GraphicModelViewObject";
    }

    #endregion
}
