/*
 * Defines a vertical cut through the result zones, given by a line of exactly two vertices in
 * plan. The vertices produce a vertical section plane for the base section code and a grey
 * polyline drawn at zero height in the model. Changing the vertices through the property triggers
 * OnGeometryChange and a viewport redraw, and UpdateEntities rebuilds both the base geometry and
 * the line.
 */
using telrara.Buses;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using welravo.BaseClasses;
using welravo.BaseClasses.Results;
using welravo.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using CPoints3DProperty = welravo.Objects.Properties.CPoints3DProperty;

namespace welravo.Objects.Results
{
    public class CVerticalSection : CSection, IFixedVertexCountObject, IVerticalSection
    {
        public CVerticalSection()
        {
            IsNameIndexEnabled = true;
        }

        public override string getDefaultName()
        {
            return Resources.VerticalSection;
        }
        public override string ImageName => "VerticalSection.png";
        public override IObject castToParent(IObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            // Every vertical section hangs under the model's first results manager, whatever
            // object is passed in.
            return obj.Model?.getFirstObject<IResultsManager>();
        }

        public override string ScreenshotCaption => $"{Resources.VerticalSectionOfTheProtectionZone} {Name}";

        public override void initialize()
        {
            base.initialize();

            // The property is bound to the _Vertices field, so the Vertices setter writes through
            // it and runs this change handler.
            addProperty(new CPoints3DProperty("Vertices", this, nameof(_Vertices)) { IsVisible = false, OnChange = (_) => { OnGeometryChange(); if (IsChangeNotificationEnabled) MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null); }, });
        }



        protected List<Point3D> _Vertices;
        public List<Point3D> Vertices { get => _Vertices; set => setPropertyValue("Vertices", value); }

        public bool IsVertexLoop => false;

        /// <summary>
        /// Two vertices and no closing loop, so the section is a single straight segment.
        /// </summary>
        public int FixedVertexCount => 2;


        private LinearPath _sectionLine;



        /// <summary>
        /// At least two vertices whose first and last points are more than 1e-6 apart are needed,
        /// otherwise the direction in SectionPlane would have no length to normalise.
        /// </summary>
        private bool IsGeometryValid => Vertices != null && Vertices.Count > 1 && Point2D.Distance(Vertices[0], Vertices[Vertices.Count - 1]) > 1e-6;

        /// <summary>
        /// Builds a vertical plane from the first and last vertex, e.g. P0 (0,0,5) and P1 (3,4,9)
        /// give origin (0,0,0) with axes (0.6,0.8,0) and Z; null while the geometry is invalid.
        /// </summary>
        protected override Plane SectionPlane
        {
            get
            {
                if (!IsGeometryValid) return null;

                var P0 = Vertices[0];
                var P1 = Vertices[Vertices.Count - 1];

                var v = new Vector3D(P1.X - P0.X, P1.Y - P0.Y, 0);
                v.Normalize();

                return new Plane(new Point3D(P0.X, P0.Y, 0), v, Vector3D.AxisZ);
            }
        }

        protected override string BlockNameSuffix => "vx - " + getId();

        public override void UpdateEntities()
        {
            base.UpdateEntities();

            // The base geometry is rebuilt first, then the plan line.
            UpdateSectionLine();
        }

        public override void Destroy()
        {
            // The line is removed from the model before the base object is destroyed.
            ClearSectionLine();

            base.Destroy();
        }

        public override Entity GetEntity() => _sectionLine;

        private void ClearSectionLine()
        {
            EyeShotEntityHelper.DisposeAndRemove(_sectionLine);
            _sectionLine = null;
        }

        private void UpdateSectionLine()
        {
            // The selection state is read before disposal so the rebuilt line stays selected if
            // the old one was.
            var selected = _sectionLine != null && _sectionLine.Selected == true;
            ClearSectionLine();

            if (!IsGeometryValid)
            {
                return;
            }

            // Vertex heights are dropped so the line lies at zero height; EntityData points back
            // to this section.
            _sectionLine = new LinearPath(Vertices.Select(v => new Point3D(v.X, v.Y, 0)).ToArray())
            {
                EntityData = this,
                ColorMethod = colorMethodType.byLayer,
                Color = System.Drawing.Color.DimGray,
                LineWeightMethod = colorMethodType.byLayer,
                LineWeight = LineWeight,

                Selected = selected,
            };

            EyeShotEntityHelper.AddToModel(_sectionLine);
        }

        public override void SetSelectedEntity(bool selected)
        {
            if (_sectionLine != null)
            {
                _sectionLine.Selected = selected;
            }
        }

        public override void GetSnapPoints(List<Point3D> snapPoints)
        {
            // Snap points are the stored vertices with their own heights, not the flattened line
            // points.
            if (Vertices != null) snapPoints.AddRange(Vertices);
        }

        private void OnVerticesChange(object value)
        {
            OnGeometryChange();
            if (IsChangeNotificationEnabled)
            {
                MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null);
            }
        }

    }
}
