// Stand-in for Internet Explorer's ActiveX WebBrowser control (AxSHDocVw.AxWebBrowser), a renderer
// this machine lacks. It has only the members ConfigConsoleControl uses, and shows the text of
// the file it is navigated to.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : TextBox, ISupportInitialize
	{
		public AxWebBrowser()
		{
			Multiline = true;
			ReadOnly = true;
			ScrollBars = ScrollBars.Both;
			WordWrap = false;
		}

		public ContainerControl ContainingControl { get; set; }

		public AxHost.State OcxState { get; set; }

		public void BeginInit() { }

		public void EndInit() { }

		/// <summary>Shows the file named by url, or why it cannot be read, as a browser would.</summary>
		public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
		{
			try {
				Text = File.ReadAllText(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
			} catch(Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException) {
				Text = ex.Message;
			}
		}
	}
}
