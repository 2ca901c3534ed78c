// Stand-in for CefSharp.Wpf (the Chromium browser control), which can't be had here.
// A plain WPF control that keeps its address and shows nothing; only the members the project calls.
using System;
using System.Windows.Controls;

namespace CefSharp
{
	public class LoadingStateChangedEventArgs : EventArgs
	{
		public LoadingStateChangedEventArgs(bool isLoading) { IsLoading = isLoading; }
		public bool IsLoading { get; }
	}

	public static class WebBrowserExtensions
	{
		public static void SetZoomLevel(this Wpf.ChromiumWebBrowser browser, double zoomLevel) { browser.ZoomLevel = zoomLevel; }

		/// <summary>Выполнить скрипт на странице; страница не показывается, выполнять нечего</summary>
		public static void ExecuteScriptAsync(this Wpf.ChromiumWebBrowser browser, string script) { }
	}
}

namespace CefSharp.Wpf
{
	public class ChromiumWebBrowser : Control
	{
		private string _address;

		public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

		public double ZoomLevel { get; set; }

		/// <summary>Адрес страницы; смена адреса сообщает о начале и конце загрузки (страница не показывается)</summary>
		public string Address
		{
			get { return _address; }
			set
			{
				_address = value;
				LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(true));
				LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false));
			}
		}
	}
}
