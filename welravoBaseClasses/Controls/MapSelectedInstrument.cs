/*
 * Names the active map tool: none, the scale tool, or the north tool.
 */
namespace welravo.Controls
{
    public enum MapSelectedInstrument
    {
        None,
        Scale,
        North
    }
}
