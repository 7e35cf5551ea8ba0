/*
 * Fills the four tables created by C1Localizer, adding entries only when the culture name begins
 * with "ja"; for other cultures they stay empty.
 */
using System.Collections;

namespace C1.Util.Localization
{
	/// <summary>
	/// ローカライズで使うデータ
	/// </summary>
	internal class StringTables
	{
		/// <summary>
		/// Hashtable.Add throws on a duplicate key, so each set of tables may be filled only once;
		/// C1Localizer passes fresh ones.
		/// </summary>
		internal static void InitTables(
			Hashtable htDesc,
			Hashtable htCat,
			Hashtable htGetStr,
			Hashtable htForms,
			string locale)
		{
			if (locale.StartsWith("ja"))
			{
				htDesc.Add("C1XmlEditor.BorderStyle", "Indicates whether the editor should have a border.");
				htDesc.Add("C1XmlEditor.AcceptsTab", "Gets or sets a value indicating whether pressing the TAB key in a control types a TAB character in the editor instead of moving the focus to the next control in the tab order.");

				htCat.Add("C1Category text", "***");

				htGetStr.Add("An argument of GetString() function", "***");

				// Keys in this nested table are the controls' current texts.
				Hashtable ht1 = new Hashtable();
				ht1.Add("Item 1", "***");
				ht1.Add("Item 2", "***");
				// This key must equal a form's Name, or a base class name for inherited forms.
				htForms.Add("Name of the Form to be localized", ht1);

            }
		}
	}
}
