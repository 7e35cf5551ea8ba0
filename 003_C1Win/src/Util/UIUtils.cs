/*
 * Win32 and WinForms helpers: removing the last two system menu items of a form, clamping a
 * rectangle into the primary working area, aligning browse buttons with their text boxes, and
 * changing a tree node's text. SetNodeText writes the node's backing field by reflection and
 * updates the native tree item with TVM_SETITEM, not through the Text setter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace C1.Win.Util
{
	/// <summary>
	/// UIUtils 的要約の説明です。
	/// </summary>
	internal class UIUtils
	{
		public static void DisableCloseButton(Form form)
		{
			IntPtr hMenu;				// インスタンスを格納するハンドル
			IntPtr menuItemCount;		// メニューの項目数を格納
			IntPtr Wind;				// フォームのハンドル値格納
			// Reading Handle creates the window handle if it does not exist yet.
			Wind = form.Handle;		
			// GetSystemMenu with false returns the form's current system menu for editing.
			hMenu = GetSystemMenu(Wind.ToInt32(), false); //<= フォームのシステムメニュー取得
			//--------
			// メニューアイテムのカウント 
			menuItemCount = GetMenuItemCount(hMenu.ToInt32());

			//--------
			// MenuItem.RemoveAt(1)=> 「(システムメニュー)&x : 閉じる」を削除
			//--------
			// Alt+F4 の抑止<=「閉じる」が入っちゃうので、ここも削る
			//--------
			RemoveMenu(
				hMenu.ToInt32(),						// メニューのインスタンス格納ハンドル
				menuItemCount.ToInt32() - 1,	// 削っていくメニューアイテムの数を計算
				MF_BYPOSITION|MF_DISABLED);		// MF_BYPOSITION・・削除したいメニューアイテムのインスタンスの位置
												// MF_DISABLED ・・・ メニューを無効化
			RemoveMenu(
				hMenu.ToInt32(),						// メニューのインスタンス格納ハンドル
				menuItemCount.ToInt32() - 2,	// 削っていくメニューアイテムの数を計算
				MF_BYPOSITION|MF_DISABLED);		// MF_BYPOSITION・・削除したいメニューアイテムのインスタンスの位置
												// MF_DISABLED ・・・ メニューを無効化

			//--------
			// 削除したあと描画すれば・・OK#
			//--------
			DrawMenuBar(form.Handle.ToInt32());
		}

		/// <summary>
		/// 指定した矩形がスクリーン内に収まるように調整する
		/// </summary>
		/// <param name="bounds">調整したい矩形</param>
		/// <returns>調整された矩形</returns>
		public static Rectangle AdjustToScreen(Rectangle bounds)
		{
			// The size is clamped first, then the position. Since the rectangle is never larger
			// than the area, shifting it back from the right or bottom cannot push it out on the
			// left or top. For an area of (0,0,1024,768) and a rectangle of (900,700,300,200), X
			// becomes 724 and Y becomes 568.
			Rectangle r = new Rectangle(bounds.Location, bounds.Size);
			Rectangle workingArea = SystemInformation.WorkingArea;

			// 横にはみでたらスクリーンの横に収める
			if (r.Width > workingArea.Width)
				r.Width = workingArea.Width;

            // 縦にはみでたらスクリーンの高さに収める
			if (r.Height > workingArea.Height)
				r.Height = workingArea.Height;

			// 左にはみ出していたら左にもって行く
			if (r.X < workingArea.X)
				r.X = workingArea.X;

            // 上にはみ出していたら上にもって行く
			if (r.Y < workingArea.Y)
				r.Y = workingArea.Y;

			// 右にはみでていたら左にもって行く
			if (r.Right > workingArea.Right)
				r.X -= r.Right - workingArea.Right;

			// 下にはみでていたら上にもって行く
			if (r.Bottom > workingArea.Bottom)
				r.Y -= r.Bottom - workingArea.Bottom;

			return r;
		}

		/// <summary>
		/// ブラウズボタンの高さと上部位置を調整する
		/// </summary>
		/// <param name="button">[...]ボタン</param>
		/// <param name="control">ボタンの隣にあるテキストボックス</param>
		public static void AdjustBrowseButtons(Button[] buttons, Control[] controls)
		{
			// Buttons and controls are paired by index, so controls must be at least as long as
			// buttons.
			for (int i = 0; i < buttons.Length; i++)
			{
				Button button = buttons[i];
				Control control = controls[i];

				// The button starts one pixel above the control and is two pixels taller, so it
				// overhangs each edge by one pixel.
				button.Top = control.Top - 1;
				button.Height = control.Height + 2;
			}
		}

		/// <summary>
		/// ツリーノード文字列をeditでの表示を反映する。
		/// </summary>
		/// <param name="node">ツリーノード</param>
		/// <param name="text">新しく表示させたい文字列</param>
		public static void SetNodeText(TreeNode node, string text)
		{
			// No change means nothing to do. A node not yet in a tree has no native item, so the
			// plain setter is enough.
			if (node.Text.Equals(text))
			{
				return;
			}
			if (node.TreeView == null)
			{
				node.Text = text;
				return;
			}

			// TreeNode の Text フィールドを書き換える
			System.Reflection.FieldInfo fi = node.GetType().GetField("text",
				System.Reflection.BindingFlags.Instance
				| System.Reflection.BindingFlags.Public
				| System.Reflection.BindingFlags.NonPublic);

			// If the "text" field is absent, the public setter is used instead.
			if (fi != null)
				fi.SetValue(node, text);
			else
				node.Text = text;

			// TreeView のノードにテキストを反映する
			TV_ITEM item = new TV_ITEM();
			// A zero handle means there is no native item yet, so only the managed text changes.
			item.hItem = node.Handle;

			// 表示最小限の情報のみ要求
			if (item.hItem != IntPtr.Zero)
			{
				item.mask = TVIF_TEXT;
				// The buffer must stay valid until SendMessage returns, which happens after the
				// tree has copied the text; only then is it freed.
				item.pszText = Marshal.StringToHGlobalAuto(text);

				// TreeView と自分に通知
				SendMessage(node.TreeView.Handle, TVM_SETITEM, IntPtr.Zero, ref item);

				// ポインタ開放
				Marshal.FreeHGlobal(item.pszText);
			}
		}
        [DllImport("user32.Dll", EntryPoint = "RemoveMenu")]
        private static extern IntPtr RemoveMenu(int hWnd, int uPosition, int uFlags);

		[DllImport("User32.Dll", EntryPoint="GetSystemMenu")]
		private static extern IntPtr GetSystemMenu(int hWnd, bool bRevert);

		[DllImport("User32.Dll", EntryPoint = "GetMenuItemCount")]
		private static extern IntPtr GetMenuItemCount(int hMenu);

		[DllImport("User32.Dll", EntryPoint = "DrawMenuBar")]
		private static extern IntPtr DrawMenuBar(int hWnd);

		// MenuFlags

		private const int MF_BYPOSITION      = 0x00000400;
		private const int MF_REMOVE          = 0x00001000;
		private const int MF_DISABLED        = 0x00000002;

		private const int TV_FIRST = 0x1100;
		/// <summary>
		/// TV_FIRST + 63 is the Unicode form of TVM_SETITEM, so pszText must point to UTF-16 text.
		/// </summary>
		private const int TVM_SETITEM = TV_FIRST + 63;

		private const int TVIF_TEXT          = 0x0001;
		private const int TVIF_IMAGE         = 0x0002;
		private const int TVIF_PARAM         = 0x0004;
		private const int TVIF_STATE         = 0x0008;
		private const int TVIF_HANDLE        = 0x0010;
		private const int TVIF_SELECTEDIMAGE = 0x0020;
		private const int TVIF_CHILDREN      = 0x0040;

		private const int TVIS_SELECTED       = 0x0002;
		private const int TVIS_CUT            = 0x0004;
		private const int TVIS_DROPHILITED    = 0x0008;
		private const int TVIS_BOLD           = 0x0010;
		private const int TVIS_EXPANDED       = 0x0020;
		private const int TVIS_EXPANDEDONCE   = 0x0040;
		private const int TVIS_OVERLAYMASK    = 0x0F00;
		private const int TVIS_STATEIMAGEMASK = 0xF000;
		private const int TVIS_USERMASK       = 0xF000;

		#region TV_ITEM 構造体

		/// <summary>
		/// Mirrors the native TVITEM layout, so the field order and types must not change.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, CharSet=CharSet.Auto)]
			private struct TV_ITEM 
		{
			public int mask; 
			public IntPtr hItem; 
			public int state; 
			public int stateMask; 
			public IntPtr pszText; 
			public int cchTextMax; 
			public int iImage; 
			public int iSelectedImage; 
			public int cChildren; 
			public IntPtr lParam; 
		};

		[DllImport("user32.dll", EntryPoint="SendMessage")]
			private static extern int SendMessage(
			IntPtr hWnd,      // ウィンドウのハンドル
			int Msg, // メッセージ
			IntPtr wParam,    // 追加情報
			ref TV_ITEM lParam     // 追加情報 
			);
		#endregion
	}
}
