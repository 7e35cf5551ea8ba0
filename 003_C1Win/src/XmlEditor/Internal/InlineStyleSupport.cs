/*
 * Parses an inline style string of "name:value" pairs separated by ';' into a Hashtable keyed by
 * lower-cased name. The style can then be read, set and removed, and rebuilt by ToString. Values
 * keep their case; names do not.
 */
using System;
using System.Collections;
using System.Text;

namespace C1.Win.XmlEditor.Internal
{
	/// <summary>
	/// Helper class for editing style attributes.
	/// </summary>
	class InlineStyleSupport
	{
		private Hashtable list;

		#region ** Constructor
		public InlineStyleSupport(string value)
		{
			list = new Hashtable();

			if (value == null || value == "")
				return;

			//build list
			string[] styles = value.Split(';');
			// Empty pieces, such as the one after a trailing ';', and pieces without exactly one
			// colon, such as "a:b:c", are ignored.
			foreach (string st in styles)
				SetAttribute(st);
		}
		#endregion

		#region ** Attribute support
		public string GetAttribute(string name)
		{
			return (string)list[name.ToLower()];
		}

		public void SetAttribute(string name, string value)
		{		
			// Setting a null or empty value removes the attribute instead of storing it.
			if (value == null || value == "")
			{ 
				RemoveAttribute(name.ToLower());
				return;
			}

			list[name.ToLower()] = value;
		}

		public void SetAttribute(string attribute)
		{
			if (attribute == null || attribute == "")
				return;

			string[] part = attribute.Split(':');
			if (part.Length != 2)
				return;
				
			string style = part[0].ToLower().Trim();
			string value = part[1].Trim();
			if (style == null || style == "")
			{
				RemoveAttribute(style);
				return;
			}

			list[style] = value;
		}

		public bool HasAttribute(string name)
		{
			return list.ContainsKey(name.ToLower());
		}

		public void RemoveAttribute(string name)
		{
			if (HasAttribute(name))
				list.Remove(name.ToLower());
		}

		public ICollection Attributes
		{
			get { return list.Keys; }
		}
		#endregion

		#region ** ToString
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// Output follows Hashtable order, not input order, and every pair ends with ';'.
			foreach (DictionaryEntry ent in list)
			{
				if (ent.Value != null && ((string)ent.Value) != "")
					sb.Append(((string)ent.Key) + ":" + ((string)ent.Value) + ";");
			}
			return sb.ToString();
		}
		#endregion
	}
}
