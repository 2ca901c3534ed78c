/*
 * Models storage tanks as editable objects that each own one 3D mesh. An abstract base registers
 * the identification and geometry properties, and three subclasses build a horizontal cylinder, a
 * sphere or a vertical cylinder. Each property is bound by name to a protected backing field, and
 * the public setters go through setPropertyValue so the registered callbacks run. Geometry and
 * color changes rebuild the mesh through UpdateEntities, and user edits also post a
 * viewport-invalidate message on the bus. Subclass constructors set default sizes before
 * initialize, and each subclass initialize builds the first mesh once all properties exist.
 */
using telrara.Buses;
using telrara.Helpers;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using welravo.BaseClasses;
using Resources = welravo.Properties.Resources;
using welravo.Objects.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using Color = System.Drawing.Color;

namespace welravo.Objects
{
    /// <summary>
    /// The base class for all tank types containing shared properties and methods.
    /// </summary>
    public abstract class CTank : CObject, ITank
    {
        #region Protected data
        protected string _Description;
        /// <summary>
        /// Stored as an ARGB integer; the Color property converts it to and from
        /// System.Drawing.Color.
        /// </summary>
        protected int _Color;
        /// <summary>
        /// Diameter in meters; each subclass constructor sets its own default before initialize
        /// registers the property.
        /// </summary>
        protected double _D;
        /// <summary>
        /// Installation level, the Z where the tank's bottom sits; the property limits it to
        /// -50..150.
        /// </summary>
        protected double _Level;
        /// <summary>
        /// Rotation about the vertical axis, passed unchanged to the mesh rotation; only the
        /// horizontal tank applies it.
        /// </summary>
        protected double _Orientation;
        /// <summary>
        /// Starts undefined; only X and Y are used when placing a mesh, and Z is ignored by every
        /// subclass.
        /// </summary>
        protected Point3D _Location = Utils.UndefinedLocation;
        /// <summary>
        /// The mesh currently shown for this tank, or null before the first build and after
        /// ClearEntity; it is disposed on every rebuild and on Destroy.
        /// </summary>
        protected Entity _entity;
        #endregion Protected data

        #region Constructor, initialization methods for setting default names, icons and properties
        protected CTank() { }

        abstract public string ImageName { get; }

        public override void initialize()
        {
            base.initialize();

            // Each property names its backing field as a string, so renaming a field without
            // changing this string breaks the binding.
            CTextProperty pDescription = new CTextProperty("Description", this, "_Description")
            {
                DisplayName = Resources.Description,
                Category = "00_Identification",
                TextWrapping = TextWrapping.NoWrap,
                MinWidthEditField = 200,
                AcceptsReturn = true
            };
            addProperty(pDescription);

            CColorProperty colorProp = new CColorProperty("Color", this, "_Color")
            {
                DisplayName = telrara.Properties.Resources.Color,
                Category = "00_Identification",
                Order = 3, // color is the third property of the category
                WidthEditField = 200,
                OnChange = o => UpdateEntities(),
                OnChangedByUser = o => MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null),
            };
            addProperty(colorProp);
            // Written straight to the field, so OnChange does not fire and no mesh rebuild happens
            // here.
            _Color = Utils.GetObjectColorARGB(this);

            // Level, D, L and H share one pattern: OnChange rebuilds the mesh, and a user edit
            // also posts the viewport-invalidate message.
            CDoubleProperty pLevel = new CDoubleProperty("Level", this, "_Level")
            {
                DisplayName = Resources.InstallationLevel,
                Category = "10_Calc",
                isInReport = true,
                Format = "0.##",
                MeasureUnit = telrara.Properties.Resources.muMeter,
                MinValue = -50,
                MaxValue = 150,
                OnChange = o => OnGeometryChange(),
                OnChangedByUser = o => MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null)
            };
            addProperty(pLevel);

