// Stand-in for the IE WebBrowser ActiveX (shdocvw, wrapped by aximp as AxWebBrowser) and the COM result
// and id constants that part 003 uses. The browser engine is not rebuilt: this control is an empty
// panel whose Document stays null, so the editor's design, source and preview views show nothing.
using System;
using System.Windows.Forms;

namespace C1.Win.XmlEditor.Internal
{
	public class AxWebBrowser : Control, System.ComponentModel.ISupportInitialize
	{
		private AxHost.State _ocxState;

		/// <summary>No engine loads a document here.</summary>
		public object Document { get { return null; } }

		public tagREADYSTATE ReadyState { get { return tagREADYSTATE.READYSTATE_COMPLETE; } }

		public AxHost.State OcxState
		{
			get { return _ocxState; }
			set { _ocxState = value; }
		}

		public object GetOcx()
		{
			return null;
		}

		public void Navigate(string url)
		{
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public enum tagREADYSTATE
	{
		READYSTATE_UNINITIALIZED = 0,
		READYSTATE_LOADING = 1,
		READYSTATE_LOADED = 2,
		READYSTATE_INTERACTIVE = 3,
		READYSTATE_COMPLETE = 4
	}

	public static class HRESULT
	{
		public const int S_OK = 0;
		public const int S_FALSE = 1;
		public const int E_NOTIMPL = unchecked((int)0x80004001);
		public const int E_NOINTERFACE = unchecked((int)0x80004002);
		public const int E_FAIL = unchecked((int)0x80004005);
	}

	public static class HRESULT_S
	{
		public const int S_OK = 0;
		public const int S_FALSE = 1;
	}

	public static class COMResult
	{
		public const int S_OK = 0;
	}

	public static class StatusCode
	{
		public const int S_OK = 0;
	}

	public static class NODE_TYPES
	{
		public const int ELEMENT = 1;
		public const int TEXT = 3;
	}

	public static class DISPID
	{
		public const int DISPID_EVMETH_ONMOUSEDOWN = -605;
		public const int DISPID_EVMETH_ONMOUSEUP = -607;
		public const int DISPID_EVMETH_ONMOUSEMOVE = -606;
		public const int DISPID_EVMETH_ONKEYDOWN = -602;
		public const int DISPID_EVMETH_ONKEYUP = -604;
	}
}

namespace C1.Win.XmlEditor.Internal.HTML
{
	/// <summary>Moniker that hands an HTML string and its base URL to the document's IPersistMoniker.Load.</summary>
	public class LoadHTMLMoniker
	{
		private string _html;
		private string _baseUrl;

		public void InitLoader(string html, string baseUrl)
		{
			_html = html;
			_baseUrl = baseUrl;
		}
	}
}
