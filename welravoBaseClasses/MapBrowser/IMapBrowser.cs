/*
 * Reads latitude, longitude and z from a map address, given as a Uri or a string, with a bool
 * result. It also removes controls from a WPF WebBrowser and supplies the script used for that
 * removal.
 */
using System;
using System.Windows.Controls;

namespace welravo.MapBrowser
{
    public interface IMapBrowser
    {
        bool ParseCoords(Uri uri, out double latitude, out double longitude, out double z);
        bool ParseCoords(string url, out double latitude, out double longitude, out double z);
        void RemoveControls(WebBrowser webBrowser);
        string GetRemovalControlsScript();
    }
}
