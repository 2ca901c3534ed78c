/*
 * Base for a map background drawn as a flat, unselectable picture in the Eyeshot scene. initialize
 * registers properties tied to the state fields. Changes to the map source or bitmap call
 * UpdateEntities, which discards the picture entity, rebuilds it from the bitmap and adds it to
 * the model. It then resyncs visibility when the cursor holds the map or a group containing it,
 * and asks the viewport to redraw. The picture is sized from meters per pixel, centred on its own
 * origin, rotated about Z, then shifted by Translate plus a small Z offset.
 */
using welravo.BaseClasses;
using welravo.Objects.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;
using Vector3D = devDept.Geometry.Vector3D;
using telrara.Buses;
using telrara.Objects;

namespace welravo.Maps
{
    public abstract class CMapBitmap : CObject, IMapInterface
    {
        protected Bitmap _MapBitmap = null;
        protected string _Url = "";
        protected Vector3D _translate = new Vector3D();
        protected double _rotation = 0.0;
        private CDrawingBitmapProperty MapBitmapProperty;
        protected double _latitude;

        protected double _longitude;

        protected double _zoom;

        protected double _metersPerPixel;

        protected Picture _picture_entity = null;

        protected CMapBitmap()
        {
            
        }

        public override void initialize()
        {
            base.initialize();
            // The third constructor argument names the field the property is tied to; the change
            // handler set here rebuilds the picture when the map source changes.
            var urlProperty = new CMapBrowserProperty("Url", this, "_Url");
            urlProperty.Category = "02_Map";
            urlProperty.DisplayName = welravo.Properties.Resources.SelectBackground;
            urlProperty.setOnChange(OnBitmapPathChange);
            
            addProperty(urlProperty);
            
            // Kept in a field so that SetMapBitmap and GetMapBitmap go through this property
            // rather than _MapBitmap directly; it is hidden from display.
            MapBitmapProperty = new CDrawingBitmapProperty("MapBitmap", this, "_MapBitmap");
            MapBitmapProperty.IsVisible = false;
            MapBitmapProperty.setOnChange(MapBitmapPropertyChange);
            addProperty(MapBitmapProperty);
            
            addProperty(new CDoubleProperty("Latitude",this,"_latitude"){IsVisible=false});
            addProperty(new CDoubleProperty("Longitude",this,"_longitude"){IsVisible=false});
            addProperty(new CDoubleProperty("Zoom",this,"_zoom"){IsVisible=false});
            addProperty(new CDoubleProperty("MetersPerPixel",this,"_metersPerPixel"){IsVisible=false});
            addProperty(new CVector3DProperty("Translate", this, "_translate"){ IsVisible = false });
            addProperty(new CDoubleProperty("Rotation", this, "_rotation"){ IsVisible = false });
            
        }

        public override void afterLoad()
        {
            base.afterLoad();
        }

        protected virtual void OnBitmapPathChange(object obj = null)
        {
            UpdateEntities();
        }

        protected virtual void MapBitmapPropertyChange(Object obj)
        {
            UpdateEntities();
        }

        public virtual void ChangeScale(double scale)
        {
            // Scaling both the pixel size and the offset scales the picture about the world
            // origin. For scale 2, 0.05 m per pixel becomes 0.1 and a translation of (10, 0, 0)
            // becomes (20, 0, 0), so every point of the picture moves twice as far from the
            // origin.
            MetersPerPixel *= scale;
            Translate *= scale;
            UpdateEntities();
        }

        protected void RecreateEntity()
        {
            // The old entity is disposed and removed before a new one is made; AddToScene does
            // nothing if CreateEntity produced no entity.
            ClearEntity();
            CreateEntity();
            AddToScene();
        }

        public virtual void ClearEntity()
        {
            EyeShotEntityHelper.DisposeAndRemove(_picture_entity);
            // Set to null after disposal so that the null checks in AddToScene and
            // SetSelectedEntity treat the map as having no entity.
            _picture_entity = null;
        }

