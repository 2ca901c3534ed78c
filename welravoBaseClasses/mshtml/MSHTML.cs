using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace mshtml
{
    /// <summary>
    /// Dispatch interface of a DIV element. The IID is the same one HTMLDivElement declares below,
    /// so a cast to either one asks MSHTML for the same interface.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F50C-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface DispHTMLDivElement
    {
        /// <summary>
        /// Calls go through IDispatch by this DispId, so the id on the property and on both
        /// accessors must stay equal. A different number reaches a different member.
        /// </summary>
        [DispId(-2147417111)]
        string className { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-2147417111)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-2147417111)] [param: MarshalAs(UnmanagedType.BStr)][param: In] set; }
        /// <summary>
        /// Same rule as className: the DispId on the property and on both accessors must agree.
        /// </summary>
        [DispId(-2147417110)]
        string id { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-2147417110)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-2147417110)] [param: MarshalAs(UnmanagedType.BStr)][param: In] set; }
        /// <summary>
        /// Callers that pass no argument get fDeep = false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-2147417046)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLDOMNode removeNode([In] bool fDeep = false);
    }
}

// Interfaces of the MSHTML COM library (the HTML document of the WebBrowser control) that
// CMapYandex.RemoveControls needs; the rest of the mshtml interop is not declared here.
// The GUIDs are the interface identifiers MSHTML answers QueryInterface with; members without a
// DispId are called by name through IDispatch.
namespace mshtml
{
    using System.Collections;

    /// <summary>A node of the HTML DOM (what <see cref="DispHTMLDivElement.removeNode"/> returns).</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F5DA-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLDOMNode
    {
    }

    /// <summary>A collection of HTML elements, enumerable through DISPID_NEWENUM.</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLElementCollection : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the enumerator slot named in the summary. The custom marshaler wraps the
        /// returned IEnumVARIANT as an IEnumerator, so foreach works over the collection. "new"
        /// hides IEnumerable.GetEnumerator so that this COM member is the one called. The
        /// marshaler's assembly-qualified name must resolve at run time.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    /// <summary>The HTML document (dispatch interface).</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface DispHTMLDocument
    {
        /// <summary>
        /// Without a DispId this is invoked by name through IDispatch, so the method name must
        /// match the MSHTML member exactly.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLElementCollection getElementsByTagName([In, MarshalAs(UnmanagedType.BStr)] string v);
    }

    /// <summary>The HTML document, as <c>WebBrowser.Document</c> is cast to.</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface HTMLDocument : DispHTMLDocument
    {
    }

    /// <summary>A DIV element.</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F50C-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface HTMLDivElement : DispHTMLDivElement
    {
    }
}
