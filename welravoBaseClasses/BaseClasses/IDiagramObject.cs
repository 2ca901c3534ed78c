/*
 * Extends IObject with a settable RectangleF grid cell.
 */
using telrara.Objects;
using System.Drawing;
using devDept.Eyeshot.Entities;

namespace welravo.BaseClasses
{
    public interface IDiagramObject : IObject
    {
        RectangleF GridCell { get; set; }
    }
}