        private void CreateEntity()
        {
            var par = getProperty<CMapBrowserProperty>();
            // Nothing is built without a map source property or a loaded bitmap, which leaves
            // _picture_entity null.
            if (par != null && IsMapExist())
            {
                double xcoef =1;

                double locTX = 0.0;
                double locTY = 0.0;
                double width = 1.0;
                double height = 1.0;
                double wI = 200;
                double hI = 200;
                // With no stored pixel size, one is derived so that the longer bitmap side spans
                // the grid's X extent, and it is stored back for later rebuilds. Example: grid X
                // from -50 to 50 and a 2000 by 1000 bitmap give 0.05, so the picture is 100 by 50.
                if (this.MetersPerPixel <= 0)
                {
                    var grid=EyeShotEntityHelper.GetGrid();
                    var maxSide=Math.Max(_MapBitmap.Size.Width, _MapBitmap.Size.Height);
                    this.MetersPerPixel = (grid.Max.X - grid.Min.X)/maxSide;
                }

                wI = MetersPerPixel * _MapBitmap.Size.Width;
                hI = MetersPerPixel * _MapBitmap.Size.Height;
                if (xcoef < 1)
                {
                    locTX = -(wI / 2) * xcoef;
                    locTY = -(hI / 2);

                    width = wI * xcoef;
                    height = hI;
                    
                }
                else
                {
                    // Offsets of minus half the width and height put the picture's centre on the
                    // local origin, so the rotation turns it about its centre.
                    locTX = -(wI / 2);
                    locTY = -(hI/ 2) / xcoef;

                    width = wI;
                    height =  hI/ xcoef;
                    
                }


                // The rightmost transform applies first. The picture is centred, then rotated
                // about Z by Rotation converted from degrees to radians (90 gives π/2), then
                // translated by Translate with GetTranslateZ added to Z.
                var transform = new Translation(Translate+new Vector3D(0.0f, 0.0f, GetTranslateZ())) *
                        new Rotation(Rotation * Math.PI / 180, Vector3D.AxisZ)
                        * new Translation(new Vector3D(locTX, locTY, 0.0f));

                _picture_entity = new Picture(Plane.XY, width, height, _MapBitmap,true);
                _picture_entity.TransformBy(transform);
                _picture_entity.DrawEdge = false;
                _picture_entity.Lighted = false;
                _picture_entity.Selectable = false;
                _picture_entity.EntityData = this;
            }
        }

        public void GetSnapPoints(List<Point3D> snapPoints)
        {
        }

        public void SetMapBitmap(Bitmap bitmap)
        {
            MapBitmapProperty.setValue(bitmap);
        }

        public Bitmap GetMapBitmap()
        {
            return MapBitmapProperty.getValue();
        }

        public virtual double GetTranslateZ()
        {
            // Places the picture just below the z = 0 plane; subclasses may override this depth.
            return -1e-3;
        }

        public virtual void UpdateEntities()
        {
            RecreateEntity();
            // True when the cursor holds a group object other than this map whose members include
            // it; Array.Find returns null when no member matches.
            var mapIsSetAsGroup = _model.Cursor.Object != this && _model.Cursor.Object is CGroupObject groupObject && Array.Find(groupObject.getObjects(), o => o==this) != null;
            if (_model.Cursor.Object == this || mapIsSetAsGroup) 
                SetSelectedEntity(true);
            // The entity is always rebuilt, but the viewport invalidation message is sent only
            // while change notifications are enabled.
            if (IsChangeNotificationEnabled)
                MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null);
        }        

        private void AddToScene()
        {
            var e = _picture_entity;
            if (e == null)
                return;
            EyeShotEntityHelper.AddToModel(e);
        }

        public virtual void SetSelectedEntity(bool selected)
        {
            if (_picture_entity == null)
                return;
            // Visibility depends on the MapVisible setting (true if unset) and on a bitmap being
            // present. The model is touched only when this differs from the entity's current
            // Visible flag.
            bool isVisible = ConfigBus.getParameter<bool>("MapVisible", true) && IsMapExist();
            if (_picture_entity.Visible != isVisible)
            {
                if (isVisible)
                    EyeShotEntityHelper.TryAddToModel(_picture_entity);
                else
                    EyeShotEntityHelper.TryRemoveFromModel(_picture_entity);
                
                _picture_entity.Visible = isVisible;
            }
        }

        public string ScreenshotCaption => getDefaultName();

        public Entity GetEntity()
        {
            return null;
        }

        public bool IsMapExist()
        {
            return _MapBitmap != null;
        }

        public double Latitude
        {
            get => _latitude;
            set => _latitude = value;
        }

        public double Longitude
        {
            get => _longitude;
            set => _longitude = value;
        }

        public double Zoom
        {
            get => _zoom;
            set => _zoom = value;
        }

        public double MetersPerPixel
        {
            get => _metersPerPixel;
            set => _metersPerPixel = value;
        }

        public Vector3D Translate
        {
            get => _translate;
            set { 
                _translate = value;
            }
        }

        public double Rotation
        {
            get => _rotation;
            set { 
                _rotation = value;
            }
        }

        public void OnGeometryChange()
        {
            // Geometry changes rebuild the picture only while change notifications are enabled.
            if (!IsChangeNotificationEnabled)
                return;
            UpdateEntities();
        }
    }
}