            CDoubleProperty pD = new CDoubleProperty("D", this, "_D")
            {
                DisplayName = Resources.Diameter,
                Category = "10_Calc",
                isInReport = true,
                Format = "0.##",
                MeasureUnit = telrara.Properties.Resources.muMeter,
                MinValue = 1,
                MaxValue =50,
                OnChange = o => OnGeometryChange(),
                OnChangedByUser = o => MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null)
            };
            addProperty(pD);

            // Location and Orientation are hidden from the property grid; they are set from code
            // but still rebuild the mesh when changed.
            CPoint3DProperty pLocation = new CPoint3DProperty("Location", this, "_Location")
            {
                IsVisible = false,
                OnChange = o => OnGeometryChange()
            };
            addProperty(pLocation);

            CDoubleProperty pOrientation = new CDoubleProperty("Orientation", this, "_Orientation")
            {
                IsVisible = false,
                OnChange = o => OnGeometryChange()
            };
            addProperty(pOrientation);
        }
        #endregion Constructor, initialization methods for setting default names, icons and properties

        #region Methods for IObject interface implementation
        /// <summary>
        /// IObject function returning the parent that "owns" the given object.
        /// </summary>
        /// <param name="obj">The object of whom to get a new parent.</param>
        /// <returns>Returns the first zones manager of the object's model, or null.</returns>
        public override IObject castToParent(IObject obj)
        {
            // A null object has no parent; a null Model also yields null through the conditional
            // access below.
            if (obj is null)
                return null;
            return obj.Model?.getFirstObject<IZonesManager>();
        }
        #endregion Methods for IObject interface implementation

        #region Properties exposed
        public string Description
        {
            get => _Description;
            set => setPropertyValue(nameof(Description), value);
        }

        /// <summary>
        /// The setter stores value.ToArgb(), so the property and the int field describe the same
        /// color.
        /// </summary>
        public Color Color
        {
            get => _Color.ToColorSDC();
            set => setPropertyValue(nameof(Color), value.ToArgb());
        }

        public double D
        {
            get => _D;
            set => setPropertyValue(nameof(D), value);
        }

        public double Level
        {
            get => _Level;
            set => setPropertyValue(nameof(Level), value);
        }

        public Point3D Location
        {
            get => _Location;
            set => setPropertyValue(nameof(Location), value);
        }

        public double Orientation
        {
            get => _Orientation;
            set => setPropertyValue(nameof(Orientation), value);
        }

        public string ScreenshotCaption => Name;
        #endregion Properties exposed

        #region Other methods
        /// <summary>
        /// The mesh is disposed and removed from the model before the base teardown runs.
        /// </summary>
        public override void Destroy()
        {
            ClearEntity();
            base.Destroy();
        }

        /// <summary>
        /// Replaces the mesh wholesale: the old entity is dropped, the subclass builds a new one,
        /// the selection is restored and the result is added to the model.
        /// </summary>
        public void UpdateEntities()
        {
            // Selection is read before ClearEntity nulls _entity; otherwise the rebuilt mesh would
            // lose it.
            bool selected = _entity != null && _entity.Selected;
            ClearEntity();
            // CreateEntity must assign _entity, because AddToScene dereferences it with no null
            // check.
            CreateEntity();
            if (selected)
                SetSelectedEntity(selected);
            AddToScene();
        }

        public void ClearEntity()
        {
            // When _entity is already null, this does nothing, so repeated calls are harmless.
            _entity?.DisposeAndRemove();
            _entity = null;
        }

        /// <summary>
        /// Every geometry property funnels here, so any change rebuilds the whole mesh instead of
        /// adjusting it.
        /// </summary>
        public void OnGeometryChange() => UpdateEntities();

        public void SetSelectedEntity(bool selected)
        {
            // Before the first build, or after ClearEntity, there is nothing to select.
            if (_entity == null)
                return;
            _entity.Selected = selected;
        }

        /// <summary>
        /// The horizontal and vertical CreateEntity set no color themselves, so this call is where
        /// the tank's color reaches the model.
        /// </summary>
        private void AddToScene() => _entity.AddToModel(Color);

        public Entity GetEntity() => _entity;

        abstract public void CreateEntity();
        /// <summary>
        /// Implementations append one point to the caller's list rather than replacing its
        /// contents.
        /// </summary>
        abstract public void GetSnapPoints(List<Point3D> snapPoints);
        #endregion Other methods
    }

    /// <summary>
    /// Represents the horizontal tank as a horizontal cylinder lying along its orientation, resting on its installation level.
    /// </summary>
    public class CTankHorizontal : CTank
    {
        #region Protected data
        /// <summary>
        /// Length along the cylinder axis, default 4 m, property range 1..100.
        /// </summary>
        protected double _L = 4.0d;
        #endregion Protected data

        #region Constructor, initialization methods for setting default names, icons and properties
        public CTankHorizontal()
        {
            // Set before initialize so the first mesh built there uses a 2 m diameter.
            _D = 2.0d;
        }
        #endregion Constructor, initialization methods for setting default names, icons and properties

        #region Methods for IObject interface implementation
        public override void initialize()
        {
            base.initialize();

            CDoubleProperty pL = new CDoubleProperty("L", this, "_L")
            {
                DisplayName = Resources.Length,
                Category = "10_Calc",
                isInReport = true,
                Format = "0.##",
                MeasureUnit = telrara.Properties.Resources.muMeter,
                MinValue = 1,
                MaxValue = 100,
                OnChange = o => OnGeometryChange(),
                OnChangedByUser = o => MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null)
            };
            addProperty(pL);

            // Runs after L is registered, so the first mesh is built with every default in place.
            OnGeometryChange();
            UpdatePropertiesCondition(false);
        }

        public override string getDefaultName() => Resources.HorizontalTank;

        public override string ImageName => "TankHorizontal.png";
        #endregion Methods for IObject interface implementation

        #region Properties exposed
        public double L
        {
            get => _L;
            set => setPropertyValue(nameof(L), value);
        }
        #endregion Properties exposed

        #region Other methods
        public override void CreateEntity()
        {
            Mesh mesh = Mesh.CreateCylinder(_D / 2.0d, _L, 30);
            // A quarter turn about Y swings the cylinder's axis from Z onto X, so it spans x from
            // 0 to L.
            mesh.Rotate(Math.PI / 2, Vector3D.AxisY);
            // Centres the length on the origin and lifts the axis by D/2 so the shell rests on
            // Level; with D=2, L=4 and Level=0 the tank spans x -2..2 and z 0..2.
            mesh.Translate(-L / 2, 0, Level + _D / 2.0d);
            mesh.LightWeight = true;
            mesh.LineWeight = float.NaN;
            _entity = mesh;
            // Rotating about Z through the origin, still the tank centre at this point, turns the
            // tank in place before it moves to Location.
            _entity.Rotate(_Orientation, Vector3D.AxisZ);
            _entity.Translate(_Location.X, _Location.Y, 0.0d);
            // EntityData links the mesh back to this tank object.
            _entity.EntityData = this;
        }

        /// <summary>
        /// The point's Z is the diameter alone; Level is not added.
        /// </summary>
        public override void GetSnapPoints(List<Point3D> snapPoints) => snapPoints.Add(new Point3D(_Location.X, _Location.Y, _D));
        #endregion Other methods
    }

    /// <summary>
    /// Spherical tank: a sphere of diameter D whose bottom rests on Level, with no extra size
    /// property.
    /// </summary>
    class CTankSpherical : CTank
    {
        #region Constructor, initialization methods for setting default names, icons and properties
        public CTankSpherical()
        {
            // Default diameter of 10.5 m, used by the first mesh built in initialize.
            _D = 10.5;
        }
        #endregion Constructor, initialization methods for setting default names, icons and properties

        #region Methods for IObject interface implementation
        public override string getDefaultName() => Resources.TankSpherical;

        public override void initialize()
        {
            base.initialize();

            // Builds the first mesh after the base properties are registered.
            OnGeometryChange();
            UpdatePropertiesCondition(false);
        }

        public override string ImageName => "TankSpherical.png";
        #endregion Methods for IObject interface implementation

        #region Other methods
        public override void CreateEntity()
        {
            // The sphere is centred on the origin with radius D/2 and 16 divisions in each
            // direction.
            Mesh mesh = Mesh.CreateSphere(D / 2.0d, 16, 16, Mesh.natureType.MulticolorSmooth);

            // Lifts the sphere so its bottom touches z=0 before Level is applied.
            mesh.Translate(0, 0, D / 2.0d);
            mesh.LightWeight = true;
            mesh.LineWeight = float.NaN;

            // Unlike the other two tanks, this mesh carries the tank color itself.
            mesh.ColorMethod = colorMethodType.byLayer;
            mesh.Color = Color;
            mesh.EntityData = this;

            // Level is added after the D/2 lift; with D=10.5 and Level=2 the centre ends at
            // z=7.25.
            mesh.Translate(_Location.X, _Location.Y, Level);

            _entity = mesh;
        }

        /// <summary>
        /// The point's Z is the diameter alone; Level is not added.
        /// </summary>
        public override void GetSnapPoints(List<Point3D> snapPoints) => snapPoints.Add(new Point3D(_Location.X, _Location.Y, _D));
        #endregion Other methods
    }

    /// <summary>
    /// Represents the vertical tank as a vertical cylinder standing on its installation level.
    /// </summary>
    public class CTankVertical : CTank
    {
        #region Protected data
        /// <summary>
        /// Height of the shell, default 12 m, property range 0.2..100.
        /// </summary>
        protected double _H = 12.0;
        #endregion Protected data

        #region Constructor, initialization methods for setting default names, icons and properties
        public CTankVertical()
        {
            // Set before initialize so the first mesh uses a 10.5 m diameter.
            _D = 10.5;
        }
        #endregion Constructor

        #region Methods for IObject interface implementation
        public override void initialize()
        {
            base.initialize();

            CDoubleProperty pH = new CDoubleProperty("H", this, "_H")
            {
                DisplayName = Resources.Height,
                Category = "10_Calc",
                isInReport = true,
                Format = "0.##",
                MeasureUnit = telrara.Properties.Resources.muMeter,
                MinValue = 0.2,
                MaxValue = 100,
                OnChange = o => OnGeometryChange(),
                OnChangedByUser = o => MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null)
            };
            addProperty(pH);

            // Runs after H is registered, so the first mesh uses the default height.
            OnGeometryChange();
            UpdatePropertiesCondition(false);
        }

        public override string getDefaultName() => Resources.VerticalTank;

        public override string ImageName => "TankVertical.png";
        #endregion Methods for IObject interface implementation

        #region Properties exposed
        public double H
        {
            get => _H;
            set => setPropertyValue(nameof(H), value);
        }
        #endregion Properties exposed

        #region Other methods
        public override void CreateEntity()
        {
            // Radius D/2 and height H, with 30 sides.
            Mesh mesh = Mesh.CreateCylinder(D / 2.0d, H, 30);
            mesh.LightWeight = true;
            mesh.LineWeight = float.NaN;

            _entity = mesh;
            // The base is placed at Level, so with the defaults and Level=0 the shell spans z from
            // 0 to 12; Orientation is not applied.
            _entity.Translate(_Location.X, _Location.Y, Level);
            _entity.EntityData = this;
        }

        /// <summary>
        /// The point's Z is the height alone; Level is not added.
        /// </summary>
        public override void GetSnapPoints(List<Point3D> snapPoints) => snapPoints.Add(new Point3D(_Location.X, _Location.Y, _H));
        #endregion Other methods
    }
}
