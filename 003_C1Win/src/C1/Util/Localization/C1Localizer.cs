/*
 * Looks up culture-specific replacement strings and writes them into property texts and the
 * controls of forms. The first Get or Localize call fills four static tables from StringTables for
 * the current culture, and later calls reuse them. The getters read a single table by key. The
 * form methods choose a per-form table by name, or by each base Control type name for inherited
 * forms. They then walk the control tree, replacing each text, tool tip, menu, tool strip or grid
 * header text whose current value is a key in that table. Lookup is the single matching point:
 * null or empty texts never match.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Resources;
using System.Globalization;
using System.Reflection;
using System.ComponentModel.Design;
using System.ComponentModel;


namespace C1.Util.Localization
{
	/// <summary>
	/// C1Locallizerクラス
	/// ローカルテーブルに登録されている指定のキーに対応する
	/// 文字列をプロパティに出力します。
	/// </summary>
	internal class C1Localizer
	{
		/// <summary>
		/// Property description texts, keyed as "type.property" in StringTables, e.g.
		/// "C1XmlEditor.BorderStyle".
		/// </summary>
		private static Hashtable htDesc;
		/// <summary>
		/// Category texts keyed by the category text.
		/// </summary>
		private static Hashtable htCat;
		/// <summary>
		/// Texts for GetString, keyed by the text passed in.
		/// </summary>
		private static Hashtable htGetStr;
		/// <summary>
		/// Maps a form name to its own Hashtable, which maps a control's current text to the
		/// replacement text.
		/// </summary>
		private static Hashtable htForms;
		
		/// <summary>
		/// Replaces all four tables with new ones and reads the culture once, so later culture
		/// changes are not seen. For a culture whose name does not start with "ja", the tables stay
		/// empty but non-null. Initialization then never reruns, and every lookup misses.
		/// </summary>
		private static void InitHashTables()
		{
			System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
			htDesc = new Hashtable();
			htCat = new Hashtable();
			htGetStr = new Hashtable();
			htForms = new Hashtable();
			StringTables.InitTables(htDesc, htCat, htGetStr, htForms, ci.Name);
		}
		/// <summary>
		/// プロパティの説明用文字列を取得する
		/// </summary>
		/// <param name="key">プロパティ名。Descriptionアトリビュートで使用します。</param>
		/// <returns></returns>
		internal static string GetStringDescription(string key)
		{
			// Each getter checks only its own table, but InitHashTables creates all four, so
			// whichever getter runs first initializes them all.
			if (htDesc == null)
				InitHashTables();
			// The Hashtable indexer gives null for a missing key, so callers get null, not the
			// key, when no description exists.
			return (string)htDesc[key];
		}
		/// <summary>
		/// プロパティが所属するカテゴリ用文字列を取得する
		/// </summary>
		/// <param name="key">カテゴリの文字列。Categoryアトリビュートで使用します。</param>
		/// <returns></returns>
		internal static string GetStringCategory(string key)
		{
			if (htCat == null)
				InitHashTables();
			return (string)htCat[key];
		}
		/// <summary>
		/// 説明用文字列を取得する
		/// </summary>
		/// <param name="key">GetString()関数の引数。ローカライズのために使用。</param>
		/// <returns></returns>
		internal static string GetString(string key)
		{
			if (htGetStr == null)
				InitHashTables();
			string ret = (string)htGetStr[key];
			// Unlike the other getters, a miss returns the key itself. For example, "About
			// C1XmlEditor..." comes back unchanged when the table has no entry, so callers can
			// pass the default text as the key.
			if (ret == null) return key;
			else return ret;
		}

		/// <summary>
		/// フォーム上のコントロールのプロパティ文字列を
		/// ローカライズします。
		/// </summary>
		/// <param name="frm">対象のフォーム</param>
		internal static void LocalizeForm(Control frm, IContainer components)
		{
			// The per-form table is chosen only by frm.Name; a form whose Name is not a key is
			// left unchanged.
			if (htForms == null)
				InitHashTables();
			// フォーム
			if (htForms != null && htForms.Contains(frm.Name))
			{
				Hashtable ht = (Hashtable)htForms[frm.Name];
				LocalizeControl(frm, components, ht);
			}
		}

		/// <summary>
		/// 継承して定義したフォーム上のコントロールのプロパティ文字列を
		/// ローカライズします。
		/// </summary>
		/// <param name="frm">対象のフォーム</param>
		internal static void LocalizeInheritedForm(Control frm, IContainer components, Object[] miscObjects)
		{
			if (htForms == null)
				InitHashTables();
			// フォーム
			if (htForms != null)
			{
				// The first pass uses the instance's Name, not its type name; later passes use
				// base type names.
				Type ty = frm.GetType();
				string formName = frm.Name;
				// Each matching table is applied in turn, derived first, then bases. Because
				// matching is on current text, a base table sees texts already replaced by a
				// derived table. For MyDlg : BaseDlg : Form, it tries frm.Name, then "BaseDlg",
				// "Form", "ContainerControl", "ScrollableControl" and "Control", and stops at
				// Component.
				while (true)
				{
					if (htForms.Contains(formName))
					{
						Hashtable ht = (Hashtable)htForms[formName];
						LocalizeControl(frm, components, ht);
                        // miscObjects are objects not reachable through the Controls tree. Each
                        // one is localized with every matching table.
                        if (miscObjects != null)
                        {
                            foreach (Object obj in miscObjects)
                                LocalizeObject(obj, ht);
                        }
					}
					ty = ty.BaseType;
					if (!typeof(Control).IsAssignableFrom(ty))
						break;
					// The name is the full type name minus its namespace prefix, so a nested type
					// keeps its "Outer+Inner" form.
					formName = ty.FullName.Replace(ty.Namespace + ".", String.Empty);
				}
			}
		}

        /// <summary>
        /// 継承して定義したフォーム上のコントロールのプロパティ文字列を
        /// ローカライズします。
        /// </summary>
        /// <param name="frm">対象のフォーム</param>
        internal static void LocalizeInheritedForm(Control frm, IContainer components)
        {
            // Same walk with no extra objects.
            LocalizeInheritedForm(frm, components, null);
        }

		/// <summary>
		/// Control上のコントロールのプロパティ文字列を
		/// ローカライズします。
		/// </summary>
		/// <param name="ctl">対象のコントロール</param>
		/// <param name="components">Fromのcomponentをしている変数</param>
		/// <param name="ht">ローカライズ用文字列のハッシュテーブル</param>
		internal static void LocalizeControl(Control ctl, IContainer components, Hashtable ht)
		{
			// コントロールのTextプロパティ
			string ret = Lookup(ctl.Text, ht);
			// The text is written only on a match, so untranslated texts keep their value.
			if (ret != null)
				ctl.Text = ret;

			// コンテキストメニュー
			if (ctl.ContextMenu != null)
				LocalizeContextMenuItems(ctl.ContextMenu.MenuItems, ht);
			// A UserControl passed without a container gets a new Container. It holds the
			// non-public instance ToolTip fields found by reflection on its runtime type. That
			// container is then passed down to the children, so their tool tips are checked too.
			if (ctl is System.Windows.Forms.UserControl && components == null)
			{
				// ツールヒント用変数取得を取得
				foreach (FieldInfo fi in ctl.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
				{
					if (fi.FieldType == typeof(System.Windows.Forms.ToolTip))
					{
						ToolTip tt = fi.GetValue(ctl) as ToolTip;
                        if (components == null)
                            components = new System.ComponentModel.Container();
						components.Add(tt);
					}
				}
			}

			// Every ToolTip in components is asked for this control's tip text, and the recursion
			// below reuses the same container for each child.
			if (components != null)
			{
				foreach (IComponent comp in components.Components)
				{
					if (comp is ToolTip)
					{
						ToolTip tt = (ToolTip)comp;
						ret = tt.GetToolTip(ctl);
						ret = Lookup(ret, ht);
						if (ret != null)
						{
							tt.SetToolTip(ctl, ret);
						}
					}
				}
			}

			// LinkLabel
			if (ctl is LinkLabel)
			{
				// Runs after Text may have been replaced above. The first '<' and first '>' mark
				// the link. For example, "Click <here> now" gives start 6 and stop 11, the text
				// "Click here now" and LinkArea(6, 4) over "here".
				ret = ctl.Text;
				LinkLabel ll = null;
				if (ctl is LinkLabel)
					ll = (LinkLabel)ctl;
				int start = ret.IndexOf('<');
				int stop = ret.IndexOf('>');
				if (start > -1 && stop > -1 && stop > start)
				{
					// All '<' and '>' characters are removed, not only the first pair.
					ret = ret.Replace("<", "");
					ret = ret.Replace(">", "");
					ll.Text = ret;
					ll.LinkArea = new LinkArea(start, stop - start - 1);
				}
				else
				{
					// Without a bracket pair, the whole text becomes the link; this includes text
					// already stripped by an earlier call.
					ll.LinkArea = new LinkArea(0, ret.Length);
				}
			}

			// Legacy ToolBar buttons carry their own text, tool tip and drop-down menu, none of
			// which are child controls.
			if (ctl is ToolBar)
			{
				// ボタンのテキストとToolTipテキスト
				foreach (ToolBarButton tbb in((ToolBar)ctl).Buttons)
				{
					ret = Lookup(tbb.Text, ht);
					if (ret != null)
						tbb.Text = ret;
					ret = Lookup(tbb.ToolTipText, ht);
					if (ret != null)
						tbb.ToolTipText = ret;
					if (tbb.DropDownMenu != null && tbb.DropDownMenu.MenuItems != null)
						LocalizeContextMenuItems(tbb.DropDownMenu.MenuItems, ht);
				}
			}
			// ToolStrip も
			if (ctl is ToolStrip)
			{
				LocalizeToolStripItems(((ToolStrip)ctl).Items, ht);
			}
			// StatusStrip derives from ToolStrip, so its items pass through both blocks. The
			// second pass looks up the texts already replaced by the first.
			if (ctl is StatusStrip)
			{
				LocalizeToolStripItems(((StatusStrip)ctl).Items, ht);
			}

			// タブ
			if (ctl is TabPage)
			{
				// Only the tool tip is handled here; the tab's Text was handled at the top.
				TabPage tb = (TabPage)ctl;
				ret = Lookup(tb.ToolTipText, ht);
				if (ret != null)
					tb.ToolTipText = ret;
			}
			// for Form
			if (ctl is Form)
			{
				Form frm = (Form)ctl;
				// The Form's MainMenu is not a child control, so it is walked separately.
				if (frm.Menu != null)
					LocalizeContextMenuItems(frm.Menu.MenuItems, ht);
			}
			// DataGrid
			if (ctl is DataGrid)
			{
				DataGrid dg = (DataGrid)ctl;
				// Header texts sit in the column styles of each table style.
				LocalizeTableStyles(dg.TableStyles, ht);
			}
			// in this control
			foreach (Control childcontrol in ctl.Controls)
			{
				// Depth-first recursion over all children with the same table and container.
				LocalizeControl(childcontrol, components, ht);
			}
		}

		/// <summary>
		/// ContextMenuにあるメニュー文字をローカライズしていきます。
		/// </summary>
		/// <param name="items">ContextMenuのItems</param>
		/// <param name="ht">ローカライズ用文字列のハッシュテーブル</param>
		internal static void LocalizeContextMenuItems(System.Windows.Forms.Menu.MenuItemCollection items, Hashtable ht)
		{
			// Recurses into each item's submenu, so nested menus of any depth are covered.
			foreach (System.Windows.Forms.MenuItem mi in items)
			{
				string ret = Lookup(mi.Text, ht);
				if (ret != null)
				{
					mi.Text = ret;
				}
				if (mi.MenuItems != null)
				{
					LocalizeContextMenuItems(mi.MenuItems, ht);
				}
			}
		}

		/// <summary>
		/// The checks run in order, and IList comes last because ListView.ColumnHeaderCollection
		/// also implements IList. Objects of any other type are ignored.
		/// </summary>
		private static void LocalizeObject(Object innerObj, Hashtable ht)
		{
            if (innerObj is ContextMenu)
            {
                LocalizeContextMenuItems(((ContextMenu)innerObj).MenuItems, ht);
                return;
            }
            if (innerObj is ListView.ColumnHeaderCollection)
            {
                LocalizeListViewColumns((ListView.ColumnHeaderCollection)innerObj, ht);
                return;
            }
            if (innerObj is FileDialog)
            {
                LocalizeFileDialog((FileDialog)innerObj, ht);
                return;
            }
            if (innerObj is IList)
            {
                LocalizeListOfString((IList)innerObj, ht);
                return;
            }
		}
		/// <summary>
		/// ListViewの列ヘッダ文字をローカライズしていきます。
		/// </summary>
		/// <param name="columns">ListViewのColumns</param>
		/// <param name="ht">ローカライズ用文字列のハッシュテーブル</param>
		private static void LocalizeListViewColumns(ListView.ColumnHeaderCollection columns, Hashtable ht)
		{
			if (columns != null)
			{
				foreach (ColumnHeader col in columns)
				{
					string ret = Lookup(col.Text, ht);
					if (ret != null)
					{
						col.Text = ret;
					}
				}
			}
		}

		/// <summary>
		/// ファイルダイアログのタイトルとフィルタ文字をローカライズしていきます。
		/// </summary>
		/// <param name="fileDlg">ファイルダイアログ</param>
		/// <param name="ht">ローカライズ用文字列のハッシュテーブル</param>
		private static void LocalizeFileDialog(FileDialog fileDlg, Hashtable ht)
		{
			if (fileDlg != null)
			{
				// The Filter is matched as one whole string, so the full filter text, pipes
				// included, must be the key.
				string ret = Lookup(fileDlg.Title, ht);
				if (ret != null)
				{
					fileDlg.Title = ret;
				}
				ret = Lookup(fileDlg.Filter, ht);
				if (ret != null)
				{
					fileDlg.Filter = ret;
				}
			}
		}

		/// <summary>
		/// TableStylesにある列ヘッダ文字をローカライズしていきます。
		/// </summary>
		/// <param name="tableStyles">TableStyles</param>
		/// <param name="ht">ローカライズ用文字列のハッシュテーブル</param>
		private static void LocalizeTableStyles(GridTableStylesCollection tableStyles, Hashtable ht)
		{
			if (tableStyles != null)
			{
				foreach (DataGridTableStyle dt in tableStyles)
				{
					LocalizeColumns(dt.GridColumnStyles, ht);
				}
			}
		}
		/// <summary>
		/// GridColumnStylesにある列ヘッダ文字をローカライズしていきます。
		/// </summary>
		/// <param name="columns">GridColumnStyles</param>
		/// <param name="ht">ローカライズ用文字列のハッシュテーブル</param>
		private static void LocalizeColumns(GridColumnStylesCollection columns, Hashtable ht)
		{
			if (columns != null)
			{
				foreach (DataGridColumnStyle col in columns)
				{
					string ret = Lookup(col.HeaderText, ht);
					if (ret != null)
					{
						col.HeaderText = ret;
					}
				}
			}
		}
		/// <summary>
		/// Items that own drop-down items are walked recursively. For combo boxes, the string
		/// entries are replaced in place.
		/// </summary>
		private static void LocalizeToolStripItems(ToolStripItemCollection items, Hashtable ht)
		{
			if (items != null)
			{
				foreach (ToolStripItem item in items)
				{
					string ret = Lookup(item.Text, ht);
					if (ret != null)
					{
						item.Text = ret;
					}
					ret = Lookup(item.ToolTipText, ht);
					if (ret != null)
					{
						item.ToolTipText = ret;
					}
					if (item is ToolStripDropDownItem)
					{
						LocalizeToolStripItems(((ToolStripDropDownItem)item).DropDownItems, ht);
					}
                    else if (item is ToolStripComboBox)
                    {
                        LocalizeListOfString(((ToolStripComboBox)item).Items, ht);
                    }
				}
			}
		}

		/// <summary>
		/// Null or empty keys are never looked up and yield null. A stored value that is not a
		/// string would make the cast throw.
		/// </summary>
		internal static string Lookup(string key, Hashtable ht)
		{
			if (!string.IsNullOrEmpty(key))
				return (string)ht[key];
			return null;
		}

        /// <summary>
        /// Read-only lists are skipped, and only string elements are replaced, by index, so the
        /// count and order stay the same.
        /// </summary>
        private static void LocalizeListOfString(IList items, Hashtable ht)
        {
            if (items != null && !items.IsReadOnly)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    string ret = items[i] as string;
                    if (ret != null)
                    {
                        ret = Lookup(ret, ht);
                        if (ret != null)
                        {
                            items[i] = ret;
                        }
                    }
                }
            }
        }
	}
}
