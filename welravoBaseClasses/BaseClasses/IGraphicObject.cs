/*
 * Object owning a display Entity, which it can rebuild, clear and return. It also reacts to
 * geometry changes, adds its snap points to a caller's list and supplies a screenshot caption.
 */
using System.Collections.Generic;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace welravo.BaseClasses
{
    public interface IGraphicObject : IObject, ISelectedEntityObject
    {
        void UpdateEntities();

        void ClearEntity();

        Entity GetEntity();

        string ScreenshotCaption { get; }

        void OnGeometryChange();

        void GetSnapPoints(List<Point3D> snapPoints);
    }
}
