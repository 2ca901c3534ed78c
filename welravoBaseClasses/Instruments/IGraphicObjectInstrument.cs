/*
 * Defines an interactive tool that receives key-up events and mouse events, each mouse event
 * paired with a 3D model location. It draws an overlay at the pointer and can be cancelled.
 * Through its two events an instrument asks its host to select or deselect it and asks which
 * instrument is currently selected. Two flags state whether it is the default instrument and
 * whether click selection appends.
 */
using telrara.Objects;
using devDept.Geometry;
using System.Windows.Input;

namespace welravo.Instruments
{
    public interface IGraphicObjectInstrument
    {
        event SelectInstrumentHandler OnSelectInstrument;
        event GetSelectedInstrumentHandler GetSelectedInstrumentEvent;

        void Cancel();

        void OnKeyUp(KeyEventArgs e);

        void OnMouseUp(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation);
        void OnDoubleClick(MouseButton button, Point3D mouseLocation);
        void OnMouseDown(MouseEventArgs mouseArgs, MouseButton ChangedButton, Point3D mouseLocation);
        void OnMouseMove(MouseEventArgs mouseArgs, Point3D mouseLocation);
        void DrawOverlay(Point3D mouseLocation);

        bool IsDefaultInstrument { get; }
        bool IsClickSelectionAppend { get; set; }
    }

    public delegate void SelectInstrumentHandler(IGraphicObjectInstrument instrument, bool select);
    public delegate IGraphicObjectInstrument GetSelectedInstrumentHandler();
}
