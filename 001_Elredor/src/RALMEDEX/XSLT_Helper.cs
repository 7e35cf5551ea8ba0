/*
 * Declares a class whose only member is an empty parameterless constructor, so it holds no state.
 */
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Elredor.RALMEDEX
{
	public class XSLT_Helper
	{
		public XSLT_Helper()
		{
		}
		
	}
}
