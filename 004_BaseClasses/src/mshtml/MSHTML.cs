using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace mshtml
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F50C-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface DispHTMLDivElement
    {
        [DispId(-2147417111)]
        string className { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-2147417111)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-2147417111)] [param: MarshalAs(UnmanagedType.BStr)][param: In] set; }
        [DispId(-2147417110)]
        string id { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-2147417110)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-2147417110)] [param: MarshalAs(UnmanagedType.BStr)][param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-2147417046)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLDOMNode removeNode([In] bool fDeep = false);
    }
}
